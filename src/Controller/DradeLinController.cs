/*
 * Checks runtime input and runs report generation. BaseController.Validate rejects missing or
 * inconsistent input for the requested execution type, then loads the project configuration.
 * DradeLinController.Generate calls it, builds the shared runtime data, hands that data to the
 * facade and returns the result collected in it.
 */
using DradeLin.Common.Consts;
using DradeLin.Common.Consts.Enums;
using DradeLin.Common.Exceptions;
using DradeLin.Common.Log;
using DradeLin.Common.Resources;
using DradeLin.Common.Util;
using DradeLin.Runtime.Cybelor.Common;
using DradeLin.Runtime.Cybelor.Controller.Facade;
using DradeLin.Runtime.Cybelor.Model;
using DradeLin.Runtime.Cybelor.Model.Output;
using DradeLin.Runtime.Cybelor.Util;
using System;
using System.ComponentModel;


namespace DradeLin.Runtime.Cybelor.Controller
{
    public abstract class BaseController
    {
        /// <summary>
        /// ロガー
        /// </summary>
        protected DradeLin.Common.Log.ILogger logger = DradeLin.Common.Log.LoggerFactory.GetLogger(typeof(BaseController).FullName,false);

        /// <summary>
        /// 共通データ
        /// </summary>
        protected CommonRuntimeData common;

        #region 入力チェック
        /// <summary>
        /// Throws ArgumentException with a message code for each failed rule. For PrintQuery, the
        /// query list must not be empty, and when single is true it may hold at most one query. For
        /// PrintReport, a report ID and a non-empty print list are required. Other types only get
        /// the configuration load.
        /// </summary>
        protected void Validate(InputData inputData, RuntimeExecuteType type,bool? single = null)
        {
            if (inputData == null)
            {
                throw new ArgumentException(MessageManager.GetMessage("E92000"));
            }

            if (type == RuntimeExecuteType.PrintQuery)
            {
                // クエリ一覧の対象データが設定されていない場合は
                // エラーとする
                if(inputData.QueryIdList.Count == 0)
                {
                    throw new ArgumentException(MessageManager.GetMessage("E92001"));
                }
                // シングルプリントの場合で、２件以上指定がある場合は
                // エラーとする
                if (single == true && inputData.QueryIdList.Count > 1)
                {
                    throw new ArgumentException(MessageManager.GetMessage("E92002"));
                }
            }

            if (type == RuntimeExecuteType.PrintReport)
            {

                if (string.IsNullOrEmpty(inputData.ReportId))
                {
                    throw new ArgumentException(MessageManager.GetMessage("E92003"));
                }
                if (inputData.PrintInfoList.Count == 0)
                {
                    throw new ArgumentException(MessageManager.GetMessage("E92004"));
                }
            }
            
            //プロジェクト情報の読み込み
            try
            {
                // The return value is discarded; the call only ensures the project configuration
                // can be read, and a read failure becomes a system error.
                DradeLin.Common.Configuration.ProjectConfigManager.GetProjectConfig();
            }
            catch (ListApplicationException ex)
            {
                throw new ListSystemException(ex, "E30011", Word.ProjectConfig, Word.Read);
            }

            // The input is logged only after every check has passed.
            logger.Info(inputData.ToString());
        }
        #endregion
    }

    public class DradeLinController : BaseController
    {
        public ResultData Generate(InputData inputData)
        {
            #region ログ開始
            logger.Info("DradeLinController#Generate start");
            #endregion

            #region 入力チェック

            Validate(inputData, RuntimeExecuteType.PrintReport);

            #endregion

            // The common data is kept in the field so the result can be read from it after the
            // facade finishes.
            this.common = new CommonRuntimeData(inputData);
            try
            {
                DradeLinFacade facade = new DradeLinFacade(common);
                facade.Generate();
            }
            catch (Exception ex)
            {
                logger.Info("DradeLinController#Generate abort");
                logger.Log(ex);
                // Exceptions that are already BaseListException or LicenseException are rethrown
                // as they are; any other is wrapped with code E99006. Both paths log the exception
                // first.
                if (!(ex is BaseListException) && !(ex is LicenseException))
                {
                    throw new ListSystemException(ex, "E99006");
                }
                throw;
            }

            #region ログ終了
            logger.Info("DradeLinController#Generate end");
            #endregion

            return this.common.ResultData;

        }
    }
}
