using DradeLin.Common.Configuration;
using DradeLin.Common.Consts.Enums;
using DradeLin.Common.Data;
using DradeLin.Common.DataModel;
using DradeLin.Runtime.Cybelor.Model;
using DradeLin.Runtime.Cybelor.Model.Output;

namespace DradeLin.Runtime.Cybelor.Plugin
{
    /// <summary>
    /// プラグインのベースとなる抽象クラスです。
    /// </summary>
	public abstract class BasePlugin
	{
        /// <summary>
        /// 共通データ
        /// </summary>
        public CommonRuntimeData CommonData { get; set; }

        /// <summary>
        /// CommonDataからクエリを取得します。
        /// </summary>
        /// <param name="queryId"></param>
        /// <returns></returns>
        protected CommonQuery GetQuery(string queryId)
        {
            // CommonData must be assigned before any helper in this class is used, or these
            // members throw NullReferenceException.
            return CommonData.GetQuery(queryId);
        }

        /// <summary>
        /// プロジェクト情報からDataBaseに指定したデータベース名を返します。
        /// </summary>
        /// <returns></returns>
        protected Database GetDatabaseKind()
        {
            // Always reads the first ProjectInfo entry, so the project config must contain at
            // least one.
            return ProjectConfigManager.GetProjectConfig().ProjectInfo[0].Database;
        }

        /// <summary>
        /// 入力データ
        /// </summary>
        protected InputData InputData
        {
            get
            {
                return CommonData.InputData;
            }
        }

        /// <summary>
        /// 出力データ
        /// </summary>
        protected ResultData ResultData
        {
            get
            {
                return CommonData.ResultData;
            }
        }

        /// <summary>
        /// 帳票リポジトリデータ
        /// </summary>
        protected RepositoryData RepositoryData
        {
            get
            {
                return CommonData.RepositoryData;
            }
        }

        /// <summary>
        /// 引数をキー値なしで、帳票処理プラグインクラスインスタンスの共有領域に設定します。
        /// </summary>
        /// <param name="data"></param>
        protected void SetUserObject(object data)
        {
            // Stores the data under a null key, which is the same slot GetUserObject() reads when
            // called without a key.
            InputData.SetUserObject(null, data);
        }

        /// <summary>
        /// 帳票処理プラグインクラスインスタンスの共有領域に、引数に指定したユーザーデータを設定します。
        /// </summary>
        /// <param name="key">ユーザーデータキー値</param>
        /// <param name="data">ユーザーデータ</param>
        protected void SetUserObject(string key, object data)
        {
            InputData.SetUserObject(key, data);
        }
        
        /// <summary>
        /// 帳票処理プラグインクラスインスタンスの共有領域から、引数に指定したキー値でユーザーデータを取得します。
        /// </summary>
        /// <param name="key">ユーザーデータキー値</param>
        /// <returns></returns>
        protected object GetUserObject(string key=null)
        {
            return InputData.GetUserObject(key);
        }

        /// <summary>
        /// 帳票の生成処理を行うかどうかを返します。
        /// 生成を行わない場合はFalseを返します。
        /// </summary>
        public bool IsGenerateReport
        {
            get
            {
                return CommonData.IsGenerateReport;
            }
        }

	}
}
