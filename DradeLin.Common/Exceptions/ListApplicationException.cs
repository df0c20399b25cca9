using System;

namespace DradeLin.Common.Exceptions
{
    /// <summary>
    /// An error that the caller can resolve (input, data or settings); logged as an error.
    /// </summary>
    [Serializable]
    public class ListApplicationException : BaseListException
    {
        public ListApplicationException() : base() { }

        public ListApplicationException(string code) : base(code) { }

        public ListApplicationException(string code, params string[] parameter) : base(code, parameter) { }

        public ListApplicationException(Exception e, string code) : base(e, code) { }

        public ListApplicationException(Exception e, string code, params string[] parameter) : base(e, code, parameter) { }
    }
}
