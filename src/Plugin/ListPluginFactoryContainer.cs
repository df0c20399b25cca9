/*
 * Holds one plugin factory per report of the current run and creates the plugins the runtime
 * executes. Each plugin is wired with the shared runtime data, its report or query definition and
 * the transaction manager. GetInstance builds a new container and loads a factory from the
 * configured library for each report whose PluginFlg is set, using the base factory otherwise.
 * Edit, pre-process and post-process plugins come from those per-report factories. Query and
 * flag-update plugins come from a factory loaded fresh from the query definition's assembly on
 * each call. When a definition asks for a plugin and the factory returns null, creation stops with
 * E70002; when none is configured, the built-in default class is used.
 */
using System.Collections.Generic;
using System.Linq;
using DradeLin.Common.Configuration.Server;
using DradeLin.Common.Consts;
using DradeLin.Common.Consts.Enums;
using DradeLin.Common.DataModel;
using DradeLin.Common.Exceptions;
using DradeLin.Common.Log;
using DradeLin.Common.Resources;
using DradeLin.Common.Util;
using DradeLin.Common.Configuration;
using DradeLin.Common.Db;
using DradeLin.Runtime.Cybelor.DataAccess;
using DradeLin.Runtime.Cybelor.DataAccess.Sql;
using DradeLin.Runtime.Cybelor.Common.Db;
using DradeLin.Runtime.Cybelor.Edit.Ex;
using DradeLin.Runtime.Cybelor.Edit.Csv;
using DradeLin.Runtime.Cybelor.Model;
using DradeLin.Runtime.Cybelor.Model.Input;

namespace DradeLin.Runtime.Cybelor.Plugin
{
    /// <summary>
    /// ユーザ企画別のプラグインを生成するプラグイン生成クラスを所持するコンテナ
    /// </summary>
    public class ListPluginFactoryContainer
    {
        private ILogger logger = LoggerFactory.GetLogger(typeof(ListPluginFactoryContainer).FullName);

        /// <summary>
        /// ユーザ企画別プラグインのキャッシュを保持する辞書
        /// </summary>
        private Dictionary<string, BaseListPluginFactory> pluginFactoryDic;

        /// <summary>
        /// 入力パラメータ
        /// </summary>
        private CommonRuntimeData common;

        /// <summary>
        /// コンストラクタ
        /// </summary>
        private ListPluginFactoryContainer()
        {
            this.pluginFactoryDic = new Dictionary<string, BaseListPluginFactory>();
        }

        /// <summary>
        /// リポジトリー定義のプラグイン情報からIListPluginFactoryインスタンスを生成する
        ///
        /// リポジトリー定義にプラグインが設定されている場合
        ///   ⇒プラグイン情報からプラグインファクトリーを生成
        ///   ⇒プラグインが無い場合は独自プラグインファクトリーを生成
        /// 上記生成時に入力パラメータを設定してキャッシュして、
        ///
        /// </summary>
        /// <param name="common">入力パラメータ</param>
        /// <returns>リスト企画別プラグインの生成容器</returns>
        public static ListPluginFactoryContainer GetInstance(CommonRuntimeData common)
        {
            // Each call builds a separate container, so factories are never shared between runs.
            ListPluginFactoryContainer pluginContainer = new ListPluginFactoryContainer();
            pluginContainer.common = common;

            // リポジトリー定義にあるレポート定義群からレポート定義を順番に取得
            //   ⇒プラグインを使用する場合は、プラグインのインスタンスを生成する
            //   ⇒プラグインを使用しない場合は、共通プラグイン処理を生成
            //   ⇒入力パラメータを設定して生成したオブジェクトをキャッシュしておく
            foreach (ReportRepository reportRepository in common.RepositoryData.ReportRepositoryList)
            {
                BaseListPluginFactory listPluginFactory = null;

                // Only Basical[0] of each report supplies the plugin settings and the report ID.
                if (reportRepository.Basical[0].PluginFlg)
                {
                    // プラグインを使用する場合は、プラグインのインスタンスを生成する
                    object pluginObj = AssemblyLoader.Load(AppSettingsKey.LIBRARY_PATH, reportRepository.Basical[0].PluginAssemblyName, reportRepository.Basical[0].PluginClassName);
                    // CastPlugin raises E70005 when the loaded class does not derive from
                    // BaseListPluginFactory.
                    listPluginFactory = CastPlugin(pluginObj);
                }
                else
                {
                    // プラグインを使用しない場合は、共通プラグイン処理を生成
                    listPluginFactory = new BaseListPluginFactory();
                }

                // Common is set on every factory, loaded or base, before it is cached.
                listPluginFactory.Common = common;
                // Dictionary.Add throws ArgumentException if two reports share a ReportId.
                pluginContainer.pluginFactoryDic.Add(reportRepository.Basical[0].ReportId, listPluginFactory);
            }

            return pluginContainer;
        }

