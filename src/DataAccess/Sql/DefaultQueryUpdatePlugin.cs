/*
 * Runs a configured UPDATE only when a condition query's result has rows. It then generates the
 * UPDATE SQL, binds InputData parameters and executes through the base class, which applies the
 * zero-row check.
 */
using DradeLin.Common.Util;
using DradeLin.Common.Exceptions;
using DradeLin.Runtime.Cybelor.Model.Output;
using DradeLin.Runtime.Cybelor.DataAccess.Sql.Generator;
using DradeLin.Common.Resources;
using DradeLin.Common.Log;

namespace DradeLin.Runtime.Cybelor.DataAccess.Sql
{
    /// <summary>フレームワークデフォルトのDBプラグイン（UPDATE）。</summary>
    public class DefaultQueryUpdatePlugin : BaseQueryUpdatePlugin
    {
        /// <summary>ログ出力インターフェース ILogger</summary>
        private ILogger logger = LoggerFactory.GetLogger(typeof(DefaultQueryUpdatePlugin).FullName, false);

        /// <summary>指定したQueryIdで定義されたSQLを実行し、更新件数を返します。</summary>
        /// <param name="queryId">クエリID</param>
        /// <returns>更新件数</returns>
        /// <exception cref="ListSystemException"> SQLの実行に失敗した場合、致命的なエラーが発生した場合。</exception>
        public override int ExecuteUpdate(string queryId)
        {
            // クエリの実行条件を満たすかどうかをチェックする
            var conditionData = this.CommonData.DataObjectContainer.GetDataObject(this.CommonQuery.QueryUpdateConditionItem[0].UpdateConditionQueryId);
            // The condition is the data object of the first QueryUpdateConditionItem's query ID.
            // When it has no rows, the update is skipped and 0 is returned directly, so
            // ZeroUpdateErrorFlg is not applied in this case.
            if (conditionData.HasRows == false)
            {
                logger.Info(MessageManager.GetMessage("I00201"));
                return 0;
            }

            // 開始ログ出力
            logger.Info(MessageManager.GetMessage("I00200", new string[] { 
                this.QueryId, Word.UpdateStatement, "" }));

            // 実行に使用する SQL を生成する   
            BaseQueryGenerator queryGenerator = GetQueryGenerator();
            // The SQL is set before binding because BindParameter uses the operator list from the
            // same generator.
            var query = queryGenerator.GenerateUpdate();
            this.SetParameterizedQuery(query);

            // パラメータ値の設定を行う。
            BindParameter(InputData, queryGenerator.ParameterOperatorList);

            // Calls the protected parameterless overload, which throws E92086 on 0 rows while
            // ZeroUpdateErrorFlg is set.
            return ExecuteUpdate();
        }
    }
}
