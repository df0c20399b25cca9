/*
 * Runs list generation on a worker thread and records how it ended. Run unpacks an optional
 * parameter dictionary into the shared CommonRuntimeData, and can apply a culture to the thread.
 * It then calls GenerateAsync, which opens its own transaction and hands it to
 * DradeLinFacade.GenerateSync. On failure, DoErrorProcess rolls back, runs the post-processing
 * plugins and registers the result, then rethrows to Run, which logs the exception instead of
 * letting it end the thread.
 */
using System;
using System.Collections.Generic;
using DradeLin.Common.Consts.Enums;
using DradeLin.Common.Log;
using DradeLin.Common.Resources;
using DradeLin.Common.Culture;
using DradeLin.Runtime.Cybelor.Common.Db;
using DradeLin.Runtime.Cybelor.Model;
using DradeLin.Runtime.Cybelor.Plugin;
using DradeLin.Runtime.Cybelor.Util;
using System.Data.Common;

namespace DradeLin.Runtime.Cybelor.Controller.Facade
{
    /// <summary>
    /// ジェネリックリストの処理を表します。
    /// 非同期実行する場合は本クラスを使用してください
    /// </summary>
    internal class DradeLinAsync
    {
        /// <summary>
        /// Shared with DradeLinFacade, which reads and fills the same InputData and ResultData.
        /// </summary>
        CommonRuntimeData common;
        private ILogger logger = LoggerFactory.GetLogger(typeof(DradeLinAsync).FullName, false);

        public DradeLinAsync(CommonRuntimeData common)
        {
            this.common = common;
        }

        public void Run(Object o)
        {
            if (o != null)
            {
                // A wrong object type or a missing key throws here, before the try block, so the
                // exception leaves Run unlogged; when o is null, ProjectId keeps its earlier
                // value.
                Dictionary<string, object> param = (Dictionary<string, object>)o;
                this.common.InputData.ProjectId = (string)param["ProjectId"];

                //AzureのWebApplicationの場合 CurrentCultureの引き継ぎ対応
                bool? isThreadCulture = (bool?)param["IsThreadCulture"];
                // Only an explicit true applies a culture; null or false leaves the thread's
                // culture as it is.
                if (isThreadCulture != null && isThreadCulture == true)
                {
                    // A null RuntimeCulture entry is passed on as a null culture name.
                    string cultureName = param["RuntimeCulture"] != null ? Convert.ToString(param["RuntimeCulture"]) : null;
                    LbCultureInfo.SetThreadCulture(cultureName);
                }
            }


            this.logger.Info(MessageManager.GetMessage("I00113", Word.Start));

            // バッチ処理の場合はここからスタート
            // メインスレッドからコールされた場合はすでにトランザクションが開始されている
            try
            {
                GenerateAsync();
            }
            catch (Exception ex)
            {
                this.logger.Log(ex);
            }

            this.logger.Info(MessageManager.GetMessage("I00113", Word.End));
        }

        /// <summary>
        /// 非同期起動後の処理
        /// </summary>
        private void GenerateAsync()
        {
            this.logger.Info("DradeLinAsync#GenerateAsync start");
            DradeLinFacade facade = new DradeLinFacade(this.common);
            // Stays null if the failure happens before GetInstance returns, and DoErrorProcess
            // then skips the post-processing plugins.
            ListPluginFactoryContainer pluginContainer = null;

            using (RuntimeTransactionManager manager = new RuntimeTransactionManager(this.common, false))
            {
                try
                {
                    //非同期実行時のみトランザクション開始
                    manager.Begin(DbConnectKind.Data);

                    //InputDataとpluginContainerに処理結果を格納する
                    pluginContainer = ListPluginFactoryContainer.GetInstance(this.common);
                    //同期処理を呼び出します
                    facade.GenerateSync(manager, pluginContainer, false);

                    // The commit covers all connection kinds, although only the Data connection
                    // was begun here.
                    manager.Commit(DbConnectKind.All);
                }
                catch (Exception ex)
                {
                    // Database errors are matched directly or one level deep; the flag decides
                    // whether the rollback comes before or after the result is registered.
                    if (ex is DbException || ex.InnerException is DbException)
                    {
                        DoErrorProcess(manager, pluginContainer, facade, ex, true);
                    }
                    else
                    {
                        DoErrorProcess(manager, pluginContainer, facade, ex, false);
                    }
                }
            }
            this.logger.Info("DradeLinAsync#GenerateAsync end");
        }

        /// <summary>
        /// 処理結果エラーの場合の処理
        /// </summary>
        /// <param name="manager"></param>
        /// <param name="pluginContainer"></param>
        /// <param name="facade"></param>
        /// <param name="e"></param>
        private void DoErrorProcess(RuntimeTransactionManager manager, ListPluginFactoryContainer pluginContainer, DradeLinFacade facade, Exception e, bool isDbException)
        {
            // On a database error, the rollback comes first, before the plugins and the
            // registration use the manager.
            if (isDbException)
            {
                manager.Rollback(DbConnectKind.All);
            }
            //ロールバックを実行した場合は、もともとのExceptionメッセージを登録しなおす
            common.ResultData.Exception = e;

            if (pluginContainer != null)
            {
                pluginContainer.ExecutePostProcPlugin(manager, true);
            }

            //別トランザクションにてListOutputDataに登録する
            facade.RegistListOutputData(null, common.ResultData, true, false);

            // On other errors, the rollback comes only after the post-processing plugins and the
            // registration.
            if (!isDbException)
            {
                manager.Rollback(DbConnectKind.All);
            }
            // Every path through this method rethrows, so control goes back to Run's catch.
            throw e;
        }
    }
}