        /// <summary>
        /// プラグインファクトリーの追加
        /// </summary>
        /// <param name="reportId">リポジトリID</param>
        /// <param name="pluginFactory">追加するプラグイン工場</param>
        public void AddPluginFactory(string reportId, BaseListPluginFactory pluginFactory)
        {
            // Unlike GetInstance, a duplicate ID is ignored here and the factory already
            // registered is kept.
            if (!this.pluginFactoryDic.ContainsKey(reportId))
            {
                this.pluginFactoryDic.Add(reportId, pluginFactory);
            }
        }

        /// <summary>
        /// プラグインファクトリーの取得
        /// </summary>
        /// <param name="reportId">リポジトリID</param>
        /// <returns>プラグイン工場</returns>
        public BaseListPluginFactory GetPluginFactory(string reportId)
        {
            // Throws KeyNotFoundException for an ID that neither GetInstance nor AddPluginFactory
            // registered.
            return this.pluginFactoryDic[reportId];
        }

        #region プラグイン生成メソッド

        /// <summary>
        /// プラグインファクトリからCSV編集プラグインを生成
        /// </summary>
        /// <param name="reportId">レポートID</param>
        /// <returns>CSV編集プラグイン</returns>
        public BaseCsvEditPlugin CreateDataEditPlugin(string reportId)
        {
            // レポート定義取得
            ReportRepository reportRepository = GetReport(reportId);

            // 編集プラグイン定義
            BaseCsvEditPlugin editPluging = null;

            // A custom CSV edit plugin is used only when the report sets both PluginFlg and
            // PluginEditLcUseFlg.
            if (reportRepository.Basical[0].PluginFlg && reportRepository.Basical[0].PluginEditLcUseFlg)
            {
                editPluging = this.pluginFactoryDic[reportId].CreateCsvEditPlugin();
                // CreateCsvEditPluginで生成されるプラグインファクトリがnullはありえない
                if (editPluging == null)
                {
                    throw new ListSystemException("E70002", Word.CsvEditPlugin, "CreateDataEditPlugin");
                }
            }
            else
            {
                // ★カスタマイズENOからの指示があるのにCSVプラグインが使われなかったら例外を発生させる。
                bool? customizeEdit = this.common.InputData.CustomizeEdit;
                // CustomizeEdit is nullable: only an explicit true raises E70004, while null and
                // false fall back to the base plugin.
                if (customizeEdit == true)
                {
                    throw new ListSystemException("E70004");
                }
                editPluging = new BaseCsvEditPlugin();
            }

            // I00111 is logged for the built-in class and I00112 for a custom one. The choice uses
            // exact type equality, so a subclass of the base class counts as custom.
            logger.Info(MessageManager.GetMessage(
                (editPluging.GetType() == typeof(BaseCsvEditPlugin)) ? "I00111" : "I00112",
                Word.CsvEditPlugin,
                editPluging.GetType().ToString()));

            // 生成したプラグインに共有クラスを設定
            editPluging.CommonData = this.common;
            editPluging.ReportId = reportId;
            editPluging.ReportRepository = reportRepository;

            return editPluging;
        }

        /// <summary>
        /// プラグインファクトリからExcel編集プラグインを生成
        /// </summary>
        /// <param name="reportId">レポートID</param>
        /// <returns>Excel編集プラグイン</returns>
        public BaseDataEditExPlugin CreateDataEditExPlugin(string reportId)
        {
            // レポート定義取得
            ReportRepository reportRepository = GetReport(reportId);

            // 編集プラグイン定義
            BaseDataEditExPlugin editPluging = null;

            // Same pattern as the CSV case, gated by PluginEditExUseFlg instead.
            if (reportRepository.Basical[0].PluginFlg && reportRepository.Basical[0].PluginEditExUseFlg)
            {
                editPluging = this.pluginFactoryDic[reportId].CreateExEditPlugin();
                // CreateEditPluginで生成されるプラグインファクトリがnullはありえない
                if (editPluging == null)
                {
                    throw new ListSystemException("E70002", Word.ExcelEditPlugin, "CreateDataEditExPlugin");
                }
            }
            else
            {
                // ★カスタマイズENOからの指示があるのにExcelプラグインが使われなかったら例外を発生させる。
                bool? customizeEdit = this.common.InputData.CustomizeEdit;
                if (customizeEdit == true)
                {
                    throw new ListSystemException("E70004");
                }
                editPluging = new BaseDataEditExPlugin();
            }

            logger.Info(MessageManager.GetMessage(
                (editPluging.GetType() == typeof(BaseDataEditExPlugin)) ? "I00111" : "I00112",
                Word.ExcelEditPlugin,
                editPluging.GetType().ToString()));

            // 生成したプラグインに共有クラスを設定
            editPluging.CommonData = this.common;
            editPluging.ReportId = reportId;
            editPluging.ReportRepository = reportRepository;

            return editPluging;
        }

