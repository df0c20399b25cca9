namespace DradeLin.Common.Consts.Enums
{
    /// <summary>
    /// What happens to the CSV output file after a run.
    /// </summary>
    public enum CsvReportOutput
    {
        /// <summary>It stays in the CSV output folder.</summary>
        NONE,
        /// <summary>It is copied to the report output folder.</summary>
        COPY,
        /// <summary>It is moved to the report output folder.</summary>
        MOVE
    }
}
