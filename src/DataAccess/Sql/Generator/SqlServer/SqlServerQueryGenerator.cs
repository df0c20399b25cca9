/*
 * Builds SQL text for SQL Server, and also for PostgreSQL projects, on top of BaseQueryGenerator.
 * The constructor fixes the target database once. Later methods test that choice to pick row-lock
 * hints or FOR UPDATE, and a lock-timeout prefix. GetNewInstance makes a sibling generator for
 * another query ID from the same dictionary and input data. GenerateUpdateSql wraps another
 * generator's condition query as an inline view in UPDATE … FROM and takes over its parameters.
 * GetLock and GenerateLock share the rule for which tables are locked: an empty hint means
 * unlocked.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Text;

using DradeLin.Common.Configuration;
using DradeLin.Common.DataModel;
using DradeLin.Common.Configuration.Server;
using DradeLin.Common.Consts.Enums;
using DradeLin.Common.Exceptions;
using DradeLin.Runtime.Cybelor.Model;
using DradeLin.Runtime.Cybelor.Model.Input;
using DradeLin.Runtime.Cybelor.Util;


namespace DradeLin.Runtime.Cybelor.DataAccess.Sql.Generator.SqlServer
{
	/// <summary>
	/// Microsoft SqlServer用クエリ文生成クラスです。
	/// </summary>
	public class SqlServerQueryGenerator : BaseQueryGenerator
	{
		#region コンストラクタ

		/// <summary>
		/// コンストラクタ
		/// </summary>
		/// <param name="queryDic">クエリ辞書</param>
		/// <param name="query">処理対象クエリ情報</param>
		/// <param name="queryInfo">クエリ情報</param>
		/// <param name="inputData">入力情報</param>
		public SqlServerQueryGenerator(IDictionary<string, CommonQuery> queryDic, CommonQuery query, QueryInfo queryInfo, InputData inputData)
			: base(queryDic, query, queryInfo, inputData)
		{
			// PostgreSQL projects are given this generator too; their SQL differs only where the
			// code tests the database.
			this.database = ProjectConfigManager.GetProjectInfo().Database == Database.PostgreSQL ? Database.PostgreSQL : Database.SqlServer;
			// The flag is set on every instance, including ones made by GetNewInstance.
			this.useJoinPhrase = true;
		}

		#endregion

		#region GetNewInstance

		/// <summary>
		/// 新規のSqlServerQueryGeneratorを返します。
		/// </summary>
		/// <param name="queryId">クエリID</param>
		/// <returns>新規のSqlServerQueryGeneratorオブジェクト</returns>
		protected override BaseQueryGenerator GetNewInstance(string queryId)
		{
			CommonQuery query = queryDic[queryId];
			// The new generator shares queryDic and inputData, so its QueryInfo comes from the
			// same input as this one.
			QueryInfo queryInfo = this.inputData.GetQueryInfo(queryId, query);
			return new SqlServerQueryGenerator(queryDic, query, queryInfo, inputData);
		}

		#endregion

		#region GenerateLock

		/// <summary>
		/// ロックを生成し、クエリ文に挿入します。
		/// </summary>
		/// <param name="query">クエリ文</param>
		protected override void GenerateLock(StringBuilder query)
		{
			// A timeout of zero means do not wait at all: NOWAIT and no timeout prefix. Any other
			// value is in seconds and is converted to milliseconds below.
			int lockTimeout = ServerLibConfig.Database.LockTimeout;
			if (database == Database.PostgreSQL)
			{
				// PostgreSQL has no table hints: FOR UPDATE OF the tables that GetLock would hint (it
				// takes no lock with a union), NOWAIT without a timeout, else SET LOCAL lock_timeout.
				string[] tables = this.query.QueryTable.Where(t => GetLock(t).Length != 0)
					.Select(t => string.IsNullOrEmpty(t.TableAlias) ? t.TableId : t.TableAlias).ToArray();
				if (this.query.QueryUnion.Count > 0 || tables.Length == 0)
				{
					// This return also skips the SET LOCAL prefix, so a PostgreSQL query with a
					// union or no locked table gets no lock clause at all.
					return;
				}
				// Example: locked tables T1 with alias a and T2 without an alias give " FOR UPDATE
				// OF a, T2".
				query.Append(" FOR UPDATE OF " + string.Join(", ", tables) + (lockTimeout == 0 ? " NOWAIT" : ""));
			}
			if (lockTimeout == 0)
			{
				return;
			}
			StringBuilder timeoutSql = new StringBuilder();

			timeoutSql.Append(database == Database.PostgreSQL ? "SET LOCAL lock_timeout = " : "SET LOCK_TIMEOUT ");
			// Example: a timeout of 5 gives "SET LOCK_TIMEOUT 5000 " on SQL Server, or "SET LOCAL
			// lock_timeout = 5000; " on PostgreSQL.
			timeoutSql.Append((lockTimeout * 1000).ToString());
			timeoutSql.Append(database == Database.PostgreSQL ? "; " : " ");

			// The prefix goes in front of the whole query, so it takes effect before the locking
			// statement runs.
			query.Insert(0, timeoutSql.ToString());
		}

		#endregion

		#region GenerateUpdateSql

		/// <summary>
		/// 更新SQLを生成
		/// </summary>
		/// <param name="updateConditionQueryGenerator">更新条件クエリ文を保持したQueryGeneratorオブジェクト</param>
		/// <param name="columnList">抽出条件に使用したカラムのリスト</param>
		/// <param name="aliasList">抽出条件に使用したエイリアスのリスト</param>
		/// <returns>クエリ文</returns>
		public override String GenerateUpdateSql(BaseQueryGenerator updateConditionQueryGenerator, List<string> columnList, List<string> aliasList)
		{
			StringBuilder query = new StringBuilder();

			// ************************************************************************
			// UPDATE文
			// ************************************************************************
			// UPDATE文の組み立て
			query.Append("UPDATE ");

			// 対象テーブル
			query.Append(this.query.QueryUpdateItem[0].UpdateTableId);

			// 対象カラムと値
			query.Append(" SET ");
			// Only the first QueryUpdateItem is used, for the table, the column and the default
			// value.
			query.Append(this.query.QueryUpdateItem[0].UpdateColumnId);
			query.Append(" = ");
			// A non-empty FlgUpdateValue from the input replaces the value stored in the query.
			if (!string.IsNullOrEmpty(this.inputData.FlgUpdateValue))
			{
				query.Append(this.inputData.FlgUpdateValue);
			}
			else
			{
				query.Append(this.query.QueryUpdateItem[0].UpdateValue);
			}

			// ************************************************************************
			// UPDATE文 FROM句
			// ************************************************************************
			query.Append(" FROM (");

			// 更新条件のインラインビューを結合
			query.Append(updateConditionQueryGenerator.GenerateQuery(QueryType.UpdateData));

			// The condition query becomes an inline view named CYBELOR_UPD, and the WHERE clause
			// joins against it.
			query.Append(" ) CYBELOR_UPD ");

			// ************************************************************************
			// UPDATE文 WHERE句
			// ************************************************************************
			query.Append("WHERE ");

			// aliasList is read by the same index, so it must be at least as long as columnList.
			// Example: columns ID and SEQ with aliases "" and "S" give "T.ID = CYBELOR_UPD.ID AND
			// T.SEQ = CYBELOR_UPD.S".
			for (int i = 0; i < columnList.Count; i++)
			{
				if (i != 0)
				{
					query.Append(" AND ");
				}
				query.Append(this.query.QueryUpdateItem[0].UpdateTableId +
				             "." + columnList[i] +
				             " = CYBELOR_UPD." + (String.IsNullOrEmpty(aliasList[i]) ? columnList[i] : aliasList[i]));
			}

			// ************************************************************************
			// Out:リストコールクエリプラグイン用パラメータ
			// ************************************************************************
			this.ParameterOperatorList.AddRange(updateConditionQueryGenerator.ParameterOperatorList);

			return query.ToString();
		}

		#endregion
		
		#region GetLock

		/// <summary>
		/// ロック文を返します。
		/// </summary>
		/// <param name="queryTable">対象テーブル</param>
		/// <returns>ロック文</returns>
		protected override string GetLock(CommonQuery.QueryTableRow queryTable)
		{
			StringBuilder lockStr = new StringBuilder();
			// A hint is added when LockKind is Descendant, or when it is SelectiveTable and this
			// table's LockFlg is set. Example: with a timeout of 0 the hint is " WITH(ROWLOCK,
			// UPDLOCK, NOWAIT)".
			if ((this.queryInfo.LockKind != null && this.queryInfo.LockKind == QueryLockKind.Descendant)
			    || (this.queryInfo.LockKind != null && this.queryInfo.LockKind == QueryLockKind.SelectiveTable && queryTable.LockFlg))
			{
				lockStr.Append(" WITH(ROWLOCK, UPDLOCK");
				int lockTimeout = ServerLibConfig.Database.LockTimeout;
				if (lockTimeout == 0)
				{
					lockStr.Append(", NOWAIT");
				}
				lockStr.Append(")");
			}
			// An empty string means the table is not locked; GenerateLock uses that to pick its
			// PostgreSQL FOR UPDATE tables.
			return lockStr.ToString();
		}

		#endregion
	}
}
