/*
 * Builds Symfoware SQL on top of BaseQueryGenerator. The constructor fixes the database kind and
 * turns on join phrases. GetNewInstance makes sibling generators for other queries, and they share
 * the same query dictionary and input data. GenerateLock appends a FOR UPDATE clause, with NOWAIT
 * when the configured lock timeout is zero. GenerateUpdateSql nests a separate condition query as
 * a subquery aliased CYBELOR_UPD, joins on key columns, and takes over that query's parameter
 * list. GetLock returns null, so this generator produces no per-table lock text.
 */
using System.Collections.Generic;
using System.Text;
using DradeLin.Common.Configuration.Server;
using DradeLin.Common.Consts.Enums;
using DradeLin.Common.DataModel;
using DradeLin.Common.Resources;
using DradeLin.Common.Exceptions;
using DradeLin.Runtime.Cybelor.Model.Input;
using DradeLin.Runtime.Cybelor.Model;

namespace DradeLin.Runtime.Cybelor.DataAccess.Sql.Generator.Symfoware
{
    /// <summary>
    /// Symfoware用のSQL生成を行うクラスを表します。
    /// </summary>
    public class SymfowareQueryGenerator : BaseQueryGenerator
    {
        /// <summary>
        /// クエリ識別子、クエリ定義、クエリ情報、入力情報を指定して、SQL生成に必要な情報を初期化します。
        /// </summary>
        /// <param name="queryDic">クエリIDをキーとするクエリ情報</param>
        /// <param name="query">クエリ</param>
        /// <param name="queryInfo">クエリ情報</param>
        /// <param name="inputData">入力情報</param>
        public SymfowareQueryGenerator(IDictionary<string, CommonQuery> queryDic, CommonQuery query, QueryInfo queryInfo, InputData inputData)
            : base(queryDic, query, queryInfo, inputData)
        {
            // Fixed here, so every generator made through GetNewInstance also targets Symfoware.
            this.database = Database.Symfoware;
            this.useJoinPhrase = true;
        }

        /// <summary>
        /// SQL生成を行うクエリの識別子を指定して、新しいクエリ生成を行うインスタンスを返します。
        /// </summary>
        /// <param name="queryId">クエリの識別子</param>
        /// <returns>指定したクエリを元にしたクエリ生成を行うインスタンス</returns>
        protected override BaseQueryGenerator GetNewInstance(string queryId)
        {
            // The query ID must be in queryDic; the dictionary indexer throws KeyNotFoundException
            // for an unknown ID.
            CommonQuery newQuery = this.queryDic[queryId];
            QueryInfo newQueryInfo = this.inputData.GetQueryInfo(queryId, newQuery);
            // Sharing queryDic and inputData lets nested or sub queries resolve further IDs
            // against the same definitions.
            return new SymfowareQueryGenerator(this.queryDic, newQuery, newQueryInfo, this.inputData);
        }

        /// <summary>
        /// FOR UPDATE指定を行う。
        /// </summary>
        /// <param name="queryStr">FOR UPDATE指定を反映するSQL文字列を保持するバッファ</param>
        protected override void GenerateLock(StringBuilder queryStr)
        {
            // A query with any UNION part gets no lock clause at all.
            if (this.query.QueryUnion.Count > 0)
            {
                // UNIONの場合は使用しない
                return;
            }
            StringBuilder lockStr = new StringBuilder();
            // FOR UPDATEを使用する。
            lockStr.Append(" FOR UPDATE ");
            // Only the selective-table lock kind adds an OF list; other kinds lock without naming
            // tables.
            if (this.queryInfo.LockKind == QueryLockKind.SelectiveTable)
            {
                lockStr.Append("OF ");
                bool isExist = false;
                // Example: locked tables with alias "a" and with no alias but TableId "B" give "
                // FOR UPDATE OF a ,B ". If the timeout is 0, that becomes " FOR UPDATE OF a ,B
                // NOWAIT".
                foreach (CommonQuery.QueryTableRow row in this.query.QueryTable)
                {
                    if (row.LockFlg)
                    {
                        // Puts a comma before every locked table after the first one.
                        if (isExist)
                        {
                            lockStr.Append(",");
                        }
                        isExist = true;
                        string alias = row.TableAlias;
                        // Uses the table ID when no alias is defined, so the name matches how the
                        // table appears in FROM.
                        if (string.IsNullOrEmpty(alias))
                        {
                            alias = row.TableId;
                        }
                        lockStr.Append(alias).Append(" ");
                    }
                }
            }
            // 占有タイムアウトはコンフィグファイルから取得し、指定する。
            int lockTimeout = ServerLibConfig.Database.LockTimeout;
            // Only a zero timeout adds NOWAIT; any other value adds nothing about waiting.
            if (lockTimeout == 0)
            {
                // NOWAITを指定する
                lockStr.Append("NOWAIT");
            }
            queryStr.Append(lockStr.ToString());

        }

