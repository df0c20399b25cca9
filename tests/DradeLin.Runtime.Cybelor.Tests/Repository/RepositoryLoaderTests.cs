using System;
using System.Collections.Generic;
using System.Data;
using System.IO;
using System.Linq;
using DradeLin.Common.Configuration;
using DradeLin.Common.Consts;
using DradeLin.Common.Consts.Enums;
using DradeLin.Common.Data;
using DradeLin.Common.DataModel;
using DradeLin.Common.Exceptions;
using DradeLin.Common.Repository;
using DradeLin.Common.Util;
using DradeLin.Common.Util.Lock;
using DradeLin.Runtime.Cybelor.Tests.Db;
using Xunit;

namespace DradeLin.Runtime.Cybelor.Tests.Repository
{
    /// <summary>
    /// The sample repository (project SAMPLE, kept in the database and in files) through the
    /// loaders, the writer and the lock.
    /// </summary>
    public class RepositoryLoaderTests
    {
        /// <summary>Every report and query file of the sample project: (kind folder, ID).</summary>
        public static IEnumerable<object[]> SampleDefinitions()
        {
            // Each definition file on disk becomes one test case. Adding a sample file adds a
            // case.
            foreach (string folder in new[] { PJPath.PROJECT_SERVER_REPORT, PJPath.PROJECT_SERVER_QUERY })
            {
                foreach (string file in Directory.GetFiles(Path.Combine(ProjectConfigManager.ProjectPath, folder), "*" + PJPath.REPOSITORY_EXTENDSION))
                {
                    yield return new object[] { folder, Path.GetFileNameWithoutExtension(file) };
                }
            }
        }

        [Theory]
        [MemberData(nameof(SampleDefinitions))]
        public void DatabaseAndFilesHoldTheSameDefinitions(string folder, string id)
        {
            BaseRepositoryLoader db = RepositoryLoaderFactory.GetLoader(true);
            // Under the test configuration, GetLoader(true) must give the database loader.
            // Otherwise this comparison would pit files against files.
            Assert.IsType<DbRepositoryLoader>(db);
            var files = new FileRepositoryLoader();
            RepositoryData fromDb, fromFiles;
            if (folder == PJPath.PROJECT_SERVER_REPORT)
            {
                fromDb = db.Load(id, RuntimeExecuteType.PrintReport, null);
                fromFiles = files.Load(id, RuntimeExecuteType.PrintReport, null);
                Assert.Equal(id, fromDb.ReportRepositoryList[0].Basical[0].ReportId);
            }
            else
            {
                fromDb = db.Load(new List<string> { id }, RuntimeExecuteType.PrintQuery, null);
                fromFiles = files.Load(new List<string> { id }, RuntimeExecuteType.PrintQuery, null);
                Assert.Contains(id, fromDb.QueryDic.Keys);
            }
            // Compares every table row as text, so any column that differs between database and
            // files fails the case.
            Assert.Equal(Dump(fromFiles), Dump(fromDb));
        }

        [Fact]
        public void ReportComesWithItsFormsAndTheQueriesTheyName()
        {
            string r1 = DbTestUtil.NewId("T_"), r2 = DbTestUtil.NewId("T_"), q1 = DbTestUtil.NewId("T_"), q2 = DbTestUtil.NewId("T_");
            try
            {
                var data = new RepositoryData();
                ReportRepository main = SampleReport(r1);
                // FlgUpdateQueryId names q1, and MultiForm names r2. Loading r1 must therefore
                // pull in r2, q1, q2 (reached through q1's union) and Q_SAMPLE01 (named by the
                // sample forms).
                main.Basical[0].FlgUpdateFlg = true;
                main.Basical[0].FlgUpdateQueryId = q1;
                main.MultiForm.Rows.Add(r2, true);
                data.ReportRepositoryList.Add(main);
                data.ReportRepositoryList.Add(SampleReport(r2));
                CommonQuery union = SampleQuery();
                union.QueryUnion.Rows.Add((int)UnionKind.UnionAll, q2);
                data.QueryDic.Add(q1, union);
                data.QueryDic.Add(q2, SampleQuery());
                // All four definitions are written in a single call.
                RepositoryWriterFactory.GetDbWriter().Write(data, null);

                RepositoryData loaded = RepositoryLoaderFactory.GetLoader(true).Load(r1, RuntimeExecuteType.PrintReport, null);
                Assert.Equal(new[] { r1, r2 }, loaded.ReportRepositoryList.Select(r => r.Basical[0].ReportId));
                // Both key sets are sorted, so dictionary order does not matter.
                Assert.Equal(new[] { "Q_SAMPLE01", q1, q2 }.OrderBy(k => k), loaded.QueryDic.Keys.OrderBy(k => k));
                Assert.Equal(Dump(data.ReportRepositoryList[0]), Dump(loaded.ReportRepositoryList[0]));
                Assert.Equal(Dump(union), Dump(loaded.QueryDic[q1]));
            }
            finally
            {
                // Runs even after a failed assertion, so the random IDs leave no definitions
                // behind.
                DbTestUtil.DeleteRepository(r1, r2, q1, q2);
            }
        }

