using System;
using System.Collections.Generic;
using System.IO;
using DradeLin.Common.Configuration.Server;
using DradeLin.Common.Consts.Enums;
using DradeLin.Common.Util;
using DradeLin.Runtime.Cybelor.Edit;
using DradeLin.Runtime.Cybelor.Exceptions;
using DradeLin.Runtime.Cybelor.Model;
using DradeLin.Runtime.Cybelor.Model.Input;
using DradeLin.Runtime.Cybelor.Model.Output;
using DradeLin.Runtime.Cybelor.Plugin;
using LcApi;

namespace DradeLin.Runtime.Reporting.ListCreator.Connector
{
    /// <summary>
    /// Hands each List Creator print request (PrintDiv other than CSV in the BATCH mode) to List
    /// Creator with the edited CSV, and records its report file or its error in ResultData.
    /// </summary>
    public class ListCreatorConnector : IListPlugin
    {
        /// <summary>Common data of the run.</summary>
        public CommonRuntimeData CommonData { get; set; }

        /// <summary>
        /// Prints every List Creator request; an error is recorded on its request's OutputData
        /// (a ReportingSystemException E92140) and does not stop the others.
        /// </summary>
        public virtual void Execute()
        {
            InputData input = CommonData.InputData;
            ResultData result = CommonData.ResultData;
            List<PrintInfo> printInfoList = input.PrintInfoList.FindAll(r => r.PrintDiv != PrintDiv.CSV && r.RuntimeMode == RuntimeMode.BATCH);
            CsvInfo csvInfo = input.OutputCsvInfo;
            foreach (PrintInfo printInfo in printInfoList)
            {
                OutputData output = new OutputData() { PrintInfo = printInfo };
                try
                {
                    // The form named for the report in ListCreatorInfo, else the report's own.
                    string formName;
                    if (input.ListCreatorInfo == null || !input.ListCreatorInfo.FormDefinitionNameDic.TryGetValue(input.ReportId, out formName))
                    {
                        formName = CommonData.RepositoryData.ReportRepositoryList[0].ListBatch[0].FormDefinitionName;
                    }
                    // Several requests get their number after the file name, so that each has its own file.
                    string fileName = (string.IsNullOrEmpty(input.ReportFileName) ? input.RequestId + input.ReportId : input.ReportFileName)
                        + (printInfoList.Count > 1 ? "_" + printInfo.No : "") + (printInfo.PrintDiv == PrintDiv.Pdf ? ".pdf" : ".txt");
                    LcRequest request = new LcRequest()
                    {
                        FormFile = Path.Combine(ServerLibConfig.ListCreator.ReportDefinitionDir, formName + ".bip"),
                        CsvFile = GetCsvFile(),
                        CsvEncoding = StrUtil.GetEncoding(csvInfo != null && csvInfo.Encoding.HasValue ? csvInfo.Encoding.Value : ServerLibConfig.OutputCsv.Encoding),
                        CsvDelimiter = EnumUtil.GetFileSeparater(csvInfo != null && csvInfo.Delimiter.HasValue ? csvInfo.Delimiter.Value : ServerLibConfig.OutputCsv.Delimiter),
                        PrintDiv = printInfo.PrintDiv.ToString(),
                        PrinterName = printInfo.PrinterName,
                        HostName = printInfo.HostName,
                        OutputFile = Path.Combine(BaseDataEditPlugin.GetReportOutputDir(CommonData), fileName),
                    };
                    LcPrinter.Print(request);
                    SetReportFile(output, request.OutputFile);
                }
                catch (Exception e)
                {
                    LcException lcException = e as LcException;
                    output.Exception = new ReportingSystemException(e, "E92140")
                    {
                        RuntimeMode = RuntimeMode.BATCH,
                        ErrorCode = lcException == null ? null : lcException.ErrorCode,
                        DetailErrorMessage = e.Message,
                    };
                }
                result.AddOutputData(output);
            }
        }

        /// <summary>
        /// The CSV file to print: the edited CSV, else the caller's.
        /// </summary>
        protected virtual string GetCsvFile()
        {
            return CommonData.ResultData.CsvFile != null ? CommonData.ResultData.CsvFile.FullName : CommonData.InputData.ListCreatorInfo.LcInputCsvFilePath;
        }

        /// <summary>
        /// Records the report file that List Creator wrote.
        /// </summary>
        protected virtual void SetReportFile(OutputData output, string reportFile)
        {
            output.ReportFile = new FileInfo(reportFile);
        }
    }
}