        /// <summary>
        /// プラグインファクトリからUCX CSV編集プラグインを生成
        /// </summary>
        /// <param name="reportId">レポートID</param>
        /// <returns>UCX CSV編集プラグイン</returns>
        public BaseUcxCsvEditPlugin CreateUcxDataEditPlugin(string reportId)
        {
            // レポート定義取得
            ReportRepository reportRepository = GetReport(reportId);

            // 編集プラグイン定義
            BaseUcxCsvEditPlugin editPluging = null;

            // The UCX plugin uses the same PluginEditLcUseFlg as the CSV edit plugin, so one flag
            // enables both custom kinds.
            if (reportRepository.Basical[0].PluginFlg && reportRepository.Basical[0].PluginEditLcUseFlg)
            {
                editPluging = this.pluginFactoryDic[reportId].CreateUcxCsvEditPlugin();
                // CreateUcxCsvEditPluginで生成されるプラグインファクトリがnullはありえない
                if (editPluging == null)
                {
                    throw new ListSystemException("E70002", Word.CsvEditPlugin, "CreateDataEditPlugin");
                }
            }
            else
            {
                // ★カスタマイズENOからの指示があるのにCSVプラグインが使われなかったら例外を発生させる。
                bool? customizeEdit = this.common.InputData.CustomizeEdit;
                if (customizeEdit == true)
                {
                    throw new ListSystemException("E70004");
                }
                editPluging = new BaseUcxCsvEditPlugin();
            }

            logger.Info(MessageManager.GetMessage(
                (editPluging.GetType() == typeof(BaseUcxCsvEditPlugin)) ? "I00111" : "I00112",
                Word.CsvEditPlugin,
                editPluging.GetType().ToString()));

            // 生成したプラグインに共有クラスを設定
            editPluging.CommonData = this.common;
            editPluging.ReportId = reportId;
            editPluging.ReportRepository = reportRepository;

            return editPluging;
        }

        /// <summary>
        /// リストのプラグインファクトリから前処理プラグインを生成
        /// </summary>
        /// <param name="manager">トランザクション管理クラス</param>
        public void ExecutePreProcPlugin(RuntimeTransactionManager manager)
        {
            // Reports are visited in list order. An exception from a plugin ends the loop, so
            // pre-processing for later reports does not run.
            foreach (ReportRepository reportRepository in this.common.RepositoryData.ReportRepositoryList)
            {
                if (reportRepository.Basical[0].PluginFlg && reportRepository.Basical[0].PluginPreProcUseFlg)
                {
                    BaseListPluginFactory pluginFactoryImpl = this.pluginFactoryDic[reportRepository.Basical[0].ReportId];
                    BasePrePostPlugin plugin = pluginFactoryImpl.CreatePreProcPlugin();

                    // 前処理プラグインの使用が指定されているのに生成されなかった場合は例外とする
                    if (plugin == null)
                    {
                        throw new ListSystemException("E70002", Word.PreProcPlugin, "CreatePreProcPlugin");
                    }

                    logger.Info(MessageManager.GetMessage(
                        "I00112",
                        Word.PreProcPlugin,
                        plugin.GetType().ToString()));

                    // 出来上がったオブジェクトに共通した値をセットする。
                    plugin.CommonData = this.common;
                    plugin.Manager = manager;
                    // The plugin gets its connection from the same GetDataTransaction call that
                    // query plugins use, with the manager passed in by the caller.
                    plugin.DbConnect = manager.GetDataTransaction();

                    // 前処理プラグイン実行
                    plugin.Execute();
                }
            }
        }

