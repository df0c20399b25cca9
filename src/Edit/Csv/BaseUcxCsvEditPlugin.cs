/*
 * Writes a report's records into a CSV file, optionally preceded by a block of printer and form
 * command lines. Init creates and opens the CsvFileObject once. ProcRecord then drives each record
 * through the same steps. On the first record of the first form, and only for the Json CSV type,
 * it queues printer, document name, user name and first-form commands. On every first record it
 * queues the form commands, flushes the queue as one block between start and end markers, and
 * writes a header row. Each record then becomes one data row. Request settings in UcxInfo take
 * precedence over server configuration throughout.
 */
using DradeLin.Common.Configuration.Server;
using DradeLin.Common.Consts.Enums;
using DradeLin.Common.Exceptions;
using DradeLin.Common.Util;
using DradeLin.Runtime.Cybelor.Model.Input;
using DradeLin.Runtime.Cybelor.Model.Output;
using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using DataTransferRow = DradeLin.Common.DataModel.ReportRepository.DataTransferRow;
using ReportItemDataTable = DradeLin.Common.DataModel.ReportRepository.ReportItemDataTable;
using ReportItemRow = DradeLin.Common.DataModel.ReportRepository.ReportItemRow;
using ReportSectionRow = DradeLin.Common.DataModel.ReportRepository.ReportSectionRow;

namespace DradeLin.Runtime.Cybelor.Edit.Csv
{
    public class BaseUcxCsvEditPlugin : BaseDataEditPlugin
    {
        /// <summary>
        /// Marker lines that WriteApi writes before and after the queued command lines.
        /// </summary>
        protected static readonly string APIBEGIN = "<start>";
        protected static readonly string APIEND = "<end>";

        /// <summary>
        /// When true, the first record also queues printer, document name, user name and
        /// SetFirstFormApi commands before the form command.
        /// </summary>
        public bool IsFirstExecuteForm { get; set; }

        /// <summary>
        /// Queue shared by the Vr* helpers; WriteApi writes it out and empties it, so commands
        /// queued between flushes go out together in the next block.
        /// </summary>
        private List<string> apiList = new List<string>();

        /// <summary>
        /// Falls back to the configured default both when UcxInfo is missing and when its
        /// ColumnHeaderType is null.
        /// </summary>
        protected UcxColumnHeaderType UcxColumnHeaderType
        {
            get
            {
                if (CommonData.InputData.UcxInfo != null)
                {
                    return CommonData.InputData.UcxInfo.ColumnHeaderType ?? ServerLibConfig.UniversalConnectX.DefaultColumnHeaderType;
                }
                return ServerLibConfig.UniversalConnectX.DefaultColumnHeaderType;
            }
        }

        /// <summary>
        /// Same fallback as the header type: a missing UcxInfo or a null CsvType yields the
        /// configured default.
        /// </summary>
        protected UcxCsvType UcxCsvType
        {
            get
            {
                if (CommonData.InputData.UcxInfo != null)
                {
                    return CommonData.InputData.UcxInfo.CsvType ?? ServerLibConfig.UniversalConnectX.DefaultCsvType;
                }
                return ServerLibConfig.UniversalConnectX.DefaultCsvType;
            }
        }

        /// <summary>
        /// Unlike the two properties above, an empty name also falls back to configuration, because
        /// the check is IsNullOrEmpty.
        /// </summary>
        protected string RDSpoolPrinterGroupName
        {
            get
            {
                if (CommonData.InputData.UcxInfo != null)
                {
                    if (string.IsNullOrEmpty(CommonData.InputData.UcxInfo.RDSpoolPrinterGroupName))
                    {
                        return ServerLibConfig.UniversalConnectX.RDSpoolPrinterGroupName;
                    }
                    return CommonData.InputData.UcxInfo.RDSpoolPrinterGroupName;
                }
                return ServerLibConfig.UniversalConnectX.RDSpoolPrinterGroupName;
            }
        }

        /// <summary>
        /// Each Vr* helper queues one line of the form Name="value"; a null or empty argument
        /// queues nothing, e.g. VrSetDocName2("Sales") queues VrSetDocName2="Sales".
        /// </summary>
        protected void VrSetDocName2(string docName)
        {
            if (!string.IsNullOrEmpty(docName))
            {
                apiList.Add(string.Format("VrSetDocName2=\"{0}\"", docName));
            }
        }

        protected void VrSetUserName(string userName)
        {
            if (!string.IsNullOrEmpty(userName))
            {
                apiList.Add(string.Format("VrSetUserName=\"{0}\"", userName));
            }
        }

