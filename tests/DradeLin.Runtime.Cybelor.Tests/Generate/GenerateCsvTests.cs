using System;
using System.Collections.Generic;
using System.ComponentModel;
using System.IO;
using DradeLin.Common.Configuration;
using DradeLin.Common.Configuration.Server;
using DradeLin.Common.Consts.Enums;
using DradeLin.Common.Db;
using DradeLin.Common.Exceptions;
using DradeLin.Common.Util;
using DradeLin.Runtime.Cybelor.Controller;
using DradeLin.Runtime.Cybelor.Model;
using DradeLin.Runtime.Cybelor.Model.Input;
using DradeLin.Runtime.Cybelor.Model.Output;
using DradeLin.Runtime.Cybelor.Tests.Db;
using Xunit;
using static DradeLin.Runtime.Cybelor.Tests.Generate.GenerateTestUtil;

namespace DradeLin.Runtime.Cybelor.Tests.Generate
{
    /// <summary>
    /// Generating a report as CSV behind the licence check: the file, its history row, the copy or
    /// move into the report folder, asynchronous runs and failures.
    /// </summary>
    public class GenerateCsvTests
    {
        /// <summary>
        /// An explicit CsvInfo overrides the defaults: Shift_JIS, tab, no quotes, a caption and LF
        /// line ends.
        /// </summary>
        [Fact]
        public void SampleReportIsGeneratedToCsvInTheRequestedFormatWithItsHistory()
        {
            InputData input = Sample01Csv();
            input.OutputCsvInfo = new CsvInfo()
            {
                Encoding = DradeLin.Common.Consts.Enums.Encoding.ShiftJIS, Delimiter = Delimiter.Tab, Quotation = Quotation.None,
                Caption = "注文\t顧客", NewLineChar = "LF", OutputFileName = input.RequestId + ".tsv",
            };

            ResultData result = BehindLicenceCheck.Generate(input).ResultData;

            // An entry added with a print type only runs with RuntimeMode.None.
            Assert.Equal(RuntimeMode.None, input.PrintInfoList[0].RuntimeMode);
            Assert.Equal(Path.Combine(ServerLibConfig.OutputCsv.OutputDir, input.RequestId + ".tsv"), result.CsvFile.FullName);
            string copy = Path.Combine(ServerLibConfig.Common.ReportOutputDir, input.RequestId + ".tsv");
            // By default the file is copied: the CSV stays in the CSV folder, and a byte-identical
            // copy goes to the report folder.
            Assert.Equal(copy, Assert.Single(result.GetOutputDataList()).ReportFile.FullName);
            // Without quotation, commas, quotes and ampersands are written raw. Amounts keep two
            // decimals, as in 610.00.
            Assert.Equal("注文\t顧客\n"
                + "2\tC002\tSmith, \"Jr.\" & Co\t350.50\t2024/04/02\tFOOD\n"
                + "5\tC002\tSmith, \"Jr.\" & Co\t42.25\t2024/04/08\tBOOK\n"
                + "9\tC002\tSmith, \"Jr.\" & Co\t610.00\t2024/04/20\tTOOL\n",
                File.ReadAllText(copy, StrUtil.GetEncoding(DradeLin.Common.Consts.Enums.Encoding.ShiftJIS)));
            Assert.Equal(File.ReadAllBytes(copy), File.ReadAllBytes(result.CsvFile.FullName));
            ListOutputData history = Assert.Single(History(input.RequestId));
            Assert.Equal(new object[] { PrintDiv.CSV, ListOutputDataState.OUTPUT_SUCCESS, true, result.CsvFile.FullName, copy },
                new object[] { history.PrintDiv, history.State, history.ReportState, history.CsvFilePath, history.ReportFilePath });
        }

        [Fact]
        public void MoveLeavesTheCsvOnlyInTheReportFolder()
        {
            WithServerSettings(() =>
            {
                InputData input = Sample01Csv();
                ResultData result = BehindLicenceCheck.Generate(input).ResultData;

                // With MOVE, the default name (request ID plus SAMPLE01.csv) exists only in the
                // report folder, and the result and history point there.
                string moved = Path.Combine(ServerLibConfig.Common.ReportOutputDir, input.RequestId + "SAMPLE01.csv");
                Assert.False(File.Exists(Path.Combine(ServerLibConfig.OutputCsv.OutputDir, input.RequestId + "SAMPLE01.csv")));
                Assert.Equal(moved, result.CsvFile.FullName);
                // Quoted by default, with inner quotes doubled.
                Assert.StartsWith("\"2\",\"C002\",\"Smith, \"\"Jr.\"\" & Co\",\"350.50\"", File.ReadAllText(moved));
                Assert.Equal(moved, Assert.Single(History(input.RequestId)).CsvFilePath);
            }, "OutputCsv.CsvReportOutput=MOVE");
        }

        [Fact]
        public void CsvIsWrittenUnquotedWhenNoQuotationIsSet()
        {
            WithServerSettings(() =>
            {
                ResultData result = BehindLicenceCheck.Generate(Sample01Csv()).ResultData;
                // An empty Quotation setting writes fields bare, so the name's own comma stays
                // unescaped.
                Assert.StartsWith("2,C002,Smith, \"Jr.\" & Co,350.50,", File.ReadAllText(result.CsvFile.FullName));
            }, "OutputCsv.Quotation=");
        }