        /// <summary>
        /// リストのプラグインファクトリから後処理プラグインを生成
        /// </summary>
        /// <param name="manager">トランザクション管理クラス</param>
        /// <param name="error">エラーの場合は`真`</param>
        public void ExecutePostProcPlugin(RuntimeTransactionManager manager, bool error = false)
        {
            bool postProcForException;
            // リスト呼出しのAPI引数でパラメータ制御しているか
            if (this.common.InputData.ExecPostProcForException != null)
            {
                postProcForException = this.common.InputData.ExecPostProcForException.Value;
            }
            else
            {
                // リスト呼出しのAPI引数で無指定の場合はサーバ環境定義ファイル（GeneticList.config）から取得する
                postProcForException = ServerLibConfig.Common.PostProcExecByException;
            }

            // The API argument takes precedence over the server config. For example, error=true
            // with ExecPostProcForException null and PostProcExecByException false returns here
            // without running any post-process plugin.
            if (error && !postProcForException)
            {
                return;
            }

            foreach (ReportRepository reportRepository in this.common.RepositoryData.ReportRepositoryList)
            {
                if (reportRepository.Basical[0].PluginFlg && reportRepository.Basical[0].PluginPostProcUseFlg)
                {
                    BaseListPluginFactory pluginFactoryImpl = this.pluginFactoryDic[reportRepository.Basical[0].ReportId];
                    // A new post-process plugin is created for each flagged report on every call,
                    // and a null result stops the loop with E70002.
                    BasePrePostPlugin plugin = pluginFactoryImpl.CreatePostProcPlugin();

                    // 後処理プラグインの使用が指定されているのに生成されなかった場合は例外とする
                    if (plugin == null)
                    {
                        throw new ListSystemException("E70002", Word.PostProcPlugin, "CreatePostProcPlugin");
                    }

                    logger.Info(MessageManager.GetMessage(
                        "I00112",
                        Word.PostProcPlugin,
                        plugin.GetType().ToString()));

                    // 出来上がったオブジェクトに共通した値をセットする。

                    plugin.CommonData = this.common;
                    plugin.Manager = manager;
                    plugin.DbConnect = manager.GetDataTransaction();

                    // 後処理プラグイン実行
                    plugin.Execute();
                }
            }
        }

        /// <summary>
        /// リストのプラグインファクトリから検索プラグインを生成する
        /// 生成時に入力パラメータを設定する
        /// </summary>
        /// <param name="queryId">クエリーID</param>
        /// <param name="cacheFlg">キャッシュフラグ</param>
        /// <param name="manager">トランザクション管理クラス</param>
        /// <returns>検索プラグイン</returns>
        public BaseQueryPlugin GetQueryPlugin(string queryId, bool cacheFlg, RuntimeTransactionManager manager)
        {
            // クエリー定義（マスタ定義）を取得する
            CommonQuery query = this.common.GetQuery(queryId);

            // 検索プラグインの定義エリアを生成
            BaseQueryPlugin queryPlugin = null;

            // 検索プラグインを使用するかどうか判定して、使用する場合は読み込む
            if (query.Query[0].PluginFlg)
            {
                // The query's own plugin assembly is loaded on every call instead of using
                // pluginFactoryDic, which is keyed by report ID, not query ID.
                object pluginObj = AssemblyLoader.Load(AppSettingsKey.LIBRARY_PATH, query.Query[0].PluginAssemblyName, query.Query[0].PluginClassName);
                BaseListPluginFactory pluginFactory = CastPlugin(pluginObj);
                // Common is set before CreateQueryPlugin is called, the same preparation
                // GetInstance gives report factories.
                pluginFactory.Common = this.common;

                // プラグイン実装クラスから検索プラグインを生成する
                queryPlugin = pluginFactory.CreateQueryPlugin();

                if (queryPlugin == null)
                {
                    throw new ListSystemException("E70002", Word.QueryPlugin, "CreateQueryPlugin");
                }
            }
            else
            {
                queryPlugin = new DefaultQueryPlugin();
            }

            logger.Info(MessageManager.GetMessage(
                (queryPlugin.GetType() == typeof(DefaultQueryPlugin)) ? "I00111" : "I00112",
                Word.QueryPlugin,
                queryPlugin.GetType().ToString()));

            // Every plugin, custom or default, receives the same wiring: run data, query ID and
            // definition, the input's QueryInfo for that ID, the manager and its data transaction.
            queryPlugin.CommonData = this.common;
            queryPlugin.QueryId = queryId;
            queryPlugin.CommonQuery = query;
            queryPlugin.QueryInfo = this.common.InputData.GetQueryInfo(queryId);
            queryPlugin.Manager = manager;
            queryPlugin.DbConnect = manager.GetDataTransaction();
            queryPlugin.CacheFlg = cacheFlg;

            return queryPlugin;
        }

