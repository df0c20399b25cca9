/*
 * Runs a configured read query and returns its result as a DataObject. Execute branches on
 * QueryType. A Select query is built by the query generator, bound to InputData parameters and
 * run, optionally after a count query used for the maximum-record check. A Stored query calls the
 * procedure named in the query info with its listed parameters. Any other query type, and
 * combinations the stored path cannot serve, raise ListSystemException.
 */
using DradeLin.Common;
using DradeLin.Common.Consts.Enums;
using DradeLin.Common.DataModel;
using DradeLin.Common.Exceptions;
using DradeLin.Common.Log;
using DradeLin.Common.Resources;
using DradeLin.Common.Util;
using DradeLin.Runtime.Cybelor.DataAccess.Sql.Generator;
using DradeLin.Runtime.Cybelor.Model.Output;
using System;
using System.Linq;

namespace DradeLin.Runtime.Cybelor.DataAccess.Sql
{
    /// <summary>フレームワークデフォルトのDBプラグイン（READ）。</summary>
	public class DefaultQueryPlugin : BaseQueryPlugin
	{
        /// <summary>ログ出力インターフェース ILogger</summary>
		private ILogger logger = LoggerFactory.GetLogger(typeof(DefaultQueryPlugin).FullName, false);

        /// <summary>指定したQueryIdで定義されたSQLを実行し、結果をDataObjectで返します。</summary>
        /// <param name="queryId">クエリID</param>
        /// <returns>DataObject</returns>
        /// <exception cref="ListSystemException"> SQLの実行に失敗した場合、致命的なエラーが発生した場合。</exception>
        public override DataObject Execute(string queryId)
        {
            DataObject returnValue = null;

            // カウントクエリとして実行するかどうか
            var countQuery = this.QueryInfo != null && this.QueryInfo.CountQuery == true;

            // countQuery is true only when QueryInfo exists and CountQuery is exactly true. For a
            // Select with the max-record check on, a count query runs first: the count flag is set
            // on InputData, the count runs with caching on, and the flag is reset. Cell (0,0) of
            // that result is then converted to int and passed to CheckMaxRecord before the real
            // query runs.
            if (QueryType == QueryType.Select)
            {
                // SQLの実行
                if (this.DataSource != null && this.DataSource.MaxRecordCheckFlg && !countQuery)
                {
                    // 最大件数のチェックを行う場合は、件数取得クエリを先に実行する

                    // カウントクエリに、その旨を伝える
                    this.InputData.SetQueryCount(queryId, true);

                    // 件数取得クエリの実行
                    var kensu = this.ExecuteQuery(true, true);

                    // カウントクエリの指定を戻す
                    this.InputData.SetQueryCount(queryId, false);

                    // データ最大件数の精査
                    this.CheckMaxRecord(Convert.ToInt32(kensu.GetData(0, 0)));
                }
                // The real query uses the plugin's CacheFlg. When countQuery is already true, this
                // call returns the count itself and the pre-count above is skipped.
                returnValue = this.ExecuteQuery(this.CacheFlg, countQuery);
            }
            else if (QueryType == QueryType.Stored)
            {
                if (this.DataSource != null && this.DataSource.MaxRecordCheckFlg)
                {
                    // Stored procedures cannot be counted first, so the max-record check (E92061)
                    // and count queries (E92062) are both rejected.
                    throw new ListSystemException("E92061");
                }

                if ( countQuery )
                {
                    // 件数取得クエリは指定することができないため、エラーとする。
                    throw new ListSystemException("E92062");
                }

                // ストアド実行処理
                returnValue = this.ExecuteStored(this.CacheFlg);
            }
            else
            {
                // 想定しないケースのため、エラーとする
                throw new ListSystemException("E92065");
            }

            // The row count is logged only for non-count queries run with caching on.
            if (!countQuery && CacheFlg)
            {
                logger.Info(string.Format("{0}:{1} {2}{3}", Word.GetCount, QueryId, returnValue.RowCount, Word.Count));
            }
            return returnValue;
        }

        /// <summary>指定したQueryで定義されたSQLを実行し、結果をDataObjectで返します。</summary>
        /// <param name="cache">キャッシュ利用</param>
        /// <param name="count">カウントSQL</param>
        /// <returns>DataObject</returns>
        /// <exception cref="ListSystemException"> SQLの実行に失敗した場合、致命的なエラーが発生した場合。</exception>
        private DataObject ExecuteQuery(bool cache, bool count)
        {
            // 開始ログ出力
            logger.Info(MessageManager.GetMessage("I00200", new string[]{ 
                this.QueryId, count ? Word.CountStatement : Word.SelectStatement,
                                 count ? "" : GetCacheStr() }));

            // 実行に使用する SQL を生成する   
            BaseQueryGenerator queryGenerator = GetQueryGenerator();
            // The SQL is generated and set before BindParameter, which binds InputData values
            // through the generator's ParameterOperatorList. The generator always receives
            // QueryType.Select; in this method the count argument only changes the log text.
            var query = queryGenerator.GenerateQuery(DradeLin.Common.Consts.Enums.QueryType.Select);
            this.SetParameterizedQuery(query);

            // パラメータ値の設定を行う。
            BindParameter(InputData, queryGenerator.ParameterOperatorList);

            // Execute
            return ExecuteQuery(cache);
        }

        /// <summary>指定したQueryで定義されたストアドプロシージャを実行し、結果をDataObjectで返します。</summary>
        /// <param name="cache">キャッシュ利用</param>
        /// <returns>DataObject</returns>
        /// <exception cref="ListSystemException"> SQLの実行に失敗した場合、致命的なエラーが発生した場合。</exception>
        private DataObject ExecuteStored(bool cache)
        {
            // 開始ログ出力
            logger.Info(MessageManager.GetMessage("I00200", new string[]{ 
                this.QueryId, Word.StoredQuery, ""}));

            // ストアドのパラメータ値の設定を行う。
            var queryInfo = this.InputData.GetQueryInfo(this.QueryId, true);

            // ストアドプロシージャ名の設定
            this.SetStoredQuery(!string.IsNullOrEmpty(queryInfo.StoredName) ? queryInfo.StoredName : this.CommonQuery.Query[0].StoredName);

            // Parameters are set in StoredParameterIdList order, with each value read from
            // InputData.
            foreach (var parameterId in queryInfo.StoredParameterIdList)
            {
                SetParameter(parameterId, InputData.GetParameter(parameterId));
            }

            // Only PostgreSQL and Oracle get a ref cursor name. Like the procedure name, it falls
            // back to the first Query entry of CommonQuery when the query info leaves it empty.
            if (this.GetDatabaseKind() == Database.PostgreSQL ||
                this.GetDatabaseKind() == Database.Oracle)
            {
                // リターン用のカーソル 文字列設定
                this.SetStoredRefCursorName(!string.IsNullOrEmpty(queryInfo.StoredRefCursorName) ? queryInfo.StoredRefCursorName : this.CommonQuery.Query[0].StoredRefCursorName);
            }

            // execute    
            return ExecuteQuery(cache);
        }

	}
    
}
