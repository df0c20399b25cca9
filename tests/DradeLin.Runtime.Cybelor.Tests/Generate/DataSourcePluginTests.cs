using System;
using System.Collections.Generic;
using System.Data;
using System.IO;
using DradeLin.Common.Consts.Enums;
using DradeLin.Common.DataModel;
using DradeLin.Common.Exceptions;
using DradeLin.Common.Repository;
using DradeLin.Common.Resources;
using DradeLin.Runtime.Cybelor.DataAccess.Csv;
using DradeLin.Runtime.Cybelor.DataAccess.Sql.Generator.SqlServer;
using DradeLin.Runtime.Cybelor.Exceptions;
using DradeLin.Runtime.Cybelor.Model;
using DradeLin.Runtime.Cybelor.Model.Input;
using DradeLin.Runtime.Cybelor.Model.Output;
using DradeLin.Runtime.Cybelor.Tests.Db;
using Xunit;
using static DradeLin.Runtime.Cybelor.Tests.Generate.GenerateTestUtil;

namespace DradeLin.Runtime.Cybelor.Tests.Generate
{
    /// <summary>
    /// CSV and object data sources, the test plug-in factory (tests/DradeLin.Runtime.Cybelor.TestPlugin,
    /// loaded from LIBRARY_PATH) and the flag update, behind the licence check.
    /// </summary>
    public class DataSourcePluginTests
    {
        /// <summary>
        /// The input has a caption line and quoted fields. The output must match the same expected
        /// text as the object source.
        /// </summary>
        [Fact]
        public void CsvSourceIsReadPastItsCaptionAndQuotes()
        {
            InputData input = Csv("SAMPLE_GEN_CSV");
            input.SetInputCsvFilePath("CSV_GEN_ORDER", DataFile("gen_orders.csv"));

            ResultData result = BehindLicenceCheck.Generate(input).ResultData;

            Assert.Equal(GEN_ORDERS, File.ReadAllText(result.CsvFile.FullName));
        }

        [Fact]
        public void CsvReaderWithNoDataSourceHandsOutItsRowsThroughItsParser()
        {
            InputData input = Csv("SAMPLE_GEN_CSV");
            input.SetInputCsvFilePath("CSV_GEN_ORDER", DataFile("gen_orders.csv"));
            var common = new CommonRuntimeData(input) { RepositoryData = new FileRepositoryLoader().Load(input.ReportId, RuntimeExecuteType.PrintReport, null) };

            // Run on its own, the reader returns a DataObject that is initialised before reading
            // and closed after. Its rows are not cached.
            DataObject data = new DefaultCsvReaderPlugin { CommonData = common }.Execute("CSV_GEN_ORDER");
            data.Init();
            var ids = new List<object>();
            while (data.Read())
            {
                ids.Add(data.GetCurrentData("ORDER_ID"));
            }
            data.Close();

            Assert.False(data.CacheFlg);
            // ORDER_ID values come back as ints, not strings.
            Assert.Equal(new object[] { 1, 2, 3 }, ids);
        }

        [Fact]
        public void CsvSourceOverItsMaxRecordIsRefused()
        {
            string path = Path.Combine(Path.GetTempPath(), Guid.NewGuid() + ".csv");
            // A fourth row is appended to a temporary copy, so the shared data file stays as it
            // is.
            File.WriteAllText(path, File.ReadAllText(DataFile("gen_orders.csv")) + "4,G002,Ruler,1\r\n");
            InputData input = Csv("SAMPLE_GEN_CSV");
            input.SetInputCsvFilePath("CSV_GEN_ORDER", path);
            try
            {
                var e = Assert.Throws<MaxRecordException>(() => BehindLicenceCheck.Generate(input));
                // W10056 reports the count reached, 4, and its message names the CSV file.
                Assert.Equal(new object[] { "W10056", 4 }, new object[] { e.MessageId, e.Count });
                Assert.Contains(Word.CsvFile, e.Message);
            }
            finally
            {
                File.Delete(path);
            }
        }

        /// <summary>
        /// Both forms must give the same CSV. The table's extra UNUSED column is ignored, and the
        /// rows' mix of strings, numbers and a null amount ends in the same text.
        /// </summary>
        [Theory]
        [InlineData(true)]
        [InlineData(false)]
        public void ObjectSourceIsReadFromATableOrRows(bool table)
        {
            var data = new ObjectInfo();
            if (table)
            {
                var dataTable = new DataTable();
                foreach (string column in new[] { "ORDER_ID", "CUSTOMER_CODE", "ITEM_NAME", "AMOUNT", "ORDERED_AT", "UNUSED" })
                {
                    dataTable.Columns.Add(column, column == "ORDER_ID" ? typeof(int) : column == "AMOUNT" ? typeof(decimal) : typeof(string));
                }
                dataTable.Rows.Add(1, "G001", "Note, \"A4\"", 120.50m, "2024/04/03 10:00", "x");
                dataTable.Rows.Add(2, "G002", "Pencil", 80m, "2024/04/03 11:00", "y");
                dataTable.Rows.Add(3, "G001", "Eraser", null, "2024/04/04 09:30", "z");
                data = new ObjectInfo(dataTable);
            }
            else
            {
                data.AddRow(1, "G001", "Note, \"A4\"", "120.50", "2024/04/03 10:00");
                data.AddRow("2", "G002", "Pencil", 80, "2024/04/03 11:00");
                data.AddRow(3, "G001", "Eraser", null, "2024/04/04 09:30");
            }
            InputData input = Csv("SAMPLE_GEN_OBJ");
            input.SetObjectData("OBJ_GEN_ORDER", data);

            // The report is generated asynchronously (its GenerateMethod).
            ResultData result = BehindLicenceCheck.Generate(input).ResultData;
            // Join has a limit, so a run that never ends fails the test instead of hanging it.
            Assert.True(result.AsyncThread.Join(TimeSpan.FromSeconds(60)));

            Assert.Equal(GEN_ORDERS, File.ReadAllText(result.CsvFile.FullName));
            Assert.Equal(ListOutputDataState.OUTPUT_SUCCESS, Assert.Single(History(input.RequestId)).State);
        }

