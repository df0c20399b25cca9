using DradeLin.Common.Consts.Enums;

namespace DradeLin.Common.Configuration.Server.Azure
{
    /// <summary>
    /// Azure server settings: the Azure.Group.Member=value lines of GeneticList.config (see
    /// ServerLibConfig).
    /// </summary>
    public static class ServerLibAzureConfig
    {
        /// <summary>Common settings.</summary>
        public static class Common
        {
            /// <summary>Where the reports go.</summary>
            public static AzureDirectoryConfig ReportOutputDir { get { return new AzureDirectoryConfig("Azure.Common.ReportOutputDir."); } }

            /// <summary>Time zone offset of the report dates, +hhmm or -hhmm.</summary>
            public static string TimeZone { get { return ServerLibConfig.Get<string>("Azure.Common.TimeZone"); } }
        }

        /// <summary>CSV output settings.</summary>
        public static class OutputCsv
        {
            /// <summary>Where the CSV files go.</summary>
            public static AzureDirectoryConfig OutputDir { get { return new AzureDirectoryConfig("Azure.OutputCsv.OutputDir."); } }
        }
    }

    /// <summary>
    /// An Azure output folder: a local storage folder or a Blob container.
    /// </summary>
    public class AzureDirectoryConfig
    {
        private readonly string prefix;

        internal AzureDirectoryConfig(string prefix)
        {
            this.prefix = prefix;
        }

        public AzureDirectoryType DirectoryType { get { return ServerLibConfig.Get<AzureDirectoryType>(prefix + "DirectoryType"); } }

        /// <summary>App setting that holds the storage connection string.</summary>
        public string BlobConnectionKey { get { return ServerLibConfig.Get<string>(prefix + "BlobConnectionKey"); } }

        public string BlobContainer { get { return ServerLibConfig.Get<string>(prefix + "BlobContainer"); } }

        /// <summary>Local storage ID (see PathUtilWrapper.GetLocalStorageDirPath).</summary>
        public string LocalStorageId { get { return ServerLibConfig.Get<string>(prefix + "LocalStorageId"); } }

        public string RelativePath { get { return ServerLibConfig.Get<string>(prefix + "RelativePath"); } }
    }
}
