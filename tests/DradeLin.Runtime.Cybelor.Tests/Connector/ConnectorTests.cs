using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using DradeLin.Common.Configuration.Server;
using DradeLin.Common.Consts.Enums;
using DradeLin.Runtime.Cybelor.Exceptions;
using DradeLin.Runtime.Cybelor.Model;
using DradeLin.Runtime.Cybelor.Model.Input;
using DradeLin.Runtime.Cybelor.Model.Output;
using DradeLin.Runtime.Cybelor.Util;
using DradeLin.Runtime.Reporting.Ucx.Connector;
using Xunit;
using static DradeLin.Runtime.Cybelor.Tests.Generate.GenerateTestUtil;

namespace DradeLin.Runtime.Cybelor.Tests.Connector
{
    /// <summary>
    /// List Creator and UCX output through the connectors and the stand-ins, behind the licence
    /// check, down to the output history.
    /// </summary>
    public class ConnectorTests
    {
        /// <summary>Customer C001's orders as the forms show them: order, name, amount.</summary>
        private static readonly string[] Rows = { "1\tAoba Trading\t1200.00", "3\tAoba Trading\t80.00", "6\tAoba Trading\t999.99" };

        private static InputData Input(string reportId)
        {
            var input = new InputData() { ReportId = reportId };
            input.AddParameter("P_CUSTOMER", "C001");
            return input;
        }

        [Fact]
        public void ListCreatorWritesOneFilePerRequestFromTheCsvRows()
        {
            InputData input = Input("SAMPLE01");
            input.AddPrintInfo(PrintDiv.Pdf);
            input.AddPrintInfo("PRN_OFFICE");
            ResultData result = BehindLicenceCheck.Generate(input).ResultData;

            Assert.Equal(new[] { "Sample order list", "Pdf" }.Concat(Rows), File.ReadAllLines(result.GetOutputData(0).ReportFile.FullName));
            Assert.Equal(new[] { "Sample order list", "PrinterName OfficePrinter printhost" }.Concat(Rows), File.ReadAllLines(result.GetOutputData(1).ReportFile.FullName));
            List<ListOutputData> rows = History(input.RequestId);
            Assert.Equal(result.OutputDataList.Select(o => o.ReportFile.FullName), rows.Select(r => r.ReportFilePath));
            Assert.All(rows, r => Assert.Equal(ListOutputDataState.OUTPUT_SUCCESS, r.State));
        }

        [Fact]
        public void ListCreatorPrintsTheCallersCsvWithoutEditing()
        {
            string csv = Path.Combine(Path.GetTempPath(), Guid.NewGuid() + ".csv");
            File.WriteAllText(csv, "\"7\",\"C9\",\"Own, data\",\"5.00\"\r\n");
            InputData input = Input("SAMPLE01");
            input.ListCreatorInfo = new ListCreatorInfo() { LcInputCsvFilePath = csv };
            input.AddPrintInfo(PrintDiv.Pdf);
            ResultData result = BehindLicenceCheck.Generate(input).ResultData;

            Assert.Equal(csv, result.CsvFile.FullName);
            Assert.Equal("7\tOwn, data\t5.00", File.ReadAllLines(result.GetOutputData(0).ReportFile.FullName)[2]);
            File.Delete(csv);
        }

        [Fact]
        public void ListCreatorErrorIsRecordedOnItsRequestAndInTheHistory()
        {
            InputData input = Input("SAMPLE01");
            input.ListCreatorInfo = new ListCreatorInfo();
            input.ListCreatorInfo.SetFormDefinitionName("SAMPLE01", "NO_SUCH_FORM");
            input.AddPrintInfo(PrintDiv.Pdf);
            OutputData output = BehindLicenceCheck.Generate(input).ResultData.GetOutputData(0);

            var e = Assert.IsType<ReportingSystemException>(output.Exception);
            Assert.Equal(new object[] { "E92140", RuntimeMode.BATCH, "LC101" }, new object[] { e.MessageId, e.RuntimeMode, e.ErrorCode });
            ListOutputData row = Assert.Single(History(input.RequestId));
            Assert.Equal(ListOutputDataState.ERROR, row.State);
            Assert.StartsWith("[ListCreator error:LC101]Form definition not found: ", row.DetailMessage);
            Assert.EndsWith("NO_SUCH_FORM.bip", row.DetailMessage);
        }

