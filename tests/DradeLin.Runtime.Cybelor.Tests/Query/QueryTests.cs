using System;
using System.Collections.Generic;
using System.ComponentModel;
using System.Linq;
using System.Reflection;
using DradeLin.Common.Configuration;
using DradeLin.Common.Consts.Enums;
using DradeLin.Common.DataModel;
using DradeLin.Common.Exceptions;
using DradeLin.Common.Repository;
using DradeLin.Runtime.Cybelor.Controller;
using DradeLin.Runtime.Cybelor.DataAccess.Sql.Generator;
using DradeLin.Runtime.Cybelor.DataAccess.Sql.Generator.Oracle;
using DradeLin.Runtime.Cybelor.DataAccess.Sql.Generator.SqlServer;
using DradeLin.Runtime.Cybelor.DataAccess.Sql.Generator.Symfoware;
using DradeLin.Runtime.Cybelor.Model;
using DradeLin.Runtime.Cybelor.Model.Output;
using Npgsql;
using Xunit;

namespace DradeLin.Runtime.Cybelor.Tests.Query
{
    /// <summary>
    /// Repository-defined queries (sample Q_QRY_*) run behind the licence check on the local
    /// PostgreSQL, the dialect generators' SQL text and QueryController's own checks.
    /// </summary>
    public class QueryTests
    {
        /// <summary>
        /// The sample query's ID, shared by most tests and by the SQL helper below, which always
        /// generates this query.
        /// </summary>
        private const string ORDER = "Q_QRY_ORDER";

        /// <summary>Input for a query; parameters as "ID=v1,v2;ID=v" (numbers as decimals).</summary>
        private static InputData Input(string queryId, string parameters = "")
        {
            var input = new InputData();
            input.AddQueryId(queryId);
            // An empty parameter string adds no parameters. "P_CODES=C001,C003" gives one
            // parameter with two values.
            foreach (string p in parameters.Split(';', StringSplitOptions.RemoveEmptyEntries))
            {
                // Each entry must contain '='; without it, pair[1] throws.
                string[] pair = p.Split('=');
                // A value that parses as a decimal is passed as a decimal ("400" becomes 400m).
                // Anything else stays a string, including dates like "2024/04/03" and quoted text
                // like "\"Jr.\"".
                input.AddParameter(pair[0], pair[1].Split(',').Select(v => decimal.TryParse(v, out decimal d) ? (object)d : v).ToArray());
            }
            return input;
        }

        private static List<object> Column(DataObject data, string itemId)
        {
            var values = new List<object>();
            // Reads to the last row, so the list follows the row order of the result.
            while (data.Read())
            {
                values.Add(data.GetCurrentData(itemId));
            }
            return values;
        }

        // Without parameters only the sub-query applies: it leaves out C004 (orders 7 and 10).
        [Theory]
        [InlineData("", "1", "1 2 3 4 5 6 8 9")]
        [InlineData("P_CODES=C001,C003", "2", "4 1 6 3 8")]
        [InlineData("P_CUSTOMER=C002;P_NOT_CATEGORY=BOOK;P_MIN=400;P_MAX=1000", "1", "9")]
        [InlineData("P_NOT_CATEGORIES=FOOD,TOOL", "1", "1 5 8")]
        [InlineData("P_DATES=2024/04/03,2024/04/10", "1", "3 4 5 6")]
        [InlineData("P_NAME_FRONT=Ao;P_NAME_REAR=ing", "1", "1 3 6")]
        [InlineData("P_NAME_PART=\"Jr.\"", "1", "2 5 9")]
        public void SampleQueryReturnsTheRowsOfItsParameters(string parameters, string sortPattern, string expectedIds)
        {
            InputData input = Input(ORDER, parameters);
            // The expected order depends on the pattern: with "2", the C001 and C003 orders come
            // back as 4 1 6 3 8.
            input.SetSortPattern(ORDER, sortPattern);
            // The second argument true runs the query cached. The uncached form (false) is used in
            // the tests further down.
            DataObject data = BehindLicenceCheck.ExecuteQuery(input, true).DataObjectContainer.GetDataObject(ORDER);
            Assert.Equal(expectedIds, string.Join(" ", Column(data, "ORDER_ID")));
        }

        [Fact]
        public void UnionOfTheSubQueryIsRead()
        {
            DataObject data = BehindLicenceCheck.ExecuteQuery(Input("Q_QRY_BIG", "P_BIG=1500"), true).DataObjectContainer.GetDataObject("Q_QRY_BIG");
            // C003 appears twice, so rows repeated across the union are kept.
            Assert.Equal("C001 C002 C003 C003 C004", string.Join(" ", Column(data, "CUSTOMER_CODE")));
        }