        /// <summary>
        /// アップデート文を生成する
        /// </summary>
        /// <param name="updateConditionQueryGenerator">更新条件のクエリ生成クラス</param>
        /// <param name="columnList">更新条件クエリの項目数</param>
        /// <param name="aliasList">更新条件クエリの項目のエイリアス</param>
        /// <returns>更新クエリ</returns>
        public override string GenerateUpdateSql(BaseQueryGenerator updateConditionQueryGenerator, List<string> columnList, List<string> aliasList)
        {
            //UPDATE
            StringBuilder buff = new StringBuilder();
            // Only the first QueryUpdateItem is used for the target table, column and value; the
            // list must have at least one entry.
            buff.Append("UPDATE ");
            //テーブル
            buff.Append(this.query.QueryUpdateItem[0].UpdateTableId);
            //SET
            buff.Append(" SET ");
            //カラム名 = 更新値
            buff.Append(this.query.QueryUpdateItem[0].UpdateColumnId);
            buff.Append(" = ");
            // A non-empty FlgUpdateValue in the input takes priority over the value stored in the
            // query definition.
            if (!string.IsNullOrEmpty(this.inputData.FlgUpdateValue))
            {
                buff.Append(this.inputData.FlgUpdateValue);
            }
            else
            {
                buff.Append(this.query.QueryUpdateItem[0].UpdateValue);
            }

            //FROM(
            buff.Append(" FROM (");
            // 更新条件のクエリをネストさせる
            buff.Append(updateConditionQueryGenerator.GenerateQuery(QueryType.UpdateData));
            //) CYBELOR_UPD
            buff.Append(" ) CYBELOR_UPD ");
            //WHERE
            buff.Append("WHERE ");
            //更新条件クエリの主キーをＷＨＥＲＥにセットする。
            for (int i = 0; i < columnList.Count; i++)
            {
                // Joins the key conditions with AND. Example: UPDATE table T, columns [ID, SEQ],
                // aliases ["", "S"] give "T.ID = CYBELOR_UPD.ID AND T.SEQ = CYBELOR_UPD.S".
                if (i != 0)
                {
                    buff.Append(" AND ");
                }
                // aliasList must be at least as long as columnList; an empty alias falls back to
                // the column name.
                buff.Append(this.query.QueryUpdateItem[0].UpdateTableId + "." + columnList[i] + " = CYBELOR_UPD." +
                    (string.IsNullOrEmpty(aliasList[i]) ? columnList[i] : aliasList[i]));

            }
            // The nested query's parameters are appended after this generator's own, so the
            // returned SQL can be bound through this generator's list.
            this.ParameterOperatorList.AddRange(updateConditionQueryGenerator.ParameterOperatorList);
            return buff.ToString();
        }

        /// <summary>
        /// テーブル情報からロック情報文字列を作成して返します
        /// </summary>
        /// <param name="queryTable">テーブル情報</param>
        /// <returns>ロック文字列</returns>
        protected override string GetLock(CommonQuery.QueryTableRow queryTable)
        {
            // Returning null for every table means no lock text comes from table rows; locking
            // goes through GenerateLock instead.
            return null;
        }
    }
}