        /// <summary>
        /// Uses the configured FormDir; the default mode 4 is written as text after the path.
        /// </summary>
        protected void VrSetForm(string formName, int mode = 4)
        {
            VrSetForm(ServerLibConfig.UniversalConnectX.FormDir, formName, mode);
        }

        /// <summary>
        /// Example: formDir "forms", formName "A.frm", mode 4 queues
        /// VrSetForm="forms&lt;sep&gt;A.frm,4", where Path.Combine supplies the platform separator.
        /// </summary>
        protected void VrSetForm(string formDir, string formName, int mode = 4)
        {
            apiList.Add(string.Format("VrSetForm=\"{0},{1}\"", Path.Combine(formDir, formName), mode.ToString()));
        }

        /// <summary>
        /// Always queued, with no empty check; SetPrinterInfo passes "" as the printer, giving
        /// VrSetPrinter=",name".
        /// </summary>
        protected void VrSetPrinter(string printer, string port)
        {
            apiList.Add(string.Format("VrSetPrinter=\"{0},{1}\"", printer, port));
        }

        protected void VrSetSpoolFileName2(string pdfFileName)
        {
            if (!string.IsNullOrEmpty(pdfFileName))
            {
                apiList.Add(string.Format("VrSetSpoolFileName2=\"{0}\"", pdfFileName));
            }
        }

        protected void VrSetOutputVPrinter(string group)
        {
            if (!string.IsNullOrEmpty(group))
            {
                apiList.Add(string.Format("VrSetOutputVPrinter=\"{0}\"", group));
            }
        }

        protected void VrSetOutputPrinter(string printerName)
        {
            if (!string.IsNullOrEmpty(printerName))
            {
                apiList.Add(string.Format("VrSetOutputPrinter=\"{0}\"", printerName));
            }
        }

        /// <summary>
        /// The string is queued exactly as given, with no quoting and no empty check.
        /// </summary>
        protected void VrSetOtherApi(string apiString)
        {
            apiList.Add(apiString);
        }

        /// <summary>
        /// A FileObject that is already set is kept as is; otherwise a new CSV file is created,
        /// given the shared data and opened.
        /// </summary>
        public override void Init()
        {
            if (FileObject == null)
            {
                FileObject = new CsvFileObject();
                FileObject.CommonData = CommonData;
                FileObject.Open();
            }
        }

        /// <summary>
        /// Command order matters because WriteApi flushes everything queued so far: first-form
        /// commands, then VrSetForm and SetFormApi, then the block, then the header, then the
        /// record. Non-Json types write only the header and the data rows.
        /// </summary>
        public override void ProcRecord()
        {
            if (IsFirstExecuteForm)
            {
                if (DataObject.IsFirstRecord)
                {
                    if (UcxCsvType == UcxCsvType.Json)
                    {
                        SetPrinterInfo();
                        VrSetDocName2(CommonData.InputData.Title);
                        VrSetUserName(CommonData.InputData.UserId);
                        SetFirstFormApi();
                    }
                }
            }

            if (DataObject.IsFirstRecord)
            {
                if (UcxCsvType == UcxCsvType.Json)
                {
                    VrSetForm(
                        GetFormDefinitionName()
                        );

                    SetFormApi();
                    WriteApi();
                }
                WriteColumnHeader();
            }

            EditRecord(DataObject);
        }

        /// <summary>
        /// Builds one row with one value per transfer row, in transfer-list order; a transfer type
        /// not handled below adds no value.
        /// </summary>
        public virtual void EditRecord(DataObject dataObject)
        {
            List<object> list = new List<object>();

            foreach (DataTransferRow row in GetDataTransferList())
            {
                switch (row.TransferType)
                {
                    case TransferType.Data:
                        // QueryColumnNo is 1-based; for example, column 3 reads current data index
                        // 2.
                        list.Add(dataObject.GetCurrentData(row.QueryColumnNo - 1));
                        break;
                    case TransferType.RowNumber:
                        list.Add(GetRowNum());
                        break;
                    case TransferType.Value:
                        list.Add(GetFixedValue(row));
                        break;
                    case TransferType.Parameter:
                        list.Add(GetParameter(row.ParameterId));
                        break;
                    case TransferType.Scala:
                        list.Add(GetScalaData(row.DataSourceId, (row.QueryColumnNo - 1)));
                        break;
                    default :
                        break;
                }

                //image file from local
                if (row.ImageType == ImageType.File && ServerLibConfig.UniversalConnectX.ImageFileLocal)
                {
                    var imageValue = list[(list.Count - 1)];
                    if (imageValue != null && !string.IsNullOrEmpty(imageValue.ToString()))
                    {
                        if (InputData.UcxInfo == null)
                        {
                            InputData.UcxInfo = new DradeLin.Runtime.Cybelor.Model.Input.UcxInfo();
                        }
                        InputData.UcxInfo.AddImageFile(list[list.Count - 1].ToString());
                    }
                }
            }
            Write(list);
        }

