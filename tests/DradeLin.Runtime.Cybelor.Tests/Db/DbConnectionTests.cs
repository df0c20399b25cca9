using System.Data;
using System.Data.Common;
using DradeLin.Common.Configuration;
using DradeLin.Common.Consts.Enums;
using DradeLin.Common.Db;
using DradeLin.Common.Exceptions;
using DradeLin.Common.Util.Db;
using Npgsql;
using Xunit;

namespace DradeLin.Runtime.Cybelor.Tests.Db
{
    /// <summary>
    /// Connections and transactions against the local PostgreSQL.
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
    }
}
