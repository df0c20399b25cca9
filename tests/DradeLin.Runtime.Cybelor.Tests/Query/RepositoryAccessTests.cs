using System;
using System.Collections.Generic;
using System.Linq;
using DradeLin.Common.Configuration;
using DradeLin.Common.Consts.Enums;
using DradeLin.Common.Db;
using DradeLin.Runtime.Cybelor.Controller;
using DradeLin.Runtime.Cybelor.Dao;
using DradeLin.Runtime.Cybelor.Model;
using DradeLin.Runtime.Cybelor.Model.Input;
using DradeLin.Runtime.Cybelor.Model.Output;
using Npgsql;
using Xunit;

namespace DradeLin.Runtime.Cybelor.Tests.Query
{
    /// <summary>
    /// The printer master and the output history through RepositoryAccessController, on the
    /// local PostgreSQL.
    /// </summary>
    public class RepositoryAccessTests
    {
        /// <summary>
        /// Read once and shared by every test in this class.
        /// </summary>
        private static readonly string ConnectionString = ProjectConfigManager.GetDefaultDbConnectionInfo().ConnectionString;

        [Theory]
        [InlineData(false)]
        [InlineData(true)]
        public void PrinterMasterIsReadOnTheCallersConnection(bool callersTransaction)
        {
            var controller = new RepositoryAccessController();
            using (var conn = new NpgsqlConnection(ConnectionString))
            {
                if (callersTransaction)
                {
                    // The connection is opened and the transaction begun before being handed over.
                    // The controller then reads inside that transaction.
                    conn.Open();
                    controller.SetDbConnect(conn.BeginTransaction(), conn);
                }
                else
                {
                    // Here the controller makes its own connection from the provider and the
                    // connection string.
                    controller.SetDbConnect(DataProvider.Npgsql, ConnectionString);
                }
                // Printers come back in ID order.
                Assert.Equal(new[] { "PRN_EXCEL", "PRN_OFFICE", "PRN_PDF" }, controller.GetPrinterMaster("SAMPLE01").Select(p => p.PrinterId));
                // Filtering by print kind leaves only the PDF printer.
                Assert.Equal("PRN_PDF", Assert.Single(controller.GetPrinterMaster("SAMPLE01", PrintDiv.Pdf)).PrinterId);
            }
        }

        [Fact]
        public void OutputHistoryIsSearchedAndDeleted()
        {
            // A fresh category per run, so the searches see only this test's rows and cleanup can
            // remove them all by category.
            string category = Db.DbTestUtil.NewId("QC");
            InputData today = History(null, category, PrintDiv.Pdf, "PRN_OFFICE");
            // This request ID starts with 20000101. The date search for that day below finds this
            // row alone.
            InputData old = History("20000101" + Guid.NewGuid(), category, PrintDiv.Pdf);
            var controller = new RepositoryAccessController();
            // A null connection is refused with E20036 before any connection is set.
            Assert.StartsWith("E20036", Assert.Throws<ArgumentException>(() => controller.SetDbConnect((System.Data.IDbConnection)null)).Message);
            controller.SetDbconnect(new DbConnect(DataProvider.Npgsql, ConnectionString));
            try
            {
                // Today's request has two print entries: No 0 for the PDF and No 1 for PRN_OFFICE.
                Assert.Equal(new[] { 0, 1 }, controller.SearchListOutputData(today.RequestId).Select(r => r.No));
                Assert.Equal(1, Assert.Single(controller.SearchListOutputData(today.RequestId, "PRN_OFFICE")).No);
                Assert.Equal(0, Assert.Single(controller.SearchListOutputData(today.RequestId, PrintDiv.Pdf)).No);
                var byCategory = new ListOutputDataCondition() { CategoryList = new List<string> { category } };
                // Three rows: the two of today's request plus the old one.
                Assert.Equal(3, controller.SearchListOutputData(byCategory).Count);
                byCategory.FromDate = byCategory.ToDate = "20000101";
                Assert.Equal(old.RequestId, Assert.Single(controller.SearchListOutputData(byCategory)).RequestId);

                // With false, the row is only flagged as deleted. It is still found afterwards,
                // with DeleteFlg set.
                Assert.Equal(1, controller.DeleteListOutputData(new ListOutputDataCondition() { RequestId = today.RequestId, PrinterId = "PRN_OFFICE" }, false));
                Assert.True(controller.SearchListOutputData(today.RequestId)[1].DeleteFlg);
                var live = new ListOutputDataCondition() { RequestId = today.RequestId, DeleteFlg = true };
                // With DeleteFlg true in the condition, the flagged row is left out and only No 0
                // comes back.
                Assert.Equal(0, Assert.Single(controller.SearchListOutputData(live)).No);
                // The default delete removes the row, so no search finds it afterwards.
                Assert.Equal(1, controller.DeleteListOutputData(new ListOutputDataCondition() { RequestId = old.RequestId }));
                Assert.Empty(controller.SearchListOutputData(old.RequestId));
            }
            finally
            {
                // Runs even after a failed assertion and removes every row left under the
                // category.
                controller.DeleteListOutputData(new ListOutputDataCondition() { CategoryList = new List<string> { category } });
            }
        }

        /// <summary>Writes the history rows of a SAMPLE01 request, one per print entry, as the runtime does.</summary>
        private static InputData History(string requestId, string category, PrintDiv printDiv, string printerId = null)
        {
            var input = new InputData() { ReportId = "SAMPLE01" };
            // With no ID given, the one InputData makes for itself is kept.
            input.RequestId = requestId ?? input.RequestId;
            input.CategoryList.Add(category);
            input.AddPrintInfo(printDiv);
            if (printerId != null)
            {
                input.AddPrintInfo(printerId);
            }
            using (var manager = new TransactionManager(null))
            {
                // The rows are committed so the controller's separate connection can see them.
                manager.Begin();
                RuntimeDaoFactory.GetListOutputDataDao(ProjectConfigManager.GetProjectConfig(), manager.DbConnect).InsertUpdate(input, null, true);
                manager.Commit();
            }
            return input;
        }
    }
}
