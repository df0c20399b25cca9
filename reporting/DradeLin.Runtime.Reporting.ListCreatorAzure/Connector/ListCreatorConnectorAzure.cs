using System;
using System.IO;
using DradeLin.Common.Configuration.Server.Azure;
using DradeLin.Common.Resources;
using DradeLin.Common.Util;
using DradeLin.Runtime.Cybelor.Controller.Facade;
using DradeLin.Runtime.Cybelor.Model.Output;
using DradeLin.Runtime.Reporting.ListCreator.Connector;

namespace DradeLin.Runtime.Reporting.ListCreatorAzure.Connector
{
    /// <summary>
    /// The List Creator connector on Azure: a CSV that the editor uploaded (ResultData.CsvFileUri)
    /// is printed from a downloaded copy, and a report whose output folder is a Blob container is
    /// uploaded there and recorded as OutputData.ReportFileUri.
    /// </summary>
    public class ListCreatorConnectorAzure : ListCreatorConnector
    {
        /// <summary>Downloaded copy of the uploaded CSV.</summary>
        private string downloadedCsv;

        /// <summary>
        /// Prints every List Creator request, then deletes the downloaded CSV.
        /// </summary>
        public override void Execute()
        {
            try
            {
                base.Execute();
            }
            finally
            {
                if (downloadedCsv != null)
                {
                    File.Delete(downloadedCsv);
                }
            }
        }

        /// <summary>
        /// The CSV uploaded to the CSV output container is downloaded once; else as on other platforms.
        /// </summary>
        protected override string GetCsvFile()
        {
            ResultData result = CommonData.ResultData;
            if (result.CsvFile != null || string.IsNullOrEmpty(result.CsvFileUri))
            {
                return base.GetCsvFile();
            }
            if (downloadedCsv == null)
            {
                // A missing blob writes no file, which List Creator reports for the request.
                string path = Path.Combine(PathUtilWrapper.GetTemporaryDir(), Guid.NewGuid() + ".csv");
                AzureDirectoryConfig dir = ServerLibAzureConfig.OutputCsv.OutputDir;
                FileUtilWrapper.DownloadBlob(dir.BlobConnectionKey, dir.BlobContainer, Uri.UnescapeDataString(Path.GetFileName(new Uri(result.CsvFileUri).AbsolutePath)), path, Word.CsvFile, true);
                downloadedCsv = path;
            }
            return downloadedCsv;
        }

        /// <summary>
        /// Uploads the report file to the report Blob container and deletes it, when the report
        /// output folder is one; else records the file.
        /// </summary>
        protected override void SetReportFile(OutputData output, string reportFile)
        {
            string blobKey;
            string container;
            if (!DradeLinFacade.IsAzureRpDirBlob(CommonData, out blobKey, out container))
            {
                base.SetReportFile(output, reportFile);
                return;
            }
            try
            {
                output.ReportFileUri = FileUtilWrapper.UploadBlob(blobKey, container, Path.GetFileName(reportFile),
                    reportFile.EndsWith(".pdf") ? "application/pdf" : "text/plain", reportFile);
            }
            finally
            {
                File.Delete(reportFile);
            }
        }
    }
}
