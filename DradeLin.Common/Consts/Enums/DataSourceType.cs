namespace DradeLin.Common.Consts.Enums
{
    /// <summary>
    /// Kind of a data source, and of the data object read from it.
    /// Joined spellings: Database (Query, DataObject), Csv (CsvFile, CsvData), Cache (CACHE).
    /// </summary>
    public enum DataSourceType
    {
        /// <summary>A repository-defined query.</summary>
        Database = 0,
        /// <summary>A CSV file.</summary>
        Csv = 1,
        /// <summary>Objects handed in by the caller.</summary>
        Object = 2,
        /// <summary>Data read into a cached table.</summary>
        Cache = 3,
        /// <summary>Database data whose strings are converted.</summary>
        DbWithConvert = 4
    }
}