        [Theory]
        [InlineData(true, true)]
        [InlineData(true, false)]
        [InlineData(false, true)]
        [InlineData(false, false)]
        public void UnknownIdIsRefused(bool database, bool report)
        {
            BaseRepositoryLoader loader = database ? (BaseRepositoryLoader)new DbRepositoryLoader() : new FileRepositoryLoader();
            // One unknown ID in the list refuses the whole load, even though Q_SAMPLE01 exists.
            var e = Assert.Throws<ListSystemException>(() => report
                ? loader.Load("NO_SUCH_REPORT", RuntimeExecuteType.PrintReport, null)
                : loader.Load(new List<string> { "Q_SAMPLE01", "NO_SUCH_QUERY" }, RuntimeExecuteType.PrintQuery, null));
            Assert.Equal("E90071", e.MessageId);
            // The message names the unknown ID.
            Assert.Contains(report ? "NO_SUCH_REPORT" : "NO_SUCH_QUERY", e.Message);
        }

        [Fact]
        public void RepositoryLockIsExclusiveWhileHeld()
        {
            string key = DbTestUtil.NewId("K");
            try
            {
                using (RepositoryFileLock first = RepositoryFileLock.Create("SAMPLE", "SAMPLE01", key, 0d))
                {
                    Assert.True(first.GetLock());
                    using (RepositoryFileLock second = RepositoryFileLock.Create("SAMPLE", "SAMPLE01", key, 300d))
                    {
                        // The second lock is refused while the first is held.
                        Assert.False(second.GetLock());
                        // Releasing the first lets the second take the lock. The using then
                        // disposes first a second time, so Dispose must tolerate being called
                        // twice.
                        first.Dispose();
                        Assert.True(second.GetLock());
                    }
                }
            }
            finally
            {
                // The lock file is named from the project, report and key under the work folder.
                // File.Delete does nothing if the file is already gone.
                File.Delete(Path.Combine(PathUtilWrapper.GetDirPath(AppSettingsKey.PROJECT_ROOT_PATH, PJPath.PROJECT_DIR), PJPath.PROJECT_ROOT_WORK_DIR, "SAMPLE_repository_SAMPLE01_" + key + ".lock"));
            }
        }

        /// <summary>The sample report from its file, under another ID.</summary>
        private static ReportRepository SampleReport(string id)
        {
            ReportRepository report = new FileRepositoryLoader().Load("SAMPLE01", RuntimeExecuteType.PrintReport, null).ReportRepositoryList[0];
            // Only the ID changes. Forms and the queries they name stay those of SAMPLE01.
            report.Basical[0].ReportId = id;
            return report;
        }

        /// <summary>The sample query from its file.</summary>
        private static CommonQuery SampleQuery()
        {
            return new FileRepositoryLoader().Load(new List<string> { "Q_SAMPLE01" }, RuntimeExecuteType.PrintQuery, null).QueryDic["Q_SAMPLE01"];
        }

        /// <summary>Every table and row of the data's definitions, as text.</summary>
        private static string Dump(RepositoryData data)
        {
            // Reports keep list order. The other definitions are sorted by key so that two loaders
            // compare equal whatever their dictionary order.
            IEnumerable<DataSet> sets = data.ReportRepositoryList.Cast<DataSet>()
                .Concat(data.QueryDic.OrderBy(p => p.Key).Select(p => p.Value))
                .Concat(data.CsvDic.OrderBy(p => p.Key).Select(p => p.Value))
                .Concat(data.ObjectDic.OrderBy(p => p.Key).Select(p => p.Value));
            return string.Join("\n", sets.Select(Dump));
        }

        private static string Dump(DataSet dataSet)
        {
            // DBNull is written as "null" so it cannot be mistaken for an empty string.
            return string.Join("\n", dataSet.Tables.Cast<DataTable>().SelectMany(t => t.Rows.Cast<DataRow>()
                .Select(r => t.TableName + ": " + string.Join("|", r.ItemArray.Select(v => v == DBNull.Value ? "null" : v.ToString())))));
        }
    }
}
