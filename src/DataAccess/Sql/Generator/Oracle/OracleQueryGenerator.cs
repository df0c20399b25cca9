/*
 * Builds Oracle SQL text on top of BaseQueryGenerator, taking the query definition, the per-query
 * input info and the input data from its constructor. Nested queries get their own
 * OracleQueryGenerator, which is built from the same query dictionary and input data. GenerateLock
 * appends a FOR UPDATE clause whose OF list and WAIT/NOWAIT part come from the query table rows
 * and server configuration. GenerateUpdateSql wraps another generator's query as an IN subquery of
 * an UPDATE statement and takes over that generator's bind parameters.
 */
using System;
using System.Collections.Generic;
using System.Text;
using DradeLin.Common.Consts;
using DradeLin.Common.Consts.Enums;
using DradeLin.Common.DataModel;
using DradeLin.Common.Configuration.Server;
using DradeLin.Runtime.Cybelor.Model.Input;
using DradeLin.Runtime.Cybelor.Model;
using DradeLin.Common.Resources;

namespace DradeLin.Runtime.Cybelor.DataAccess.Sql.Generator.Oracle
{
    /// <summary>
    /// Oracle用クエリGenerator
    /// </summary>
    public class OracleQueryGenerator : BaseQueryGenerator
    {
        /// <summary>
        /// コンストラクタ
        /// </summary>
        /// <param name="queryDic">クエリID別の共通クエリ</param>
        /// <param name="query">クエリIDから作成した共通クエリ</param>
        /// <param name="queryInfo">入力情報</param>
        /// <param name="inputData">入力データ</param>
        public OracleQueryGenerator(IDictionary<string, CommonQuery> queryDic, CommonQuery query, QueryInfo queryInfo, InputData inputData)
            : base(queryDic, query, queryInfo, inputData)
        {
            // Both values are set per instance, so every child generator made by GetNewInstance
            // reads the Oracle kind and the join-clause setting again in its own constructor.
            this.database = Database.Oracle;
            useJoinPhrase = ServerLibConfig.Database.UseJoinClause;
        }

        /// <summary>
        /// 子クエリのGenerator生成
        /// </summary>
        /// <param name="queryId">子クエリの生成に必要なクエリID</param>
        /// <returns>Generator</returns>
        protected override BaseQueryGenerator GetNewInstance(string queryId)
        {
            // The queryId must be a key in queryDic, or the dictionary indexer throws; the child
            // shares queryDic and inputData, so deeper nesting resolves against the same set.
            CommonQuery childQuery = queryDic[queryId];
            QueryInfo info = inputData.GetQueryInfo(queryId, childQuery);
            return new OracleQueryGenerator(queryDic, childQuery, info, inputData);
        }

        /// <summary>
        /// ロック文の生成
        /// </summary>
        /// <param name="queryStr">生成後の文字列をAppendするStringBuilder</param>
        protected override void GenerateLock(StringBuilder queryStr)
        {
            // 複合クエリの場合はロックしない
            if (this.query.QueryUnion.Count > 0)
            {
                // A query with any QueryUnion rows gets no lock text at all, not even FOR UPDATE.
                return;
            }

            StringBuilder lockStr = new StringBuilder();
            lockStr.Append(" FOR UPDATE ");

            // 指定したテーブルをロック対象にする場合
            // クエリ定義ファイルで指定したものをしようする
            if (queryInfo.LockKind == QueryLockKind.SelectiveTable)
            {
                // Example: locked rows with alias A and column ID, and with no alias, table T2 and
                // column ID2, give " FOR UPDATE OF A.ID ,T2.ID2 NOWAIT" when the timeout is 0.
                lockStr.Append("OF ");
                // The flag puts a comma only between entries, never before the first locked table.
                bool isAppendCamma = false;
                foreach (CommonQuery.QueryTableRow qTable in query.QueryTable)
                {
                    if (qTable.LockFlg)
                    {
                        if (isAppendCamma)
                        {
                            lockStr.Append(",");
                        }
                        isAppendCamma = true;
                        String tableEx = qTable.TableAlias;
                        // The alias is preferred; the table ID is used when the alias is null or
                        // empty.
                        if (string.IsNullOrEmpty(tableEx))
                        {
                            tableEx = qTable.TableId;
                        }
                        lockStr.Append(tableEx).Append(".").Append(qTable.LockColumnId).Append(" ");
                    }
                }
            }

            // システム定数でタイムアウトが定義されている場合は待機を設定する
            int lockTimeout = ServerLibConfig.Database.LockTimeout;
            // A timeout of 0 means do not wait (NOWAIT); any other value, such as 5, is written as
            // "WAIT 5".
            if (lockTimeout == 0)
            {
                lockStr.Append("NOWAIT");
            }
            else
            {
                lockStr.Append("WAIT ");
                lockStr.Append(lockTimeout);
            }

            queryStr.Append(lockStr.ToString());
        }

