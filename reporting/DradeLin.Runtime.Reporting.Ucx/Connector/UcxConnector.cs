using System;
using System.IO;
using System.Linq;
using DradeLin.Common.Configuration.Server;
using DradeLin.Common.Configuration.Server.Azure;
using DradeLin.Common.Consts.Enums;
using DradeLin.Common.Resources;
using DradeLin.Common.Util;
using DradeLin.Runtime.Cybelor.Exceptions;
using DradeLin.Runtime.Cybelor.Model;
using DradeLin.Runtime.Cybelor.Model.Input;
using DradeLin.Runtime.Cybelor.Model.Output;
using DradeLin.Runtime.Cybelor.Plugin;
using UcxApi;

namespace DradeLin.Runtime.Reporting.Ucx.Connector
{
    /// <summary>
    /// Hands the UCX CSV (ResultData.CsvFile, or a downloaded copy of the blob at ResultData.CsvFileUri
    /// that the editor uploaded on Azure) to UCX and records the result of each UCX print
    /// request (UcxCreateCsv mode, PrintDiv other than CSV) in ResultData.
    /// </summary>
    public class UcxConnector : IListPlugin
    {
        /// <summary>Common data of the run.</summary>
        public CommonRuntimeData CommonData { get; set; }

        /// <summary>
        /// Runs UCX once on the CSV. The spool file goes to the request whose printer commands the
        /// CSV carries (the first UCX request that is not a tray); an error (a
        /// ReportingSystemException E92141) goes to every UCX request.
        /// </summary>
        public void Execute()
        {
            InputData input = CommonData.InputData;
            CsvInfo csvInfo = input.OutputCsvInfo;
            string spoolFile = null;
            Exception error = null;
            string downloadedCsv = null;
            try
            {
                ResultData result = CommonData.ResultData;
                if (result.CsvFile == null && !string.IsNullOrEmpty(result.CsvFileUri))
                {
                    // A missing blob writes no file, which UCX reports.
                    downloadedCsv = Path.Combine(PathUtilWrapper.GetTemporaryDir(), Guid.NewGuid() + ".csv");
                    AzureDirectoryConfig dir = ServerLibAzureConfig.OutputCsv.OutputDir;
                    FileUtilWrapper.DownloadBlob(dir.BlobConnectionKey, dir.BlobContainer, Uri.UnescapeDataString(Path.GetFileName(new Uri(result.CsvFileUri).AbsolutePath)), downloadedCsv, Word.CsvFile, true);
                }
                spoolFile = UcxPrinter.Print(downloadedCsv ?? result.CsvFile.FullName,
                    StrUtil.GetEncoding(csvInfo != null && csvInfo.Encoding.HasValue ? csvInfo.Encoding.Value : ServerLibConfig.OutputCsv.Encoding),
                    EnumUtil.GetFileSeparater(csvInfo != null && csvInfo.Delimiter.HasValue ? csvInfo.Delimiter.Value : ServerLibConfig.OutputCsv.Delimiter));
            }
            catch (Exception e)
            {
                UcxException ucxException = e as UcxException;
                error = new ReportingSystemException(e, "E92141")
                {
                    RuntimeMode = RuntimeMode.UcxCreateCsv,
                    ErrorCode = ucxException == null ? null : ucxException.ErrorCode,
                    DetailErrorMessage = e.Message,
                };
            }
            finally
            {
                if (downloadedCsv != null)
                {
                    File.Delete(downloadedCsv);
                }
            }
            PrintInfo spoolPrintInfo = input.PrintInfoList.FirstOrDefault(r => r.RuntimeMode == RuntimeMode.UcxCreateCsv && r.PrintDiv != PrintDiv.TrayName);
            foreach (PrintInfo printInfo in input.PrintInfoList.Where(r => r.RuntimeMode == RuntimeMode.UcxCreateCsv && r.PrintDiv != PrintDiv.None && r.PrintDiv != PrintDiv.CSV))
            {
                CommonData.ResultData.AddOutputData(new OutputData()
                {
                    PrintInfo = printInfo,
                    ReportFile = printInfo == spoolPrintInfo && spoolFile != null ? new FileInfo(spoolFile) : null,
                    Exception = error,
                });
            }
        }
    }
}
