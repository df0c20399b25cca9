using System;

namespace DradeLin.Common.Exceptions
{
    /// <summary>
    /// A system error of the runtime or its environment; logged as fatal.
    /// </summary>
    [Serializable]
    public class ListSystemException : BaseListException
    {
        public ListSystemException() : base() { }

        public ListSystemException(string code) : base(code) { }

        public ListSystemException(string code, params string[] parameter) : base(code, parameter) { }

        public ListSystemException(Exception e, string code) : base(e, code) { }

        public ListSystemException(Exception e, string code, params string[] parameter) : base(e, code, parameter) { }
    }
}