        /// <summary>
        /// 列値更新用のSQL文章を生成する
        /// </summary>
        /// <param name="updateConditionQueryGenerator">列値更新処理の条件を生成するSQL用クエリGenerator</param>
        /// <param name="columnList">取得条件の結合キー列のカラムリスト</param>
        /// <param name="aliasList">取得条件の結合キー列のエイリアスリスト</param>
        /// <returns>生成したSQL文章</returns>
        public override string GenerateUpdateSql(BaseQueryGenerator updateConditionQueryGenerator, List<string> columnList, List<string> aliasList)
        {
            // Only the first QueryUpdateItem entry supplies the table, column and default value.
            StringBuilder sb = new StringBuilder();

            // UPDATE句の付加
            sb.Append("UPDATE ");

            // 付加対象テーブルIDの付加
            sb.Append(query.QueryUpdateItem[0].UpdateTableId);

            // 更新値の付加
            sb.Append(" SET ");
            sb.Append(query.QueryUpdateItem[0].UpdateColumnId);
            sb.Append(" = ");

            // 入力インスタンスで指定された更新値がある場合はこちらを優先
            if (!string.IsNullOrEmpty(inputData.FlgUpdateValue))
            {
                // A non-empty FlgUpdateValue from the input overrides the defined UpdateValue;
                // either is inserted as literal SQL text, not as a bind parameter.
                sb.Append(inputData.FlgUpdateValue);
            }
            else
            {
                sb.Append(query.QueryUpdateItem[0].UpdateValue);
            }

            // 取得条件クエリと紐付ける為の結合条件列をここで生成
            sb.Append(" WHERE");
            sb.Append(" (");
            // Example: columns K1 and K2 on update table T give "WHERE (T.K1, T.K2) IN (…subquery…
            // )"; columns are qualified with the update table ID rather than an alias.
            for (int i = 0; i < columnList.Count; i++)
            {
                if (i != 0)
                {
                    sb.Append(", ");
                }
                // 更新対象テーブルと取得条件テーブルが別IDの場合、取得条件テーブルのエイリアスを用いたSQLをするとOracle・Symfowareでエラーになるので
                sb.Append(query.QueryUpdateItem[0].UpdateTableId + "." + columnList[i]);
            }
            // 取得条件
            sb.Append(") IN (");
            // The subquery is generated as QueryType.UpdateData and must return its key columns in
            // the same order as columnList for the IN comparison to match.
            sb.Append(updateConditionQueryGenerator.GenerateQuery(QueryType.UpdateData));
            sb.Append(" )");

            // 取得条件で使用したクエリパラメータをバインド用に格納
            ParameterOperatorList.AddRange(updateConditionQueryGenerator.ParameterOperatorList);
            return sb.ToString();
        }


        /// <summary>
        /// ロック文の生成
        /// </summary>
        /// <param name="queryTable">テーブル情報</param>
        /// <returns>生成後の文字列</returns>
        protected override string GetLock(CommonQuery.QueryTableRow queryTable)
        {
            // Returns null for every table; Oracle row locking is written only by the FOR UPDATE
            // clause from GenerateLock.
            return null;
        }
    }
}
