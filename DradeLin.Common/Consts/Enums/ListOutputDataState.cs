namespace DradeLin.Common.Consts.Enums
{
    /// <summary>
    /// State of an output history row (stored as a number).
    /// </summary>
    public enum ListOutputDataState
    {
        /// <summary>Generation has started and not ended.</summary>
        IN_PROGRESS = 0,
        /// <summary>Output succeeded.</summary>
        OUTPUT_SUCCESS = 1,
        /// <summary>Ended with an application error.</summary>
        NOTICE = 2,
        /// <summary>Ended with a system error.</summary>
        ERROR = 3
    }
}