        [Theory]
        [InlineData(null, new[] { "ORDER_ID", "CUSTOMER_NAME", "AMOUNT" })]
        [InlineData(UcxColumnHeaderType.ItemName, new[] { "Order", "Customer", "Amount" })]
        public void UcxCsvCarriesTheCommandsAndUcxWritesTheSpoolFile(UcxColumnHeaderType? headerType, string[] header)
        {
            InputData input = Input("SAMPLE_CONN_01");
            input.UcxInfo = new UcxInfo() { ColumnHeaderType = headerType };
            input.AddPrintInfo(RuntimeMode.UcxCreateCsv, PrintDiv.Pdf);
            input.AddPrintInfo(new PrintInfo() { RuntimeMode = RuntimeMode.UcxCreateCsv, PrintDiv = PrintDiv.PrinterName, PrinterName = "OfficePrinter" });
            ResultData result = BehindLicenceCheck.Generate(input).ResultData;

            string spool = Path.Combine(ServerLibConfig.Common.ReportOutputDir, input.RequestId + "SAMPLE_CONN_01.pdf");
            string form = Path.Combine(ServerLibConfig.UniversalConnectX.FormDir, "SAMPLE_CONN_01.frm");
            string[] commands = { "<start>", "VrSetPrinter=\",PDF\"", "VrSetSpoolFileName2=\"" + spool + "\"", "VrSetForm=\"" + form + ",4\"", "<end>" };
            IEnumerable<string> data = new[] { header }.Concat(Rows.Select(r => r.Split('\t'))).Select(f => "\"" + string.Join("\",\"", f) + "\"");
            Assert.Equal(commands.Concat(data), File.ReadAllLines(result.CsvFile.FullName));
            Assert.Equal(new[] { "Printer PDF", "Sample order list (UCX)", string.Join("\t", header) }.Concat(Rows), File.ReadAllLines(spool));
            Assert.Equal(new[] { spool, null }, result.OutputDataList.Select(o => o.ReportFile == null ? null : o.ReportFile.FullName));
            Assert.Equal(new[] { spool, null }, History(input.RequestId).Select(r => r.ReportFilePath));
        }

        [Fact]
        public void UcxErrorIsRecordedOnEveryUcxRequestButTheCsv()
        {
            var input = new InputData();
            input.AddPrintInfo(RuntimeMode.UcxCreateCsv, PrintDiv.Pdf);
            input.AddPrintInfo(RuntimeMode.UcxCreateCsv, PrintDiv.CSV);
            input.AddPrintInfo(RuntimeMode.UcxCreateCsv, PrintDiv.RDSpool);
            var common = new CommonRuntimeData(input);
            common.ResultData.CsvFile = new FileInfo(Path.Combine(Path.GetTempPath(), "NO_SUCH_UCX.csv"));
            new UcxConnector() { CommonData = common }.Execute();

            Assert.Equal(new[] { 0, 2 }, common.ResultData.OutputDataList.Select(o => o.PrintInfo.No));
            var e = Assert.IsType<ReportingSystemException>(common.ResultData.OutputDataList[1].Exception);
            Assert.Equal(new object[] { "E92141", RuntimeMode.UcxCreateCsv, "UCX201" }, new object[] { e.MessageId, e.RuntimeMode, e.ErrorCode });
            Assert.Equal("[UCX error]CSV file not found: " + common.ResultData.CsvFile.FullName, e.GetDetailMessage());
        }
    }
}
