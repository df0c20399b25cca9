namespace DradeLin.Common.Consts.Enums
{
    /// <summary>
    /// What a run executes, as checked by the controllers and passed to the repository loader.
    /// Joined spellings: PrintReport (NORMAL, Report, EX), PrintQuery (QUERY, RUNNER).
    /// </summary>
    public enum RuntimeExecuteType
    {
        /// <summary>A report.</summary>
        PrintReport,
        /// <summary>Repository-defined queries.</summary>
        PrintQuery
    }
}
