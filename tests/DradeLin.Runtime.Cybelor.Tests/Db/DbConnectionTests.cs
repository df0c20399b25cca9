using System.Collections.Generic;
using System.Data;
using System.Data.Common;
using System.Linq;
using DradeLin.Common.Configuration;
using DradeLin.Common.Consts.Enums;
using DradeLin.Common.Dao;
using DradeLin.Common.Db;
using DradeLin.Common.Exceptions;
using DradeLin.Common.Model;
using DradeLin.Common.Util.Db;
using Npgsql;
using Xunit;

namespace DradeLin.Runtime.Cybelor.Tests.Db
{
    /// <summary>
    /// Connections, transactions and the printer master against the local PostgreSQL.
    /// </summary>
    public class DbConnectionTests
    {
        [Theory]
        [InlineData("commit", 1)]
        [InlineData("rollback", 0)]
        [InlineData("dispose", 0)]
        public void TransactionManagerEndsItsTransaction(string end, long expected)
        {
            string id = DbTestUtil.NewId("TMEND");
            try
            {
                using (var manager = new TransactionManager(null))
                {
                    manager.Begin();
                    DbTestUtil.InsertPrinter(manager.DbConnect, id, "R", 2);
                    if (end == "commit") manager.Commit();
                    if (end == "rollback") manager.Rollback();
                }
                Assert.Equal(expected, DbTestUtil.CountPrinter(id));
            }
            finally
            {
                DbTestUtil.DeletePrinters(id);
            }
        }

        [Fact]
        public void CallersConnectionAndTransactionAreLeftToTheCaller()
        {
            string id = DbTestUtil.NewId("TMOUT");
            using (var conn = new NpgsqlConnection(ProjectConfigManager.GetDefaultDbConnectionInfo().ConnectionString))
            {
                conn.Open();
                NpgsqlTransaction tx = conn.BeginTransaction();
                using (var manager = new TransactionManager(new DbConnect(tx, conn)))
                {
                    manager.Begin();
                    Assert.True(manager.OuterConnectionFlg);
                    Assert.Same(tx, manager.DbConnect.Transaction);
                    DbTestUtil.InsertPrinter(manager.DbConnect, id, "R", 2);
                    manager.Commit();
                }
                Assert.Equal(ConnectionState.Open, conn.State);
                tx.Rollback();
                using (var manager = new ConnectionManager(new DbConnect(null, conn)))
                {
                    manager.Begin();
                    Assert.Null(manager.DbConnect.Transaction);
                }
                Assert.Equal(ConnectionState.Open, conn.State);
            }
            Assert.Equal(0, DbTestUtil.CountPrinter(id));
        }

        [Fact]
        public void ConnectionErrorsAndProviderFactories()
        {
            Assert.Equal("E90071", Assert.Throws<ListSystemException>(() => DbUtil.GetDbConnect("NO_SUCH_ID")).MessageId);
            var symfoware = new ConnectionManager(new DbConnect(DataProvider.Symfoware, "Server=x"));
            Assert.Equal("E40002", Assert.Throws<ListSystemException>(() => symfoware.Begin()).MessageId);
            // The cached read path of the query plug-in gets its data adapter through this name.
            Assert.IsType<NpgsqlFactory>(DbProviderFactories.GetFactory(DbUtil.GetProviderName(DataProvider.Npgsql)));
        }

        [Theory]
        [InlineData(DataProvider.SqlServer, "Server=s;MultipleActiveResultSets=True", true)]
        [InlineData(DataProvider.SqlServer, "Server=s", false)]
        [InlineData(DataProvider.Npgsql, "Host=h", false)]
        [InlineData(DataProvider.Oracle, "Data Source=o", true)]
        public void MultiCursorFollowsProviderAndConnectionString(DataProvider provider, string connectionString, bool expected)
        {
            Assert.Equal(expected, DbUtil.IsMultiCursor(connectionString, provider));
        }

        [Fact]
        public void PrinterMasterIsFoundByReportAndByKeyList()
        {
            string prefix = DbTestUtil.NewId("PM");
            string report = prefix + "R";
            using (var manager = new TransactionManager(null))
            {
                manager.Begin();
                DbTestUtil.InsertPrinter(manager.DbConnect, prefix + "1", report, (int)PrintDiv.Pdf, dialog: "1");
                DbTestUtil.InsertPrinter(manager.DbConnect, prefix + "2", report, (int)PrintDiv.PrinterName, deleteFlg: "1");
                DbTestUtil.InsertPrinter(manager.DbConnect, prefix + "3", prefix + "OTHER", (int)PrintDiv.Excel, owf: "1");
                BasePrinterMasterDao dao = DaoFactory.GetPrinterMasterDao(ProjectConfigManager.GetProjectConfig(), manager.DbConnect);

                PrinterMasterData p1 = Assert.Single(dao.FindByReportId(report, null));
                Assert.Equal(new object[] { prefix + "1", report, PrintDiv.Pdf, prefix + "1_PHYS", "host1", true, false },
                    new object[] { p1.PrinterId, p1.ReportId, p1.PrintDiv, p1.PhysicalPrinterName, p1.HostName, p1.LocalPrintPrinterDialog, p1.OwfPreview });
                Assert.Single(dao.FindByReportId(report, PrintDiv.Pdf));
                Assert.Empty(dao.FindByReportId(report, PrintDiv.Excel));

                var keys = new List<string> { prefix + "3", prefix + "2", prefix + "1", prefix + "9" };
                Assert.Equal(new[] { "1", "3" }, dao.FindByPrimaryKeyList(keys, true).Select(p => p.PrinterId.Substring(prefix.Length)));
                List<PrinterMasterData> all = dao.FindByPrimaryKeyList(keys, false);
                Assert.Equal(new[] { "1", "2", "3" }, all.Select(p => p.PrinterId.Substring(prefix.Length)));
                Assert.True(all[2].OwfPreview);
                Assert.Empty(dao.FindByPrimaryKeyList(new List<string>(), true));
            }
            Assert.Equal(0, DbTestUtil.CountPrinter(prefix + "1"));
        }
    }
}
