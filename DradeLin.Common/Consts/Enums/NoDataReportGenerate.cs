namespace DradeLin.Common.Consts.Enums
{
    /// <summary>
    /// What a report does when its data sources hold no rows.
    /// </summary>
    public enum NoDataReportGenerate
    {
        /// <summary>No report is generated.</summary>
        NotGenerate = 0,
        /// <summary>A blank report is generated.</summary>
        BlankReport = 1,
        /// <summary>The run ends with an error.</summary>
        Error = 2
    }
}
