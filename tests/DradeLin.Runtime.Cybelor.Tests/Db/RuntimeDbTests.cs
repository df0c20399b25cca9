using System.IO;
using DradeLin.Common.Configuration;
using DradeLin.Common.Consts.Enums;
using DradeLin.Common.Data;
using DradeLin.Common.Db;
using DradeLin.Common.Exceptions;
using DradeLin.Runtime.Cybelor.Common.Db;
using DradeLin.Runtime.Cybelor.Dao;
using DradeLin.Runtime.Cybelor.Model;
using DradeLin.Runtime.Cybelor.Model.Input;
using DradeLin.Runtime.Cybelor.Model.Output;
using Xunit;

namespace DradeLin.Runtime.Cybelor.Tests.Db
{
    /// <summary>
    /// The runtime's output history DAO and transaction manager against the local PostgreSQL.
    /// </summary>
    public class RuntimeDbTests
    {
        /// <summary>
        /// The first InsertUpdate, without a result, adds one row in progress; the second, with the
        /// result, leaves one row per print entry.
        /// </summary>
        [Fact]
        public void OutputHistoryIsInsertedAndThenUpdatedWithTheResult()
        {
            var input = new InputData() { ReportId = DbTestUtil.NewId("HR") };
            input.AddPrintInfo(PrintDiv.Pdf);
            input.AddPrintInfo(PrintDiv.CSV);
            input.CategoryList.Add("C1");
            // Rows are found by request ID, so only this test's rows are read.
            var condition = new ListOutputDataCondition() { RequestId = input.RequestId };
            // Nothing is committed: the rows go with the transaction.
            using (var manager = new TransactionManager(null))
            {
                manager.Begin();
                // This repository row carries the report name (VAL2) that the history rows show.
                // It is inserted in the same transaction, so the DAO sees it uncommitted.
                DbTestUtil.Execute(manager.DbConnect, "INSERT INTO LB_REPOSITORY_DATA (PROJECT_ID, REPO_KIND, REPO_ID, DATATABLE_ID, ROW_NO, VAL1, VAL2)"
                    + " VALUES (@p0, '0', @p1, 'Basical', 0, @p1, 'History report')", ProjectConfigManager.ProjectId, input.ReportId);
                BaseListOutputDataDao dao = RuntimeDaoFactory.GetListOutputDataDao(ProjectConfigManager.GetProjectConfig(), manager.DbConnect);

                dao.InsertUpdate(input, null, true);
                ListOutputData first = dao.FindByParameter(condition)[0];
                Assert.Equal(ListOutputDataState.IN_PROGRESS, first.State);
                // The category list is read back as four entries, with the unused ones null.
                Assert.Equal(new[] { "C1", null, null, null }, first.CategoryList);
                Assert.Equal("History report", first.ReportName);
                // RegistDate is the first eight characters of the request ID.
                Assert.Equal(input.RequestId.Substring(0, 8), first.RegistDate);

                // The first entry made its report; the request failed with a notice for the rest.
                string report = Path.Combine(Path.GetTempPath(), "r.pdf");
                var result = new ResultData() { Exception = new ListApplicationException("E92003") };
                result.AddOutputData(new OutputData() { PrintInfo = input.PrintInfoList[0], ReportFile = new FileInfo(report) });
                // An exception on the result marks every row NOTICE. Only the entry with output
                // data gets ReportState true and a file path.
                dao.InsertUpdate(input, result, false);
                var rows = dao.FindByParameter(condition);
                Assert.Equal(2, rows.Count);
                // Rows are numbered from 0 in print entry order.
                Assert.Equal(new object[] { 0, PrintDiv.Pdf, ListOutputDataState.NOTICE, true, report },
                    new object[] { rows[0].No, rows[0].PrintDiv, rows[0].State, rows[0].ReportState, rows[0].ReportFilePath });
                Assert.Equal(new object[] { 1, PrintDiv.CSV, ListOutputDataState.NOTICE, false, null },
                    new object[] { rows[1].No, rows[1].PrintDiv, rows[1].State, rows[1].ReportState, rows[1].ReportFilePath });
                Assert.StartsWith("E92003", rows[1].ErrorMessage);
            }
        }

        /// <summary>
        /// An InputData without connections gives one connection, and so one transaction, for both
        /// kinds. Commit or Rollback of All decides the single row.
        /// </summary>
        [Theory]
        [InlineData(true, 1)]
        [InlineData(false, 0)]
        public void OneDatabaseSharesOneTransaction(bool commit, long expected)
        {
            string id = DbTestUtil.NewId("RTM1");
            var common = new CommonRuntimeData(new InputData()) { RepositoryData = new RepositoryData() };
            try
            {
                using (var manager = new RuntimeTransactionManager(common))
                {
                    manager.Begin(DbConnectKind.Repository);
                    manager.Begin(DbConnectKind.Data);
                    Assert.Same(manager.GetRepositoryTransaction(), manager.GetDataTransaction());
                    DbTestUtil.InsertPrinter(manager.GetDataTransaction(), id, "R", 2);
                    if (commit) manager.Commit(DbConnectKind.All); else manager.Rollback(DbConnectKind.All);
                }
                // Counted after the manager is disposed, so only a committed row is seen.
                Assert.Equal(expected, DbTestUtil.CountPrinter(id));
            }
            finally
            {
                // Runs even when an assert fails, and removes the row the commit case leaves.
                DbTestUtil.DeletePrinters(id);
            }
        }

        [Fact]
        public void TwoDatabasesCommitAndRollBackApart()
        {
            string id = DbTestUtil.NewId("RTM2");
            string connectionString = ProjectConfigManager.GetDefaultDbConnectionInfo().ConnectionString;
            var input = new InputData();
            input.SetDbConnect(new DbConnect(DataProvider.Npgsql, connectionString), DbConnectKind.Repository);
            // The appended Application Name makes the two connection strings differ, so each kind
            // gets its own connection to the same database.
            input.SetDbConnect(new DbConnect(DataProvider.Npgsql, connectionString + ";Application Name=data"), DbConnectKind.Data);
            var common = new CommonRuntimeData(input) { RepositoryData = new RepositoryData() };
            try
            {
                using (var manager = new RuntimeTransactionManager(common))
                {
                    manager.Begin(DbConnectKind.Repository);
                    manager.Begin(DbConnectKind.Data);
                    Assert.NotSame(manager.GetRepositoryTransaction().Connection, manager.GetDataTransaction().Connection);
                    DbTestUtil.InsertPrinter(manager.GetRepositoryTransaction(), id + "REPO", "R", 2);
                    DbTestUtil.InsertPrinter(manager.GetDataTransaction(), id + "DATA", "R", 2);
                    manager.Commit(DbConnectKind.Repository);
                    // Each kind ends on its own: the repository row is kept and the data row is
                    // not.
                    manager.Rollback(DbConnectKind.Data);
                }
                Assert.Equal(1, DbTestUtil.CountPrinter(id + "REPO"));
                Assert.Equal(0, DbTestUtil.CountPrinter(id + "DATA"));
            }
            finally
            {
                DbTestUtil.DeletePrinters(id);
            }
        }
    }
}