        [Theory]
        [InlineData(ORDER, "P_CODES=C001,C003", 5L)]
        [InlineData("Q_QRY_BIG", "P_BIG=1500", 5L)]
        [InlineData("Q_QRY_GROUP", "", 4L)]
        public void CountQueryCountsTheRows(string queryId, string parameters, long expected)
        {
            InputData input = Input(queryId, parameters);
            input.SetQueryCount(queryId, true);
            // A count query returns a single value at row 0, column 0, as a long.
            Assert.Equal(expected, BehindLicenceCheck.ExecuteQuery(input, true).DataObjectContainer.GetDataObject(queryId).GetData(0, 0));
        }

        [Fact]
        public void TwoUncachedQueriesAreRefusedOnOneConnection()
        {
            InputData input = Input(ORDER);
            input.AddQueryId("Q_QRY_GROUP");
            // Uncached execution takes one query per connection, so a second query ID is refused
            // with E92024.
            Assert.Equal("E92024", Assert.Throws<ListSystemException>(() => BehindLicenceCheck.ExecuteQuery(input, false)).MessageId);
        }

        [Fact]
        public void UncachedLockedReadHoldsItsRowsUntilCommit()
        {
            InputData input = Input(ORDER, "P_CUSTOMER=C001");
            input.SetQueryLock(ORDER, QueryLockKind.SelectiveTable);
            CommonRuntimeData common = BehindLicenceCheck.ExecuteQuery(input, false);
            using (var controller = new QueryController())
            {
                // The controller must share the query's connection for Commit to end its
                // transaction. The field name has to match BaseController's: if it doesn't,
                // GetField returns null and SetValue throws.
                typeof(BaseController).GetField("common", BindingFlags.Instance | BindingFlags.NonPublic).SetValue(controller, common);
                DataObject data = common.DataObjectContainer.GetDataObject(ORDER);
                Assert.False(data.CacheFlg);
                // The IDs compare as boxed ints, so the column must come back as int rather than
                // decimal or long.
                Assert.Equal(new object[] { 1, 3, 6 }, Column(data, "ORDER_ID"));
                // Locks order 1 without waiting, in a session of its own.
                const string LOCK = "SELECT ORDER_ID FROM SAMPLE_ORDER WHERE ORDER_ID = 1 FOR UPDATE NOWAIT";
                // NOWAIT makes PostgreSQL fail at once with 55P03 (lock_not_available) while the
                // uncached read still holds order 1.
                Assert.Equal("55P03", Assert.Throws<PostgresException>(() => Db.DbTestUtil.Execute(LOCK)).SqlState);
                // Committing releases the row locks, so the same statement then succeeds.
                controller.Commit();
                Db.DbTestUtil.Execute(LOCK);
            }
        }

        /// <summary>
        /// Each dialect has its own lock phrase and its own naming for the two markers of the range
        /// parameter P_DATES: "#A/#B" or "btA/btB", after "@" or ":".
        /// </summary>
        [Theory]
        [InlineData(Database.SqlServer, "SET LOCK_TIMEOUT 10000 SELECT ", "FROM SAMPLE_ORDER O WITH(ROWLOCK, UPDLOCK) INNER JOIN SAMPLE_CUSTOMER C ON O.CUSTOMER_CODE = C.CUSTOMER_CODE",
            "O.ORDER_DATE BETWEEN @P_DATES#A AND @P_DATES#B")]
        [InlineData(Database.Oracle, " FOR UPDATE OF O.ORDER_ID WAIT 10", "FROM SAMPLE_ORDER O INNER JOIN SAMPLE_CUSTOMER C ON O.CUSTOMER_CODE = C.CUSTOMER_CODE",
            "O.ORDER_DATE BETWEEN :P_DATESbtA AND :P_DATESbtB")]
        [InlineData(Database.Symfoware, " FOR UPDATE OF O ", "FROM SAMPLE_ORDER O INNER JOIN SAMPLE_CUSTOMER C ON O.CUSTOMER_CODE = C.CUSTOMER_CODE",
            "O.ORDER_DATE BETWEEN :P_DATES#A AND :P_DATES#B")]
        [InlineData(Database.PostgreSQL, "SET LOCAL lock_timeout = 10000; SELECT ", "FROM SAMPLE_ORDER O INNER JOIN SAMPLE_CUSTOMER C ON O.CUSTOMER_CODE = C.CUSTOMER_CODE",
            "O.ORDER_DATE BETWEEN @P_DATESbtA AND @P_DATESbtB")]
        public void GeneratorsWriteTheirDialect(Database database, string lockPhrase, string join, string condition)
        {
            InputData input = Input(ORDER, "P_DATES=2024/04/03,2024/04/10");
            input.SetQueryLock(ORDER, QueryLockKind.SelectiveTable);
            string sql = Sql(database, Lang.Default, input);
            Assert.Contains(lockPhrase, sql);
            Assert.Contains(join, sql);
            Assert.Contains(condition, sql);
        }

