using System;
using System.Collections.Generic;
using DradeLin.Common.Resources;

namespace DradeLin.Common.Exceptions
{
    /// <summary>
    /// Base of the runtime's exceptions: a message code, its text from the message catalogue, and
    /// extra parameters for the log.
    /// </summary>
    [Serializable]
    public abstract class BaseListException : Exception
    {
        /// <summary>Message code, for example E92003.</summary>
        public string MessageId { get; private set; }

        /// <summary>Extra parameters written to the log with the message.</summary>
        public List<string> ExParamList { get; private set; }

        protected BaseListException() : base()
        {
            ExParamList = new List<string>();
        }

        protected BaseListException(string code, params string[] parameter)
            : this(null, code, parameter)
        {
        }

        protected BaseListException(Exception e, string code, params string[] parameter)
            : base(MessageManager.GetMessage(code, parameter), e)
        {
            MessageId = code;
            ExParamList = new List<string>();
        }

        /// <summary>
        /// Adds a parameter for the log and returns this exception, so that it can be thrown at once.
        /// </summary>
        public BaseListException AddExParam(string param)
        {
            ExParamList.Add(param);
            return this;
        }
    }
}