        /// <summary>
        /// FileObject must be a CsvFileObject; otherwise this cast throws InvalidCastException, and
        /// the same holds for the string overload.
        /// </summary>
        public void Write(List<object> list)
        {
            CsvFileObject csvFile = (CsvFileObject)FileObject;
            csvFile.Write(list);
        }

        public void Write(string data)
        {
            CsvFileObject csvFile = (CsvFileObject)FileObject;
            csvFile.Write(data);
        }

        /// <summary>
        /// Headers follow sections flagged ListBatchUseFlg in SortOrder, then each section's items
        /// in SortOrder. SingleOrDefault throws if several repositories share this ReportId. A
        /// header type other than ItemId or ItemName adds nothing.
        /// </summary>
        protected List<object> GetColumnHeaderList()
        {
            List<object> headerList = new List<object>();
            DradeLin.Common.DataModel.ReportRepository report = RepositoryData.ReportRepositoryList.SingleOrDefault(
                i => i.Basical[0].ReportId == this.ReportId);
            UcxColumnHeaderType columnHeaderType = this.UcxColumnHeaderType ;

            foreach (ReportSectionRow section in report.ReportSection.Where(r => r.ListBatchUseFlg).OrderBy(r => r.SortOrder))
            {
                ReportItemDataTable items = report.ReportItem;

                foreach (ReportItemRow item in items.Where(r => r.SectionId == section.SectionId).OrderBy(r => r.SortOrder))
                {
                    if (columnHeaderType == UcxColumnHeaderType.ItemId)
                    {
                        headerList.Add(item.ItemId);
                    }
                    else if (columnHeaderType == UcxColumnHeaderType.ItemName)
                    {
                        headerList.Add(item.ItemName);
                    }
                }
            }
            return headerList;
        }

        /// <summary>
        /// Lists one section's items in SortOrder without checking ListBatchUseFlg.
        /// </summary>
        protected List<object> GetColumnHeaderList(string sectionId)
        {
            List<object> headerList = new List<object>();
            DradeLin.Common.DataModel.ReportRepository report = RepositoryData.ReportRepositoryList.SingleOrDefault(
                i => i.Basical[0].ReportId == this.ReportId);
            UcxColumnHeaderType columnHeaderType = this.UcxColumnHeaderType;

            foreach (ReportItemRow item in report.ReportItem.Where(r=>r.SectionId == sectionId).OrderBy(r=>r.SortOrder))
            {
                if (columnHeaderType == UcxColumnHeaderType.ItemId)
                {
                    headerList.Add(item.ItemId);
                }
                else if (columnHeaderType == UcxColumnHeaderType.ItemName)
                {
                    headerList.Add(item.ItemName);
                }
            }
            return headerList;
        }

        protected virtual void WriteColumnHeader()
        {
            List<object> headerList = this.GetColumnHeaderList();
            Write(headerList);
        }

        protected virtual void WriteColumnHeader(string sectionId)
        {
            List<object> headerList = this.GetColumnHeaderList(sectionId);
            Write(headerList);
        }

        /// <summary>
        /// Reads the first ListBatch row, so at least one row must exist.
        /// </summary>
        protected string GetFormDefinitionName()
        {
            return this.ReportRepository.ListBatch[0].FormDefinitionName;
        }

        /// <summary>
        /// An empty queue writes no markers at all; clearing afterwards keeps one form's commands
        /// out of the next block.
        /// </summary>
        protected void WriteApi()
        {
            if (!apiList.Any())
            {
                return;
            }

            Write(APIBEGIN);
            foreach (string api in apiList)
            {
                Write(api);
            }
            Write(APIEND);
            apiList.Clear();
        }

        /// <summary>
        /// For Pdf and RDSpool, an empty request name falls back to the configured printer;
        /// PrinterName requires the request's own name. Any other division throws E92130, and an
        /// empty result throws E92132.
        /// </summary>
        protected string GetPrinterName(PrintInfo printInfo)
        {
            string printerName = null;
            switch (printInfo.PrintDiv)
            {
                case PrintDiv.Pdf:
                    printerName = string.IsNullOrEmpty(printInfo.PrinterName) ? ServerLibConfig.UniversalConnectX.PDFPrinterName : printInfo.PrinterName;
                    break;
                case PrintDiv.RDSpool:
                    printerName = string.IsNullOrEmpty(printInfo.PrinterName) ? ServerLibConfig.UniversalConnectX.RDEPrinterName : printInfo.PrinterName;
                    break;
                case PrintDiv.PrinterName:
                    printerName = printInfo.PrinterName;
                    break;
                default :
                    throw new ListSystemException("E92130");
            }

            if (string.IsNullOrEmpty(printerName))
            {
                throw new ListSystemException("E92132");
            }

            return printerName;
        }