        [Fact]
        public void PositionalLanguageWritesEveryParameterAsAMarker()
        {
            string sql = Sql(Database.PostgreSQL, Lang.JAVA, Input(ORDER, "P_CUSTOMER=C001;P_CODES=C001,C003;P_DATES=2024/04/03,2024/04/10;P_NAME_PART=a"));
            // Positional markers follow the condition order. The IN list of two values becomes two
            // markers.
            Assert.Contains("O.CUSTOMER_CODE = ? AND O.CUSTOMER_CODE IN (?, ?) AND O.ORDER_DATE BETWEEN ? AND ? AND C.CUSTOMER_NAME LIKE ", sql);
            Assert.DoesNotContain("@", sql);
        }

        [Fact]
        public void SkippedConditionClosingAGroupClosesItsParenthesis()
        {
            // P_MIN opens a group that the missing P_MAX closes.
            string sql = Sql(Database.PostgreSQL, Lang.Default, Input(ORDER, "P_MIN=400"), q => q.QueryCondition.First(c => c.ParameterId == "P_MIN").DependConditionNo = 6);
            // Even though the group-closing condition is skipped, its parenthesis still closes
            // right after P_MIN, before ORDER BY.
            Assert.EndsWith(" AND (O.AMOUNT > @P_MIN ) ORDER BY O.ORDER_ID", sql);
        }

        /// <summary>The SELECT of the sample query for the database and language, its definition changed.</summary>
        private static string Sql(Database database, Lang lang, InputData input, Action<CommonQuery> change = null)
        {
            // The definitions come from the database loader. The change is applied to this loaded
            // copy only.
            Dictionary<string, CommonQuery> queries = RepositoryLoaderFactory.GetLoader(true).Load(input.QueryIdList, RuntimeExecuteType.PrintQuery, null).QueryDic;
            change?.Invoke(queries[ORDER]);
            // The generator for SQL Server (and PostgreSQL) reads the project's database; operators read its language.
            ProjectConfig.ProjectInfoRow info = ProjectConfigManager.GetProjectInfo();
            // The project info is shared state. It is restored in finally so that a failing
            // generator cannot leave another dialect or language in place for later tests.
            Database saved = info.Database;
            Lang savedLang = info.Lang;
            info.Database = database;
            info.Lang = lang;
            try
            {
                // The argument order must match a generator constructor, since Activator picks the
                // constructor by the arguments' runtime types.
                var args = new object[] { queries, queries[ORDER], input.GetQueryInfo(ORDER, queries[ORDER]), input };
                // PostgreSQL has no generator of its own here: the SQL Server one writes it too,
                // following the project database set just above. That setting must be in place
                // before the instance is created.
                Type type = database == Database.Oracle ? typeof(OracleQueryGenerator) : database == Database.Symfoware ? typeof(SymfowareQueryGenerator) : typeof(SqlServerQueryGenerator);
                return ((BaseQueryGenerator)Activator.CreateInstance(type, args)).GenerateQuery(QueryType.Select);
            }
            finally
            {
                info.Database = saved;
                info.Lang = savedLang;
            }
        }

        [Fact]
        public void QueryControllerChecksItsQueryListBeforeTheLicence()
        {
            using (var controller = new QueryController())
            {
                // The checks run in this order: an empty query list (E92001), then more than one
                // query (E92002), and only then the licence.
                Assert.StartsWith("E92001", Assert.Throws<ArgumentException>(() => controller.ExecuteQuery(new InputData())).Message);
                InputData two = Input(ORDER);
                two.AddQueryId("Q_QRY_BIG");
                Assert.StartsWith("E92002", Assert.Throws<ArgumentException>(() => controller.ExecuteQuery(two)).Message);
                // A valid single query reaches the licence check. That is why the other tests run
                // through BehindLicenceCheck.
                Assert.Throws<LicenseException>(() => controller.ExecuteQuery(Input(ORDER)));
            }
        }
    }
}
