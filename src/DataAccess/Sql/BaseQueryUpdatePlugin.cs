/*
 * Abstract base for UPDATE plugins that wraps the inherited update execution with a zero-row
 * check. Subclasses implement ExecuteUpdate(queryId) and prepare their SQL and parameters. They
 * then call the protected parameterless ExecuteUpdate, which runs the base provider and, while
 * ZeroUpdateErrorFlg is set, turns a result of 0 into E92086.
 */
using DradeLin.Common.Exceptions;
using DradeLin.Common.Log;
using DradeLin.Common.Util;
using DradeLin.Common.Resources;

namespace DradeLin.Runtime.Cybelor.DataAccess.Sql
{
    /// <summary>DBプラグイン UPDATE クラスのテンプレートメソッドのみ実装する抽象クラス</summary>
    public abstract class BaseQueryUpdatePlugin : BaseQueryAccessPlugin
    {
        /// <summary>ログ出力インターフェース ILogger</summary>
        private ILogger logger = LoggerFactory.GetLogger(typeof(BaseQueryUpdatePlugin).FullName, false);

        /// <summary>
        /// 更新件数0件時の処理フラグ。
        /// trueの場合、フレームワークは更新件数が0件の場合 エラーログを出力し、Exceptionをスローします。
        /// falseの場合、フレームワークは更新件数が0件の場合もそのまま処理を続行します。
        /// </summary>
        public bool ZeroUpdateErrorFlg { get; set; }


        /// <summary>デフォルトコンストラクタ。</summary>
        public BaseQueryUpdatePlugin()
            : base()
        {
            // Zero updates count as an error unless the flag is cleared after construction.
            ZeroUpdateErrorFlg = true;
        }

        /// <summary>指定したQueryIdで定義されたSQLのUPDATE文を実行します。</summary>
        /// <param name="queryId">クエリID</param>
        /// <returns>更新件数</returns>
        public abstract int ExecuteUpdate(string queryId);

        /// <summary>指定したQueryで定義されたSQLのUPDATE文を実行します。</summary>
        /// <returns>更新件数</returns>
        /// <exception cref="ListSystemException">UPDATEに失敗した場合。</exception>
        protected new int ExecuteUpdate()
        {
            // ベースプロバイダを使用し、UPDATEを実行
            var ret = base.ExecuteUpdate();

            // ０件の場合、エラー
            if (ZeroUpdateErrorFlg && ret == 0)
            {
                // The message is logged at Fatal before the throw, so the failure is recorded even
                // if a caller catches the exception.
                logger.Fatal(MessageManager.GetMessage("E92086"));
                throw new ListSystemException("E92086");
            }
            return ret;
        }
    }
}