        /// <summary>
        /// リストのプラグインファクトリから更新プラグインを生成して更新処理を実行
        /// </summary>
        /// <param name="manager">トランザクション管理クラス</param>
        public void ExecuteFlgUpdatePlugin(RuntimeTransactionManager manager)
        {
            // クエリーID取得
            if (this.common.InputData.FlgUpdate == true || this.common.InputData.FlgUpdate == null)
            {
                // FlgUpdate true or unset both reach this point; only an explicit false skips the
                // update. Only the first report's flag-update settings are read.
                if (this.common.RepositoryData.ReportRepositoryList[0].Basical[0].FlgUpdateFlg)
                {
                    string queryId = this.common.RepositoryData.ReportRepositoryList[0].Basical[0].FlgUpdateQueryId;
                    // CommonQueryの取得
                    CommonQuery query = this.common.GetQuery(queryId);

                    BaseQueryUpdatePlugin updatePlugin = null;

                    // Same selection as GetQueryPlugin: a loaded factory when PluginFlg is set,
                    // otherwise DefaultQueryUpdatePlugin.
                    if (query.Query[0].PluginFlg)
                    {
                        object pluginObj = AssemblyLoader.Load(AppSettingsKey.LIBRARY_PATH, query.Query[0].PluginAssemblyName, query.Query[0].PluginClassName);
                        BaseListPluginFactory pluginFactory = CastPlugin(pluginObj);
                        pluginFactory.Common = this.common;

                        updatePlugin = pluginFactory.CreateFlgUpdatePlugin();

                        if (updatePlugin == null)
                        {
                            throw new ListSystemException("E70002", Word.FlgUdatePlugin, "CreateFlgUpdatePlugin");
                        }
                    }
                    else
                    {
                        updatePlugin = new DefaultQueryUpdatePlugin();
                    }

                    logger.Info(MessageManager.GetMessage(
                        (updatePlugin.GetType() == typeof(DefaultQueryUpdatePlugin)) ? "I00111" : "I00112",
                        Word.FlgUdatePlugin,
                        updatePlugin.GetType().ToString()));

                    // 出来上がったオブジェクトに共通した値をセットする。
                    updatePlugin.CommonData = this.common;
                    updatePlugin.QueryId = queryId;
                    updatePlugin.CommonQuery = query;
                    updatePlugin.QueryInfo = this.common.InputData.GetQueryInfo(queryId);
                    updatePlugin.Manager = manager;
                    // コネクションとトランザクションを取得
                    DbConnect connect = manager.GetDataTransaction();

                    // コネクション取得済みかチェック
                    if (connect != null && connect.Transaction == null)
                    {
                        // A null connection passes this check; only a connection whose Transaction
                        // is null raises E92022.
                        throw new ListSystemException("E92022");
                    }

                    updatePlugin.DbConnect = connect;
                    // CloseResource runs whether ExecuteUpdate succeeds or throws, and any update
                    // exception still propagates to the caller afterwards.
                    try
                    {
                        // 更新正常時の処理
                        updatePlugin.ExecuteUpdate(queryId);
                    }
                    finally
                    {
                        // 更新異常でも正常でも、リソースはクローズして返すようにする。
                        updatePlugin.CloseResource();
                    }
                }
            }
        }

        #endregion

        #region メソッド

        /// <summary>
        /// プラグインのキャスト
        /// </summary>
        /// <param name="pluginObj">キャスト対象のプラグイン</param>
        /// <returns>プラグインファクトリ</returns>
        private static BaseListPluginFactory CastPlugin(object pluginObj)
        {
            // Any type not derived from BaseListPluginFactory is rejected with E70005 naming its
            // actual type.
            if (!(pluginObj is BaseListPluginFactory))
            {
                // A null pluginObj would throw NullReferenceException here instead of E70005.
                throw new ListSystemException("E70005", pluginObj.GetType().ToString());
            }

            return (BaseListPluginFactory)pluginObj;
        }

        /// <summary>
        /// 現在のランタイム動作中の共有情報オブジェクトが持つ、レポート情報からレポート定義1レコードを取得する
        /// </summary>
        /// <param name="reportId">レポートID</param>
        /// <returns>レポート定義型</returns>
        private ReportRepository GetReport(string reportId)
        {
            // Matches on Basical[0].ReportId and returns null when no report has that ID.
            return this.common.RepositoryData.ReportRepositoryList.FirstOrDefault(r => r.Basical[0].ReportId == reportId);
        }

        #endregion
    }
}