        [Fact]
        public void AsyncRunInsertsItsHistoryInProgressAndUpdatesItWhenDone()
        {
            InputData input = new InputData() { ReportId = "SAMPLE_GEN_PLUGIN", Async = true };
            input.AddPrintInfo(PrintDiv.CSV);
            input.AddParameter("P_CUSTOMER", "G002");
            input.SetUserObject("steps", new List<string>());
            // With no flag update, the locked table is only read.
            input.FlgUpdate = false;
            ResultData result;
            // SAMPLE_GEN_PLUGIN reads SAMPLE_GEN_ORDER: its query waits for the lock, so the row is
            // seen while the run is in progress.
            using (var manager = new TransactionManager(null))
            {
                manager.Begin();
                DbTestUtil.Execute(manager.DbConnect, "LOCK TABLE SAMPLE_GEN_ORDER IN ACCESS EXCLUSIVE MODE");
                result = BehindLicenceCheck.Generate(input).ResultData;
                // Read while the lock is held. The commit below releases it and lets the run
                // finish.
                Assert.Equal(ListOutputDataState.IN_PROGRESS, Assert.Single(History(input.RequestId)).State);
                manager.Commit();
            }
            Assert.True(result.AsyncThread.Join(TimeSpan.FromSeconds(60)));

            ListOutputData history = Assert.Single(History(input.RequestId));
            Assert.Equal(ListOutputDataState.OUTPUT_SUCCESS, history.State);
            Assert.Equal(result.CsvFile.FullName, history.CsvFilePath);
            // G002 has two orders, so the file has two lines.
            Assert.Equal(2, File.ReadAllLines(result.CsvFile.FullName).Length);
        }

        [Fact]
        public void WebAsyncRunUpdatesTheRowItInsertedAndClosesItsConnections()
        {
            InputData input = Sample01Csv();
            input.WebAsync = true;
            var repository = new DbConnect(DataProvider.Npgsql, ProjectConfigManager.GetDefaultDbConnectionInfo().ConnectionString);
            input.SetDbConnect(repository, DbConnectKind.Repository);

            // The web asynchronous run has finished when Generate returns: its row already shows
            // success without a join, and the given repository's Connection is null.
            BehindLicenceCheck.Generate(input);

            Assert.Equal(ListOutputDataState.OUTPUT_SUCCESS, Assert.Single(History(input.RequestId)).State);
            Assert.Null(repository.Connection);
        }

        /// <summary>
        /// A synchronous run throws E92083, while an asynchronous one ends its thread instead of
        /// throwing. Either way, the single history row holds the error.
        /// </summary>
        [Theory]
        [InlineData(null, null)]
        [InlineData(true, null)]
        [InlineData(null, true)]
        public void FailedRunLeavesTheErrorInItsHistory(bool? webAsync, bool? async)
        {
            // No P_CUSTOMER: the query refuses to run.
            var input = new InputData() { ReportId = "SAMPLE01", WebAsync = webAsync, Async = async };
            input.AddPrintInfo(PrintDiv.CSV);

            if (async == true)
            {
                Assert.True(BehindLicenceCheck.Generate(input).ResultData.AsyncThread.Join(TimeSpan.FromSeconds(60)));
            }
            else
            {
                Assert.Equal("E92083", Assert.Throws<ListSystemException>(() => BehindLicenceCheck.Generate(input)).MessageId);
            }

            ListOutputData history = Assert.Single(History(input.RequestId));
            Assert.Equal(ListOutputDataState.ERROR, history.State);
            Assert.StartsWith("E92083", history.ErrorMessage);
            Assert.False(history.ReportState);
        }

        /// <summary>
        /// Each case asks for a mode and print type combination that the runtime refuses; the last
        /// two ask for two entries.
        /// </summary>
        [Theory]
        [InlineData("SAMPLE01", "E92036", RuntimeMode.AXEL, PrintDiv.Pdf)]
        [InlineData("SAMPLE01", "E92038", RuntimeMode.AXEL, PrintDiv.OWF)]
        [InlineData("SAMPLE01", "E92130", RuntimeMode.ANYMAIL, PrintDiv.Pdf)]
        [InlineData("SAMPLE01", "E92131", RuntimeMode.BATCH, PrintDiv.ANYMAIL)]
        [InlineData("SAMPLE_GEN_OBJ", "E92041", RuntimeMode.None, PrintDiv.PrinterName)]
        [InlineData("SAMPLE01", "E92046", RuntimeMode.None, PrintDiv.CSV, RuntimeMode.None, PrintDiv.CSV)]
        [InlineData("SAMPLE01", "E92122", RuntimeMode.ANYMAIL, PrintDiv.ANYMAIL, RuntimeMode.BATCH, PrintDiv.PrinterName)]
        public void PrintRequestsWithoutAnEditorAndConnectorAreRefused(string reportId, string code, params object[] printInfos)
        {
            var input = new InputData() { ReportId = reportId };
            // Entries come as mode and print type pairs.
            for (int i = 0; i < printInfos.Length; i += 2)
            {
                input.AddPrintInfo((RuntimeMode)printInfos[i], (PrintDiv)printInfos[i + 1]);
            }

            Assert.Equal(code, Assert.Throws<ListSystemException>(() => BehindLicenceCheck.Generate(input)).MessageId);
        }

        [Fact]
        public void ControllerChecksTheInputThenMeetsTheLicenceCheck()
        {
            var controller = new DradeLinController();
            // Input is checked before the licence. An empty request fails with E92003 as an
            // ArgumentException, while a valid one reaches the LicenseException.
            Assert.StartsWith("E92003", Assert.Throws<ArgumentException>(() => controller.Generate(new InputData())).Message);
            Assert.Throws<LicenseException>(() => controller.Generate(Sample01Csv()));
        }

        /// <summary>
        /// The request the CSV tests start from; C002 has three orders.
        /// </summary>
        private static InputData Sample01Csv()
        {
            var input = new InputData() { ReportId = "SAMPLE01" };
            input.AddPrintInfo(PrintDiv.CSV);
            input.AddParameter("P_CUSTOMER", "C002");
            return input;
        }
    }
}
