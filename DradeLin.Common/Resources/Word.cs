namespace DradeLin.Common.Resources
{
    /// <summary>
    /// Labels (words) used to build messages and log lines.
    /// Most are passed as arguments to catalogue messages (see Messages.txt).
    /// </summary>
    public static class Word
    {
        #region Data sources and definitions

        /// <summary>CSV</summary>
        public const string Csv = "CSV";

        /// <summary>CSV file</summary>
        public const string CsvFile = "CSV file";

        /// <summary>CSV definition</summary>
        public const string CsvDefinition = "CSV definition";

        /// <summary>object</summary>
        public const string Object = "object";

        /// <summary>object data</summary>
        public const string ObjectData = "object data";

        /// <summary>object definition</summary>
        public const string ObjectDefinition = "object definition";

        /// <summary>query</summary>
        public const string Query = "query";

        /// <summary>query ID</summary>
        public const string QueryId = "query ID";

        /// <summary>query definition</summary>
        public const string QueryDefinition = "query definition";

        /// <summary>subquery</summary>
        public const string SubQuery = "subquery";

        /// <summary>update query</summary>
        public const string UpdateQuery = "update query";

        /// <summary>stored procedure query</summary>
        public const string StoredQuery = "stored procedure";

        /// <summary>SELECT statement</summary>
        public const string SelectStatement = "SELECT statement";

        /// <summary>COUNT statement</summary>
        public const string CountStatement = "COUNT statement";

        /// <summary>UPDATE statement</summary>
        public const string UpdateStatement = "UPDATE statement";

        /// <summary>parameter</summary>
        public const string Parameter = "parameter";

        /// <summary>cached query</summary>
        public const string Cache = "cached";

        /// <summary>non-cached query</summary>
        public const string NotCache = "not cached";

        /// <summary>data database connection</summary>
        public const string Data = "data";

        /// <summary>repository database connection</summary>
        public const string Repository = "repository";

        /// <summary>database connection</summary>
        public const string Connection = "connection";

        /// <summary>list output data (output history)</summary>
        public const string ListOutputData = "list output data";

        #endregion

        #region Reports and settings

        /// <summary>report</summary>
        public const string Report = "report";

        /// <summary>report ID</summary>
        public const string ReportId = "report ID";

        /// <summary>project configuration</summary>
        public const string ProjectConfig = "project configuration";

        /// <summary>report output directory</summary>
        public const string ReportOutputDir = "report output directory";

        /// <summary>CSV output directory</summary>
        public const string CsvOutputDir = "CSV output directory";

        /// <summary>output directory</summary>
        public const string OutputDirectory = "output directory";

        /// <summary>template</summary>
        public const string Template = "template";

        /// <summary>conversion format string</summary>
        public const string ConvertFormatString = "conversion format string";

        /// <summary>formula string</summary>
        public const string FormulaString = "formula string";

        /// <summary>fax receive information</summary>
        public const string Fax = "fax information";

        /// <summary>fax number of the fax information</summary>
        public const string FaxInfo = "fax number";

        /// <summary>ListCreator output</summary>
        public const string ListCreator = "ListCreator";

        /// <summary>Excel (AXEL) output</summary>
        public const string EX = "Excel";

        #endregion

        #region User reports

        /// <summary>user report information</summary>
        public const string UserReportInfo = "user report information";

        /// <summary>user report configuration file</summary>
        public const string UserReportConfigFile = "user report configuration file";

        /// <summary>user customization file</summary>
        public const string UserCustomFile = "user customization file";

        /// <summary>user customization folder</summary>
        public const string UserCustomFolder = "user customization folder";

        /// <summary>customize key</summary>
        public const string CustomizeKey = "customize key";

        /// <summary>backup</summary>
        public const string Backup = "backup";

        #endregion

        #region Plug-ins

        /// <summary>pre-process plug-in</summary>
        public const string PreProcPlugin = "pre-process plug-in";

        /// <summary>post-process plug-in</summary>
        public const string PostProcPlugin = "post-process plug-in";

        /// <summary>query plug-in</summary>
        public const string QueryPlugin = "query plug-in";

        /// <summary>flag update plug-in</summary>
        public const string FlgUdatePlugin = "flag update plug-in";

        /// <summary>CSV edit plug-in</summary>
        public const string CsvEditPlugin = "CSV edit plug-in";

        /// <summary>Excel edit plug-in</summary>
        public const string ExcelEditPlugin = "Excel edit plug-in";

        #endregion

        #region Operations

        /// <summary>get</summary>
        public const string Get = "get";

        /// <summary>read</summary>
        public const string Read = "read";

        /// <summary>register</summary>
        public const string Regist = "register";

        /// <summary>update</summary>
        public const string Update = "update";

        /// <summary>delete</summary>
        public const string Delete = "delete";

        /// <summary>execute</summary>
        public const string Execute = "execute";

        /// <summary>copy</summary>
        public const string Copy = "copy";

        /// <summary>move</summary>
        public const string Move = "move";

        /// <summary>create</summary>
        public const string Make = "create";

        /// <summary>restore</summary>
        public const string Restore = "restore";

        /// <summary>start</summary>
        public const string Start = "start";

        /// <summary>end</summary>
        public const string End = "end";

        #endregion

        #region Counts

        /// <summary>unit appended to a row count (e.g. "10 rows")</summary>
        public const string Count = " rows";

        /// <summary>read count</summary>
        public const string GetCount = "Read count";

        /// <summary>update count</summary>
        public const string UpdateCount = "Update count";

        /// <summary>delete count</summary>
        public const string DeleteCount = "Delete count";

        #endregion

        #region Error detail prefixes

        /// <summary>prefix of ListCreator error details</summary>
        public const string ListCreatorError = "ListCreator error";

        /// <summary>prefix of Excel error details</summary>
        public const string ExcelError = "Excel error";

        /// <summary>prefix of UCX error details</summary>
        public const string SvfUcxError = "UCX error";

        #endregion
    }
}