        protected void SetPrinterInfo()
        {
            // Only the first UCX entry that is not a tray selection is used; with none, no
            // printer commands are queued.
            PrintInfo printInfo = CommonData.InputData.PrintInfoList.FirstOrDefault(
                r =>r.RuntimeMode == RuntimeMode.UcxCreateCsv && r.PrintDiv != PrintDiv.TrayName);
            if (printInfo != null)
            {
                // The resolved printer name goes in the port position of VrSetPrinter.
                string printerPort = GetPrinterName(printInfo);
                VrSetPrinter("", printerPort);

                // A spool file path is queued only for PDF output when ReportGenerateLocal is off.
                if (printInfo.PrintDiv == PrintDiv.Pdf && !ServerLibConfig.UniversalConnectX.ReportGenerateLocal)
                {
                    VrSetSpoolFileName2(GetReportPath(printInfo));
                }

                if (printInfo.PrintDiv == PrintDiv.RDSpool)
                {
                    SetRDSpoolPrintName();
                }
            }
        }

        /// <summary>
        /// When UcxInfo exists it alone decides: IsPrintRdeSpool false queues nothing, a group name
        /// beats a printer name, and with neither nothing is queued and configuration is never
        /// read. Without UcxInfo, the configured group name, then the configured printer name, is
        /// used.
        /// </summary>
        protected void SetRDSpoolPrintName()
        {
            if (InputData.UcxInfo != null)
            {
                if (!InputData.UcxInfo.IsPrintRdeSpool)
                {
                    return;
                }

                string rdSpoolPrinterGroupName = InputData.UcxInfo.RDSpoolPrinterGroupName;
                if (!string.IsNullOrEmpty(rdSpoolPrinterGroupName))
                {
                    VrSetOutputVPrinter(rdSpoolPrinterGroupName);
                    return;
                }
                string rdSpoolPrinterName = InputData.UcxInfo.RDSpoolPrinterName;
                if (!string.IsNullOrEmpty(rdSpoolPrinterName))
                {
                    VrSetOutputPrinter(rdSpoolPrinterName);
                    return;
                }
                else
                {
                    return;
                }
            }

            string printerGroupNAme = ServerLibConfig.UniversalConnectX.RDSpoolPrinterGroupName;
            if (!string.IsNullOrEmpty(printerGroupNAme))
            {
                VrSetOutputVPrinter(printerGroupNAme);
                return;
            }

            string printerName = ServerLibConfig.UniversalConnectX.RDSpoolPrinterName;
            if (!string.IsNullOrEmpty(printerName))
            {
                VrSetOutputPrinter(printerName);
            }
        }

        /// <summary>
        /// Example: no directory or file name in the request, RequestId "R1", ReportId "X" gives
        /// the configured ReportOutputDir combined with "R1X.pdf".
        /// </summary>
        protected string GetReportPath(PrintInfo printInfo)
        {
            switch (printInfo.PrintDiv)
            {
                case PrintDiv.Pdf:
                    {
                        string outputDir = string.IsNullOrEmpty(this.InputData.ReportOutuptDir) ? ServerLibConfig.Common.ReportOutputDir : InputData.ReportOutuptDir;
                        string outputFileName = string.IsNullOrEmpty(this.InputData.ReportFileName) ? InputData.RequestId + this.InputData.ReportId : InputData.ReportFileName;
                        outputFileName += ".pdf";
                        return Path.Combine(outputDir, outputFileName);
                    }
                // The null result is what VrSetSpoolFileName2 skips, though SetPrinterInfo only
                // calls this for Pdf.
                default :
                    return null;
            }
        }

        /// <summary>
        /// Keeps only rows with no EventId and a type other than None; the result is never null,
        /// and it is empty when nothing matches.
        /// </summary>
        protected List<DataTransferRow> GetDataTransferList()
        {
            var dataTransferList = ReportRepository.DataTransfer.Where(
                r => string.IsNullOrEmpty(r.EventId) && r.TransferType != TransferType.None);

            if (dataTransferList.Count() == 0)
            {
                return new List<DataTransferRow>();
            }
            return dataTransferList.ToList();
        }

        /// <summary>
        /// Hook for subclasses, run only on the first form before VrSetForm is queued; its commands
        /// land in the same block.
        /// </summary>
        protected virtual void SetFirstFormApi()
        {
        }

        /// <summary>
        /// Hook for subclasses, run on every first record right after VrSetForm is queued and
        /// before the block is written.
        /// </summary>
        protected virtual void SetFormApi()
        {
        }
    }
}