        [Theory]
        [InlineData(null, null, "1")]
        [InlineData(true, "'9'", "9")]
        [InlineData(false, null, "0")]
        public void PluginsRunInOrderAndTheOutputRowsAreFlagged(bool? flgUpdate, string flgUpdateValue, string flag)
        {
            // The flags are reset first so earlier runs leave no trace.
            DbTestUtil.Execute("UPDATE SAMPLE_GEN_ORDER SET PRINTED_FLG = '0'");
            InputData input = Csv("SAMPLE_GEN_PLUGIN");
            input.AddParameter("P_CUSTOMER", "G001");
            input.FlgUpdate = flgUpdate;
            input.FlgUpdateValue = flgUpdateValue;

            ResultData result = BehindLicenceCheck.Generate(input).ResultData;

            // The edit step runs once per output row, and G001 has two.
            Assert.Equal(new[] { "pre", "edit", "edit", "post" }, input.GetUserObject("steps"));
            Assert.Equal("\"1\",\"G001\",\"PENCIL\",\"120.00\"\r\n\"3\",\"G001\",\"ERASER\",\"80.00\"\r\n", File.ReadAllText(result.CsvFile.FullName));
            // Ordered by customer code and then order ID, the two G001 rows come first, and only
            // they are flagged. Null writes '1', true writes the given SQL literal '9', and false
            // leaves '0'.
            Assert.Equal(flag + flag + "00", DbTestUtil.Execute("SELECT STRING_AGG(PRINTED_FLG, '' ORDER BY CUSTOMER_CODE, ORDER_ID) FROM SAMPLE_GEN_ORDER"));
        }

        /// <summary>
        /// The request's ExecPostProcForException decides when it is set; when it is null, the
        /// server setting does. The post step records the message ID it received.
        /// </summary>
        [Theory]
        [InlineData(null, false, false)]
        [InlineData(true, false, true)]
        [InlineData(null, true, true)]
        [InlineData(false, true, false)]
        public void PostProcessRunsOnErrorWhenAsked(bool? execPostProcForException, bool server, bool runs)
        {
            InputData input = Csv("SAMPLE_GEN_PLUGIN");
            input.ExecPostProcForException = execPostProcForException;

            // No P_CUSTOMER: the query refuses to run.
            WithServerSettings(() => Assert.Throws<ListSystemException>(() => BehindLicenceCheck.Generate(input)),
                "Common.PostProcExecByException=" + server);

            Assert.Equal(runs ? new[] { "pre", "post:E92083" } : new[] { "pre" }, input.GetUserObject("steps"));
        }

        [Fact]
        public void CachedCsvFindsItsItemsByColumnAndDropsItsTemporaryFile()
        {
            var table = new DataTable();
            table.Columns.Add("A");
            table.Columns.Add("B");
            // A cache source with a temporary file; Close must remove the file.
            var data = new DataObject("X", table, DataSourceType.Cache) { TemporaryFilePath = Path.GetTempFileName() };

            // The item index is zero-based by column name, so B is 1.
            Assert.Equal(1, data.GetItemIndex("B"));
            data.Close();
            Assert.False(File.Exists(data.TemporaryFilePath));
        }

        [Fact]
        public void FlagUpdateSelectsOnlyTheKeysOfItsConditionQuery()
        {
            InputData input = Csv("SAMPLE_GEN_PLUGIN");
            input.AddParameter("P_CUSTOMER", "G001");
            // The lock on the condition query leaves no trace in the update. The subselect keeps
            // only ORDER_ID, the key that joins CYBELOR_UPD back to the table.
            input.SetQueryLock("Q_GEN_ORDER", QueryLockKind.Descendant);
            var common = new CommonRuntimeData(input) { RepositoryData = new FileRepositoryLoader().Load(input.ReportId, RuntimeExecuteType.PrintReport, null) };
            CommonQuery flagUpdate = common.GetQuery("Q_GEN_FLG");
            var generator = new SqlServerQueryGenerator(common.RepositoryData.QueryDic, flagUpdate, input.GetQueryInfo("Q_GEN_FLG", flagUpdate), input);

            Assert.Equal("UPDATE SAMPLE_GEN_ORDER SET PRINTED_FLG = '1' FROM (SELECT G.ORDER_ID FROM SAMPLE_GEN_ORDER G WHERE G.CUSTOMER_CODE = @P_CUSTOMER )"
                + " CYBELOR_UPD WHERE SAMPLE_GEN_ORDER.ORDER_ID = CYBELOR_UPD.ORDER_ID", generator.GenerateUpdate());
        }

        /// <summary>A CSV request of the report, with the list the test plug-ins note their steps in.</summary>
        private static InputData Csv(string reportId)
        {
            var input = new InputData() { ReportId = reportId };
            input.AddPrintInfo(PrintDiv.CSV);
            // The test plug-ins append their step names to this list.
            input.SetUserObject("steps", new List<string>());
            return input;
        }
    }
}
