using System.Collections.Generic;
using DradeLin.Common.Consts.Enums;

namespace DradeLin.Common.Configuration.Server
{
    /// <summary>
    /// Server settings: the Group.Member=value lines of GeneticList.config in the settings
    /// folder (see SettingsFolder). Enums are written by member name, lists comma-separated.
    /// </summary>
    public static class ServerLibConfig
    {
        internal const string FILE_NAME = "GeneticList.config";

        /// <summary>Returns the value of a setting, converted to T; a missing one gives T's default.</summary>
        internal static T Get<T>(string key)
        {
            Dictionary<string, string> settings = SettingsFolder.Cached(FILE_NAME, () => SettingsFolder.ReadKeyValues(FILE_NAME));
            string value;
            settings.TryGetValue(key, out value);
            return SettingsFolder.Convert<T>(value);
        }

        /// <summary>Common settings.</summary>
        public static class Common
        {
            /// <summary>Folder of the report output.</summary>
            public static string ReportOutputDir { get { return Get<string>("Common.ReportOutputDir"); } }

            /// <summary>Run the post-process plug-in after an error, when the request does not say.</summary>
            public static bool PostProcExecByException { get { return Get<bool>("Common.PostProcExecByException"); } }

            /// <summary>Convert wave dashes of string data for Shift_JIS.</summary>
            public static bool WaveDashConvert { get { return Get<bool>("Common.WaveDashConvert"); } }
        }

        /// <summary>Database settings.</summary>
        public static class Database
        {
            /// <summary>Command timeout in seconds.</summary>
            public static int CommandTimeout { get { return Get<int>("Database.CommandTimeout"); } }

            /// <summary>Lock wait in seconds; 0 does not wait.</summary>
            public static int LockTimeout { get { return Get<int>("Database.LockTimeout"); } }

            /// <summary>Oracle: write joins as JOIN clauses.</summary>
            public static bool UseJoinClause { get { return Get<bool>("Database.UseJoinClause"); } }
        }

        /// <summary>Output history settings.</summary>
        public static class ListOutputData
        {
            /// <summary>Write the output history when the request does not say.</summary>
            public static bool Output { get { return Get<bool>("ListOutputData.Output"); } }

            /// <summary>The 4 category column names of the output history table.</summary>
            public static List<string> ColumnNameList { get { return Get<List<string>>("ListOutputData.ColumnNameList"); } }
        }

        /// <summary>CSV output settings.</summary>
        public static class OutputCsv
        {
            /// <summary>Folder of the CSV files.</summary>
            public static string OutputDir { get { return Get<string>("OutputCsv.OutputDir"); } }

            public static Encoding Encoding { get { return Get<Encoding>("OutputCsv.Encoding"); } }

            public static Delimiter Delimiter { get { return Get<Delimiter>("OutputCsv.Delimiter"); } }

            public static Quotation? Quotation { get { return Get<Quotation?>("OutputCsv.Quotation"); } }

            /// <summary>Line end: CRLF, LF or CR.</summary>
            public static string NewLineChar { get { return Get<string>("OutputCsv.NewLineChar"); } }

            /// <summary>What is done with the CSV file after the output.</summary>
            public static CsvReportOutput CsvReportOutput { get { return Get<CsvReportOutput>("OutputCsv.CsvReportOutput"); } }
        }

        /// <summary>List Creator settings.</summary>
        public static class ListCreator
        {
            /// <summary>Folder of the form definitions (.bip).</summary>
            public static string ReportDefinitionDir { get { return Get<string>("ListCreator.ReportDefinitionDir"); } }

            /// <summary>Appended to the form definition name in the first column of a multi-form CSV.</summary>
            public static string GrpDelimit { get { return Get<string>("ListCreator.GrpDelimit"); } }
        }

        /// <summary>UCX settings.</summary>
        public static class UniversalConnectX
        {
            /// <summary>Header row of the UCX CSV when the request does not say.</summary>
            public static UcxColumnHeaderType DefaultColumnHeaderType { get { return Get<UcxColumnHeaderType>("UniversalConnectX.DefaultColumnHeaderType"); } }

            /// <summary>Form of the UCX CSV when the request does not say.</summary>
            public static UcxCsvType DefaultCsvType { get { return Get<UcxCsvType>("UniversalConnectX.DefaultCsvType"); } }

            /// <summary>Folder of the UCX forms.</summary>
            public static string FormDir { get { return Get<string>("UniversalConnectX.FormDir"); } }

            /// <summary>Printer of a PDF request that names none.</summary>
            public static string PDFPrinterName { get { return Get<string>("UniversalConnectX.PDFPrinterName"); } }

            /// <summary>Printer of an RDE spool request that names none.</summary>
            public static string RDEPrinterName { get { return Get<string>("UniversalConnectX.RDEPrinterName"); } }

            /// <summary>RDE printer group of the spool, when the request does not say.</summary>
            public static string RDSpoolPrinterGroupName { get { return Get<string>("UniversalConnectX.RDSpoolPrinterGroupName"); } }

            /// <summary>RDE printer of the spool, when there is no group.</summary>
            public static string RDSpoolPrinterName { get { return Get<string>("UniversalConnectX.RDSpoolPrinterName"); } }

            /// <summary>Image files are on the local server.</summary>
            public static bool ImageFileLocal { get { return Get<bool>("UniversalConnectX.ImageFileLocal"); } }

            /// <summary>PDF reports are made on the local server (the UCX CSV then names no spool file).</summary>
            public static bool ReportGenerateLocal { get { return Get<bool>("UniversalConnectX.ReportGenerateLocal"); } }
        }
    }
}
