using System;
using System.IO;
using System.Linq;
using Azure.Storage.Blobs;
using DradeLin.Common.Configuration.Server;
using DradeLin.Common.Consts;
using DradeLin.Common.Consts.Enums;
using DradeLin.Common.Exceptions;
using DradeLin.Common.Util;
using DradeLin.Runtime.Cybelor.Edit;
using DradeLin.Runtime.Cybelor.Model;
using DradeLin.Runtime.Cybelor.Model.Input;
using DradeLin.Runtime.Cybelor.Model.Output;
using Xunit;
using static DradeLin.Runtime.Cybelor.Tests.Generate.GenerateTestUtil;

namespace DradeLin.Runtime.Cybelor.Tests.Azure
{
    /// <summary>
    /// Report SAMPLE_GEN_CSV on the Azure platform behind the licence check: CSV input from Blob or
    /// local storage, CSV and List Creator output to Blob storage, UCX output from the uploaded CSV
    /// (azurite on 127.0.0.1).
    /// </summary>
    public class AzureTests
    {
        /// <summary>App setting of the Blob storage connection string.</summary>
        private const string KEY = "AZURE_STORAGE";

        /// <summary>List Creator's output of form SAMPLE01 for a PDF request.</summary>
        private const string PDF = "Sample order list\nPdf\n1\tNote, \"A4\"\t120.50\n2\tPencil\t80\n3\tEraser\t\n";

        public AzureTests()
        {
            foreach (string container in new[] { "input", "csv", "report" })
            {
                Container(container).CreateIfNotExists();
            }
        }

        [Theory]
        [InlineData(CsvReportOutput.COPY)]
        [InlineData(CsvReportOutput.MOVE)]
        public void CsvFromABlobIsPrintedAndItsOutputUploadedToTheRequestsContainer(CsvReportOutput type)
        {
            string name = Guid.NewGuid() + ".csv";
            Container("input").UploadBlob(name, BinaryData.FromBytes(File.ReadAllBytes(DataFile("../Generate/gen_orders.csv"))));
            InputData input = Input(new AzureStorageInfo() { AzureDirectoryType = AzureDirectoryType.Blob, BlobConnectionKey = KEY, BlobContainer = "input", FileName = name });
            input.AzReportOutuptDir = new AzureStorageInfo() { AzureDirectoryType = AzureDirectoryType.Blob, BlobConnectionKey = KEY, BlobContainer = "report" };

            OnAzure(() =>
            {
                ResultData result = BehindLicenceCheck.Generate(input).ResultData;

                string csvUri = result.GetOutputData(0).ReportFileUri;
                Assert.Equal(GEN_ORDERS, Blob("report", csvUri));
                Assert.Equal(PDF, Blob("report", result.GetOutputData(1).ReportFileUri));
                Assert.All(result.OutputDataList, o => Assert.Null(o.ReportFile));
                string local = Path.Combine(BaseDataEditPlugin.GetCsvOutputDir(), Path.GetFileName(csvUri));
                Assert.Equal(type == CsvReportOutput.COPY, File.Exists(local));
                Assert.Equal(type == CsvReportOutput.COPY ? local : null, result.CsvFile?.FullName);
                Assert.Equal(type == CsvReportOutput.COPY ? null : csvUri, result.CsvFileUri);
                Assert.Equal(result.OutputDataList.Select(o => o.ReportFileUri), History(input.RequestId).Select(r => r.ReportFilePath));
            }, "OutputCsv.CsvReportOutput=" + type);
        }

