namespace DradeLin.Common.Consts.Enums
{
    /// <summary>
    /// Whether a report is generated on the caller's thread.
    /// </summary>
    public enum GenerateMethod
    {
        /// <summary>Synchronous.</summary>
        SYNC,
        /// <summary>Asynchronous.</summary>
        ASYNC
    }
}
