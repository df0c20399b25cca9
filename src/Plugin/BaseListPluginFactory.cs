/*
 * Base factory for list plugins: every Create method returns null, which means no custom plugin of
 * that kind. ListPluginFactoryContainer sets Common and then calls these methods only for kinds
 * that a report or query definition marks as plugin-driven, turning a null result into error
 * E70002. Kinds that are not flagged use the built-in default plugin classes instead, so a
 * subclass loaded by assembly name only needs to override the kinds it supplies.
 */
using DradeLin.Runtime.Cybelor.Edit.Csv;
using DradeLin.Runtime.Cybelor.Edit.Ex;
using DradeLin.Runtime.Cybelor.DataAccess;
using DradeLin.Runtime.Cybelor.Model;
using DradeLin.Runtime.Cybelor.DataAccess.Sql;
using DradeLin.Common.Util;
using DradeLin.Common.Consts;
using DradeLin.Common.Exceptions;
using DradeLin.Common.Resources;
using DradeLin.Common.Log;
using DradeLin.Common.DataModel;

namespace DradeLin.Runtime.Cybelor.Plugin
{
    /// <summary>
    /// 共通プラグインファクトリーの基底クラス
    ///
    /// プラグインを新規作成する際は、このクラスを継承して
    /// CreateXXX（XXXはプラグインの種別）をオーバライドして処理を記載してください。
    /// </summary>
    public class BaseListPluginFactory
    {
        /// <summary>
        /// 共有データオブジェクト
        /// </summary>
        public CommonRuntimeData Common { get; set; }

        #region プラグイン生成処理

        /// <summary>
        /// 前処理プラグインを生成
        /// </summary>
        /// <returns>前処理プラグインオブジェクト</returns>
        public virtual BasePrePostPlugin CreatePreProcPlugin()
        {
            // Null is acceptable only while the report does not set both PluginFlg and
            // PluginPreProcUseFlg; otherwise the container raises E70002.
            return null;
        }

        /// <summary>
        /// 後処理プラグインを生成
        /// </summary>
        /// <returns>後処理プラグインオブジェクト</returns>
        public virtual BasePrePostPlugin CreatePostProcPlugin()
        {
            return null;
        }

        /// <summary>
        /// クエリプラグインを生成
        /// </summary>
        /// <returns>検索プラグインオブジェクト</returns>
        public virtual BaseQueryPlugin CreateQueryPlugin()
        {
            // The container calls this only when the query definition's PluginFlg is set, on a
            // factory loaded from that query's own assembly.
            return null;
        }

        /// <summary>
        /// 更新プラグインを生成
        /// </summary>
        /// <returns>更新プラグインオブジェクト</returns>
        public virtual BaseQueryUpdatePlugin CreateFlgUpdatePlugin()
        {
            // Called on a factory loaded from the flag-update query's assembly when that query's
            // PluginFlg is set; null then raises E70002.
            return null;
        }

        /// <summary>
        /// CSV編集プラグインを生成
        /// </summary>
        /// <returns>CSV編集プラグインオブジェクト</returns>
        public virtual BaseCsvEditPlugin CreateCsvEditPlugin()
        {
            return null;
        }

        /// <summary>
        /// Excel編集プラグインを生成
        /// </summary>
        /// <returns>Excel編集プラグインオブジェクト</returns>
        public virtual BaseDataEditExPlugin CreateExEditPlugin()
        {
            return null;
        }

        /// <summary>
        /// Ucx CSV編集プラグインを生成
        /// </summary>
        /// <returns>CSV編集プラグインオブジェクト</returns>
        public virtual BaseUcxCsvEditPlugin CreateUcxCsvEditPlugin()
        {
            // The container gates this with the same PluginEditLcUseFlg it uses for the CSV edit
            // plugin.
            return null;
        }

        #endregion
    }
}