        [Fact]
        public void CsvUploadedByTheEditorIsPrintedFromItsBlobAndTheReportUploadedToTheServersContainer()
        {
            string dir = PathUtilWrapper.GetLocalStorageDirPath("LOCAL_STORAGE_OUTPUT", "input");
            string name = Guid.NewGuid() + ".csv";
            Directory.CreateDirectory(dir);
            File.Copy(DataFile("../Generate/gen_orders.csv"), Path.Combine(dir, name));
            InputData input = Input(new AzureStorageInfo() { AzureDirectoryType = AzureDirectoryType.LOCAL_STORAGE, LocalStorageId = "LOCAL_STORAGE_OUTPUT", RelativePath = "input", FileName = name });

            OnAzure(() =>
            {
                ResultData result = BehindLicenceCheck.Generate(input).ResultData;

                Assert.Null(result.CsvFile);
                Assert.Equal(GEN_ORDERS, Blob("csv", result.CsvFileUri));
                Assert.False(File.Exists(Path.Combine(BaseDataEditPlugin.GetCsvOutputDir(), Path.GetFileName(result.CsvFileUri))));
                Assert.Equal(result.CsvFileUri, result.GetOutputData(0).ReportFileUri);
                Assert.Equal(PDF, Blob("report", result.GetOutputData(1).ReportFileUri));

                var ucx = new InputData() { ReportId = "SAMPLE_CONN_01" };
                ucx.AddParameter("P_CUSTOMER", "C001");
                ucx.AddPrintInfo(RuntimeMode.UcxCreateCsv, PrintDiv.Pdf);
                result = BehindLicenceCheck.Generate(ucx).ResultData;
                Assert.Null(result.CsvFile);
                string spool = Path.Combine(ServerLibConfig.Common.ReportOutputDir, ucx.RequestId + "SAMPLE_CONN_01.pdf");
                Assert.Equal(spool, result.GetOutputData(0).ReportFile?.FullName);
                Assert.Equal("1\tAoba Trading\t1200.00", File.ReadAllLines(spool)[3]);
            }, "Azure.Common.ReportOutputDir.DirectoryType=Blob", "Azure.OutputCsv.OutputDir.DirectoryType=Blob");
            File.Delete(Path.Combine(dir, name));
        }

        [Theory]
        [InlineData("NO_SUCH.csv", "E20005")]
        [InlineData(null, "E92070")]
        public void MissingCsvInputIsRefused(string blob, string messageId)
        {
            InputData input = Input(blob == null ? null : new AzureStorageInfo() { AzureDirectoryType = AzureDirectoryType.Blob, BlobConnectionKey = KEY, BlobContainer = "input", FileName = blob });

            OnAzure(() => Assert.Equal(messageId, Assert.Throws<ListSystemException>(() => BehindLicenceCheck.Generate(input)).MessageId));
        }

        /// <summary>A CSV and a PDF request of SAMPLE_GEN_CSV reading its CSV from the storage given.</summary>
        private static InputData Input(AzureStorageInfo csv)
        {
            var input = new InputData() { ReportId = "SAMPLE_GEN_CSV" };
            if (csv != null)
            {
                input.SetAzInputCsvFilePath("CSV_GEN_ORDER", csv);
            }
            input.AddPrintInfo(PrintDiv.CSV);
            input.AddPrintInfo(PrintDiv.Pdf);
            return input;
        }

        /// <summary>Runs the action on the Azure platform with the sample settings plus the given server setting lines.</summary>
        private static void OnAzure(Action action, params string[] lines)
        {
            Environment.SetEnvironmentVariable(AppSettingsKey.AZURE_PLATFORM, "true");
            try
            {
                WithServerSettings(action, lines);
            }
            finally
            {
                Environment.SetEnvironmentVariable(AppSettingsKey.AZURE_PLATFORM, null);
            }
        }

        private static BlobContainerClient Container(string name)
        {
            return new BlobContainerClient(AppSettingsUtil.GetValue(KEY), name);
        }

        /// <summary>The text of the blob at the URI, which must be in the container.</summary>
        private static string Blob(string container, string uri)
        {
            var blob = new BlobUriBuilder(new Uri(uri));
            Assert.Equal(container, blob.BlobContainerName);
            using (var reader = new StreamReader(Container(container).GetBlobClient(blob.BlobName).DownloadContent().Value.Content.ToStream()))
            {
                return reader.ReadToEnd();
            }
        }
    }
}
