/*
 * Runs report generation and query execution against shared runtime state held in
 * CommonRuntimeData. Each entry point checks the runtime license, opens repository transactions
 * through RuntimeTransactionManager and loads repository data into that shared object, then reads
 * and edits data, runs connectors and plugins. Generate first fills and checks print info from the
 * printer master, then takes a synchronous path on the calling thread or an asynchronous one that
 * records an output history row and starts a worker thread. History rows are written by
 * RegistListOutputData, either on a connection the caller supplies or in a session it opens and
 * commits itself. SetPrintInfo must follow the repository load because its checks read the loaded
 * report definition.
 */
using System;
using System.Collections.Generic;
using System.Threading;
using DradeLin.Common.Consts.Enums;
using DradeLin.Common.Culture;
using DradeLin.Common.Dao;
using DradeLin.Common.Db;
using DradeLin.Common.Exceptions;
using DradeLin.Common.Log;
using DradeLin.Common.Repository;
using DradeLin.Common.Util;
using DradeLin.Common.License;
using DradeLin.Common.Model;
using DradeLin.Common.DataModel;
using DradeLin.Runtime.Cybelor.Connector;
using DradeLin.Runtime.Cybelor.DataAccess;
using DradeLin.Runtime.Cybelor.Dao;
using DradeLin.Runtime.Cybelor.Edit;
using DradeLin.Runtime.Cybelor.Model;
using DradeLin.Runtime.Cybelor.Model.Input;
using DradeLin.Runtime.Cybelor.Model.Output;
using DradeLin.Runtime.Cybelor.Plugin;
using DradeLin.Runtime.Cybelor.Common.Db;
using DradeLin.Common.Configuration;
using DradeLin.Common.Configuration.Server;
using DradeLin.Common.Configuration.Server.Azure;
using System.Linq;
using System.IO;
using DradeLin.Common.Resources;
using System.Data.Common;

namespace DradeLin.Runtime.Cybelor.Controller.Facade
{
    /// <summary>
    /// 帳票処理ファサードです。
    /// </summary>
    internal class DradeLinFacade
    {
        /// <summary>
        /// ランタイム共通データ
        /// </summary>
        private CommonRuntimeData common;
        /// <summary>
        /// ロガー
        /// </summary>
        private ILogger logger = LoggerFactory.GetLogger(typeof(DradeLinFacade).FullName, false);
        /// <summary>
        /// コンストラクタ
        /// </summary>
        public DradeLinFacade(CommonRuntimeData common)
        {
            // Every method reads and writes this shared object; its InputData must be set before
            // any call, and RepositoryData is filled by ExecuteQuery or Generate.
            this.common = common;
        }

        /// <summary>
        /// クエリー実行<BR/>
        /// 引数にて指定されたクエリーを実行する。
        /// </summary>
        /// <param name="inputData">入力データク</param>
        /// <param name="cache">キャッシュのハンドルインスタンス</param>
        /// <exception cref="Exception"></exception>
        public void ExecuteQuery(InputData inputData, Boolean cache)
        {
            // ログ開始
            logger.Info("DradeLinFacade#ExecuteQuery start");

            // ランタイムライセンスチェック
            if (!LicenseChecker.GetInstance().IsNoLicenseCheckType())
            {
                // The license is checked before any transaction is opened, so a failed check
                // leaves nothing to roll back.
                LicenseChecker.GetInstance().CheckLicense(false);
            }

            RuntimeTransactionManager manager = null;
            try
            {
                manager = new RuntimeTransactionManager(common, true);

                // トランザクション開始
                manager.Begin(DbConnectKind.Repository);

                // リポジトリデータのローディング
                BaseRepositoryLoader repositoryLoader = RepositoryLoaderFactory.GetLoader(true);
                // Loads by the query ID list with PrintQuery, unlike Generate, which loads by a
                // single report ID with PrintReport.
                common.RepositoryData = repositoryLoader.Load(common.InputData.QueryIdList, RuntimeExecuteType.PrintQuery, manager.GetRepositoryTransaction()); // パフォーマンスの観点で、キャッシュは行わない。開始終了ログは呼び出し先起動時にしている。

                // トランザクション開始（データ取得）
                manager.Begin(DbConnectKind.Data);
                // The manager is stored here and, when cache is false and the read succeeds, is
                // neither committed nor disposed below. Its repository and data transactions stay
                // open and are reachable through common.QueryTranscationManager, so whoever holds
                // that field must end them.
                common.QueryTranscationManager = manager;
                // The cache flag is also handed to the accessor; with cache true both transactions
                // are committed right after Read and the manager is disposed in the finally block.
                DataAccessor accessor = new DataAccessor(common, manager, cache);
                accessor.Read();
                if (cache)
                {
                    manager.Commit(DbConnectKind.All);
                }
            }
            catch (Exception)
            {
                // DbConnectKind.All rolls back the repository and data transactions together
                // before the original exception is rethrown unchanged.
                manager.Rollback(DbConnectKind.All);
                // A failed uncached read hands no open transaction on, so it is released here.
                if (!cache)
                {
                    manager.Dispose();
                }
                throw;
            }
            finally
            {
                // Disposal splits on cache: a cached run disposes here on success and failure
                // alike, while an uncached run disposes only in the catch above.
                if (cache)
                {
                    manager.Dispose();
                }
            }


            // ログ終了
            logger.Info("DradeLinFacade#ExecuteQuery end");
        }

        /// <summary>
        /// 帳票生成
        /// </summary>
        public void Generate()
        {
            // ログ開始
            logger.Info("DradeLinFacade#Generate start");
            // Logs the default and runtime cultures and whether the runtime culture is applied per
            // thread or per process, to help read a run's log.
            logger.Info("Default Culture=" + LbCultureInfo.DefaultCulture);
            logger.Info("Runtime Culture=" + LbCultureInfo.RuntimeCulture);
            if (LbCultureInfo.IsThread == true)
            {
                logger.Info("Runtime Culture Unit=Thread");
            }
            else if (LbCultureInfo.IsThread == false)
            {
                logger.Info("Runtime Culture Unit=Process");
            }

            // 非同期ブラウザ・Web非同期の場合でも、非同期は無効とする
            if (common.InputData.WebAsync == true)
            {
                // An explicit Async true is turned off when WebAsync is true, so IsSync returns
                // true and the Web-async branch inside the synchronous path is taken; an Async
                // left null is not touched and still falls back to the report definition.
                if (common.InputData.Async == true)
                {
                    common.InputData.Async = false;
                }
            }

            // ランタイムライセンスチェック
            if (!LicenseChecker.GetInstance().IsNoLicenseCheckType())
            {
                LicenseChecker.GetInstance().CheckLicense(false);
            }

            /* プラグイン処理意図
             * 
             * 同期処理の場合……全ての処理は、呼出し元スレッドにて行う。
             * Web非同期処理の場合……全ての処理を、別のスレッドにて行う。
             * 非同期処理の場合……FacadeのGenerateAsyncメソッドで作成されたスレッドにて、すべての処理を行う。
             *
             **/
            ListPluginFactoryContainer container = null;
            // Created before the try, so the finally below disposes it on every path through the
            // try, including the asynchronous path after the worker thread has started.
            RuntimeTransactionManager manager = new RuntimeTransactionManager(common, true);
            try
            {

                // トランザクション開始
                manager.Begin(DbConnectKind.Repository);

                // リポジトリデータのローディング
                BaseRepositoryLoader repositoryLoader = RepositoryLoaderFactory.GetLoader(true);
                // Loads by the single ReportId; the code below reads only ReportRepositoryList[0],
                // the first loaded report.
                common.RepositoryData = repositoryLoader.Load(common.InputData.ReportId, RuntimeExecuteType.PrintReport, manager.GetRepositoryTransaction()); // パフォーマンスの観点で、キャッシュは行わない。開始終了ログは呼び出し先起動時にしている。

                // Reads the loaded Basical flags, so it must follow the load; its
                // ListSystemException reaches the catch while container is still null, so no
                // post-process plugin runs for it.
                SetPrintInfo(manager);
                container = ListPluginFactoryContainer.GetInstance(common);

                // Synchronous runs do everything on this thread and commit here; otherwise
                // GenerateASync starts a worker and this method returns without waiting.
                if (IsSync())
                {
                    if (IsWebAsync())
                    {
                        // When the repository transaction is an outer one, connect is null and
                        // RegistListOutputData opens and commits its own session; otherwise the
                        // history row is inserted on the manager's own repository transaction.
                        DbConnect connect = manager.IsOuterRepositoryTransaction() ? null : manager.GetRepositoryTransaction();

                        // 別セッションの場合
                        RegistListOutputData(connect, null, true, true);

                        // 同一セッションの場合
                        if (connect != null)
                        {
                            // The inserted history row is committed at once and a fresh repository
                            // transaction is begun, so the row stays even if the rest of the run
                            // rolls back.
                            manager.Commit(DbConnectKind.Repository);
                            manager.Dispose(DbConnectKind.Repository);
                            manager.Begin(DbConnectKind.Repository);
                        }
                    }

                    // トランザクション開始（データ取得）
                    manager.Begin(DbConnectKind.Data);
                    // Runs with sync left at true; because WebAsync is true on the branch above,
                    // GenerateSync then updates the row inserted there instead of inserting a new
                    // one.
                    this.GenerateSync(manager, container);

                    // Repository and data work are committed together only after GenerateSync
                    // returns without an exception.
                    manager.Commit(DbConnectKind.All);
                }
                else
                {
                    // Here only GenerateASync's own history insert is committed; the manager is
                    // still disposed by the finally block below.
                    this.GenerateASync(manager, container);
                }
            }
            catch (Exception e)
            {
                // An exception counts as a database error when it, or its direct inner exception,
                // is a DbException; for example a wrapper around a DbException counts, but a
                // wrapper of a wrapper does not. The flag moves the rollback in DoErrorProcess to
                // before the plugin.
                if (e is DbException || e.InnerException is DbException)
                {
                    DoErrorProcess(manager, container, e, true);
                }
                else
                {
                    DoErrorProcess(manager, container, e, false);
                }
                // Rethrows the original exception after the error record has been written.
                throw;
            }
            finally
            {
                if (manager != null)
                {
                    // Runs on success and failure alike, after any commit or rollback above.
                    manager.Dispose();
                }
            }

            // ログ終了
            logger.Info("DradeLinFacade#Generate end");
        }

        /// <summary>
        /// 異常終了時処理
        /// </summary>
        /// <param name="manager"></param>
        /// <param name="pluginContainer"></param>
        /// <param name="e"></param>
        /// <param name="isDbException"></param>
        private void DoErrorProcess(RuntimeTransactionManager manager, ListPluginFactoryContainer pluginContainer, Exception e, Boolean isDbException)
        {
            // For database errors the rollback happens first, before the post-process plugin
            // receives the manager; for other errors it happens last.
            if (isDbException)
            {
                manager.Rollback(DbConnectKind.All);
            }
            // Stored before RegistListOutputData so the record written from common.ResultData
            // carries the failure.
            common.ResultData.Exception = e;

            // Null when the failure came before ListPluginFactoryContainer.GetInstance, such as
            // during the repository load or SetPrintInfo, so no error plugin runs then.
            if (pluginContainer != null)
            {
                // 異常終了時処理プラグインの起動
                pluginContainer.ExecutePostProcPlugin(manager, true);
            }

            // A null connection makes RegistListOutputData use its own committed session, apart
            // from the transactions being rolled back. With WebAsync true it updates (required
            // true, insert false) the row inserted at start; otherwise it inserts (required false,
            // insert true) only if input or server settings ask for history.
            RegistListOutputData(null, common.ResultData, IsWebAsync(), !IsWebAsync());

            if (!isDbException)
            {
                manager.Rollback(DbConnectKind.All);
            }
        }

        /// <summary>
        /// 帳票生成（同期処理）
        /// </summary>
        /// <param name="manager">トランザクションマネージャ</param>
        /// <param name="pluginContainer">プラグインコンテナ</param>
        /// <param name="sync">同期処理か否か</param>
        public void GenerateSync(RuntimeTransactionManager manager, ListPluginFactoryContainer pluginContainer, Boolean sync = true)
        {
            // ログ開始
            logger.Info("DradeLinFacade#GenerateSync start");

            // 業務処理前処理プラグインの起動
            pluginContainer.ExecutePreProcPlugin(manager);

            // The try only guarantees DataObjectContainer is closed after reading and editing;
            // exceptions still propagate to Generate.
            try
            {
                // データアクセサ生成
                DataAccessor accessor = new DataAccessor(common, manager, pluginContainer);

                // データの取得
                accessor.Read();

                //発行用データの編集
                new ListDataEditor(common, pluginContainer).Edit();
            }
            finally
            {
                // DataObjectContainerClose
                common.DataObjectContainer.Close();
            }

            // データ更新前処理プラグインの起動
            pluginContainer.ExecuteFlgUpdatePlugin(manager);

            // ListCreatorコネクタの起動
            ListConnectorFactory.Execute(common);
            UcxConnectorFactory.Execute(common);

            // 業務処理後処理プラグインの起動
            pluginContainer.ExecutePostProcPlugin(manager, false);

            // Runs after the connectors and post-process plugin and before the history record is
            // written, and may change ResultData's CsvFile and CSV output entries that the record
            // is built from.
            CopyOrMoveCsvFileToReportDir();

            // Null when no separate repository transaction exists; if repository and data share
            // one database, the data transaction is used instead so the history write joins the
            // same commit.
            DbConnect repositoryConnect = manager.GetRepositoryTransaction();
            // When both conditions fail, repositoryConnect stays null and RegistListOutputData
            // opens its own session.
            if (repositoryConnect == null && manager.IsSameDbConnect())
            {
                logger.Debug(MessageManager.GetMessage("I00203"));
                repositoryConnect = manager.GetDataTransaction();
            }
            // Worked cases: WebAsync true gives required true, insert false (update); otherwise
            // sync true gives required false, insert true (optional insert), and sync false gives
            // required true, insert false (forced update).
            Boolean required;
            Boolean insert;
            if (IsWebAsync())
            {
                required = IsWebAsync();
                insert = !IsWebAsync();
            }
            else
            {
                required = !sync;
                insert = sync;
            }
            RegistListOutputData(repositoryConnect, common.ResultData, required, insert);
            

            // ログ終了
            logger.Info("DradeLinFacade#GenerateSync end");
        }

        /// <summary>
        /// 帳票生成（非同期処理）
        /// </summary>
        private void GenerateASync(RuntimeTransactionManager manager, ListPluginFactoryContainer pluginContainer)
        {
            // ログ開始
            logger.Info("DradeLinFacade#GenerateASync start");

            // マネージャから取得する前に、別のセッションにて帳票出力履歴の登録を行う。
            //さらに別セッションが開かれている場合は、手動コミットを行う。

            DbConnect repositoryConnect = manager.IsOuterRepositoryTransaction() ? null : manager.GetRepositoryTransaction();
            // Passing required true writes the history row whatever ListOutputDataWrite or the
            // server setting say, and it is written before the worker thread starts.
            RegistListOutputData(repositoryConnect, null, true, true);
            if (repositoryConnect != null)
            {
                // Commits the insert at once when it used the manager's own repository
                // transaction; with a null connection it was already committed in its own session.
                manager.Commit(DbConnectKind.Repository);
            }

            //--------------------------------------------------
            // 非同期スレッド作成
            //--------------------------------------------------
            DradeLinAsync async = new DradeLinAsync(common);
            // The worker runs DradeLinAsync.Run with a single object argument, the dictionary
            // built below.
            Thread thread = new Thread(new ParameterizedThreadStart(async.Run));

            // The project ID and the culture settings read now on the calling thread are handed
            // over under these keys, which the worker must read with the same names.
            Dictionary<String, Object> threadArgs = new Dictionary<string, Object>();
            threadArgs.Add("ProjectId", common.InputData.ProjectId);
            threadArgs.Add("IsThreadCulture", LbCultureInfo.IsThread);
            threadArgs.Add("RuntimeCulture", LbCultureInfo.RuntimeCulture);
            thread.Start(threadArgs);

            // The thread handle is exposed to the caller through ResultData; this method does not
            // wait for the thread to finish.
            common.ResultData.AsyncThread = thread;

            // ログ終了
            logger.Info("DradeLinFacade#GenerateASync end");
        }

        /// <summary>
        /// 帳票出力履歴登録を行う
        /// </summary>
        /// <param name="dbConnect">対象DBCONNECT。未設定時は、指定されている場合は引数の値を利用し、されていない場合は、ランタイムのデフォルトを利用する</param>
        /// <param name="resultData">対象リザルトデータ。未設定時はランタイムが保持する出力データを利用する</param>
        /// <param name="required">必須か否か。不要の場合で、ランタイムや入力で指定無ければ帳票出力履歴登録は行われない</param>
        /// <param name="insert">登録か更新か。falseなら更新</param>
        public void RegistListOutputData(DbConnect dbConnect, ResultData resultData, Boolean required, Boolean insert)
        {
            // Only an optional write (required false) can be skipped; see IsListOutputDataRegist.
            if (!IsListOutputDataRegist(required))
            {
                return;
            }

            // A supplied connection must already hold an open transaction, else
            // ListSystemException E92023; the row is not committed here, so committing is left to
            // that connection's owner.
            if (dbConnect != null)
            {
                // DbConnect指定あり
                if (dbConnect.Transaction == null)
                {
                    throw new ListSystemException("E92023");
                }
                BaseListOutputDataDao dao = RuntimeDaoFactory.GetListOutputDataDao(ProjectConfigManager.GetProjectConfig(), dbConnect);
                dao.InsertUpdate(common.InputData, resultData, insert);
            }
            else
            {
                //なければ、自身でセッション生成する
                using (RuntimeTransactionManager manager = new RuntimeTransactionManager(common, false))
                {
                    try
                    {
                        manager.UseRepositoryDb = true;
                        manager.Begin(DbConnectKind.Repository);
                        BaseListOutputDataDao dao = RuntimeDaoFactory.GetListOutputDataDao(ProjectConfigManager.GetProjectConfig(), manager.GetRepositoryTransaction());
                        dao.InsertUpdate(common.InputData, resultData, insert);
                        manager.Commit(DbConnectKind.All);
                    }
                    catch (Exception)
                    {
                        manager.Rollback(DbConnectKind.All);
                        throw;
                    }
                }
            }
        }

        /// <summary>
        /// 帳票出力履歴を出力するか判定する。
        /// </summary>
        /// <returns></returns>
        private Boolean IsListOutputDataRegist(Boolean required)
        {
            // Worked cases: required true always gives true; required false with
            // ListOutputDataWrite false gives false, with true gives true, and with null follows
            // ServerLibConfig.ListOutputData.Output.
            if (!required)
            {
                // 指定がなければ、デフォルトを利用する
                if (common.InputData.ListOutputDataWrite == false)
                {
                    // 登録しない指定なら、しない
                    return false;
                }
                else if (common.InputData.ListOutputDataWrite == null && !ServerLibConfig.ListOutputData.Output)
                {
                    // 未指定かつサーバ定数も登録しないなら、しない
                    return false;
                }
            }

            // 帳票出力履歴強制出力要求あるか、入力でtrueが放たれているならtrue
            return true;
        }

        /// <summary>
        /// CSV出力ファイルをコピーまたは移動する<br/>
        /// </summary>
        public void CopyOrMoveCsvFileToReportDir()
        {
            // Nothing is done unless a CSV file was produced, still exists on disk and some print
            // info asks for CSV output.
            if (common.ResultData.CsvFile != null && File.Exists(common.ResultData.CsvFile.FullName))
            {
                if (common.InputData.PrintInfoList.Exists(r => r.PrintDiv == PrintDiv.CSV))
                {
                    // Only COPY and MOVE act; any other configured value leaves the CSV file where
                    // it is.
                    CsvReportOutput type = ServerLibConfig.OutputCsv.CsvReportOutput;
                    String blobKey;
                    String container;

                    //Azure出力判定
                    Boolean isAzure = IsAzureRpDirBlob(common, out blobKey, out container);


                    if (isAzure)
                    {
                        try
                        {
                            if (type == CsvReportOutput.COPY || type == CsvReportOutput.MOVE)
                            {
                                // The upload is the same for COPY and MOVE; MOVE then deletes the
                                // local file and keeps only the blob URI, while COPY leaves
                                // CsvFile pointing at the local file.
                                String blobFullPath = FileUtilWrapper.UploadBlob(blobKey, container, common.ResultData.CsvFile.Name, "text/comma-separated-values", common.ResultData.CsvFile.FullName);

                                if (type == CsvReportOutput.MOVE)
                                {
                                    common.ResultData.CsvFile.Delete();
                                    common.ResultData.CsvFile = null;
                                    common.ResultData.CsvFileUri = blobFullPath;
                                }

                                // In both cases every CSV output entry drops its local file and
                                // points at the blob URI.
                                foreach (OutputData outputData in common.ResultData.GetOutputDataList().Where(o => o.PrintInfo.PrintDiv == PrintDiv.CSV))
                                {
                                    outputData.ReportFile = null;
                                    outputData.ReportFileUri = blobFullPath;
                                }
                            }
                        }
                        catch (ListApplicationException e)
                        {
                            // Only ListApplicationException is wrapped, as E30011 with the file
                            // word and Copy or Move; other exception types pass through unchanged.
                            throw new ListSystemException(e, "E30011", new String[] { Word.CsvFile, type == CsvReportOutput.COPY ? Word.Copy : Word.Move });
                        }
                    }
                    else
                    {
                        // The target keeps the CSV file's name inside the report output directory.
                        String filePath = Path.Combine(BaseDataEditPlugin.GetReportOutputDir(common), Path.GetFileName(common.ResultData.CsvFile.FullName));
                        try
                        {
                            if (type == CsvReportOutput.COPY || type == CsvReportOutput.MOVE)
                            {
                                if (type == CsvReportOutput.COPY)
                                {
                                    FileUtil.Copy(common.ResultData.CsvFile.FullName, filePath, "", Word.CsvFile, true);
                                }
                                else if (type == CsvReportOutput.MOVE)
                                {
                                    FileUtil.Move(common.ResultData.CsvFile.FullName, filePath, "", Word.CsvFile);
                                    // After a move the old path no longer exists, so CsvFile is
                                    // re-pointed at the new location.
                                    common.ResultData.CsvFile = new FileInfo(filePath);
                                }
                                foreach (OutputData outputData in common.ResultData.GetOutputDataList().Where(o => o.PrintInfo.PrintDiv == PrintDiv.CSV))
                                {
                                    // Every CSV output entry is pointed at the copied or moved
                                    // file.
                                    outputData.ReportFile = new FileInfo(filePath);
                                }
                            }
                        }
                        catch (ListApplicationException e)
                        {
                            throw new ListSystemException(e, "E30011", new String[] { Word.CsvFile, type == CsvReportOutput.COPY ? Word.Copy : Word.Move });
                        }
                    }
                }
            }
        }

        /// <summary>
        /// Azure帳票出力ディレクトリBlobの使用判定を行う。
        /// </summary>
        /// <param name="blobKey">コネクションキー</param>
        /// <param name="container">コンテナ</param>
        /// <returns></returns>
        internal static Boolean IsAzureRpDirBlob(CommonRuntimeData common, out String blobKey, out String container)
        {
            Boolean result = false;
            blobKey = null;
            container = null;
            // Off Azure the result is always false with both out values null.
            if (AppSettingsUtil.IsAzurePlatfrom())
            {
                // Input settings take precedence: server config applies only when the input gives
                // no AzReportOutuptDir; if the input gives one that is not Blob, the result is
                // false even when the server config is Blob.
                if (common.InputData.AzReportOutuptDir == null && ServerLibAzureConfig.Common.ReportOutputDir.DirectoryType == AzureDirectoryType.Blob)
                {
                    blobKey = ServerLibAzureConfig.Common.ReportOutputDir.BlobConnectionKey;
                    container = ServerLibAzureConfig.Common.ReportOutputDir.BlobContainer;
                    result = true;
                }
                else if (common.InputData.AzReportOutuptDir != null && common.InputData.AzReportOutuptDir.AzureDirectoryType == AzureDirectoryType.Blob)
                {
                    blobKey = common.InputData.AzReportOutuptDir.BlobConnectionKey;
                    container = common.InputData.AzReportOutuptDir.BlobContainer;
                    result = true;
                }
            }

            return result;
        }

        /// <summary>
        /// プリンタマスタを検索し、必要な情報をプリントインフォに設定する
        /// </summary>
        private void SetPrintInfo(RuntimeTransactionManager manager)
        {
            // Every check below reads ProjectInfo[0] of this config.
            ProjectConfig pc = ProjectConfigManager.GetProjectConfig();

            //プリンタマスタ取得
            GetPrinterMaster(manager);

            // 印刷情報リスト設定
            foreach (PrintInfo printInfo in common.InputData.PrintInfoList)
            {
                //CSVの場合実行モードは指定できない
                if (printInfo.PrintDiv != PrintDiv.CSV)
                {
                    // Default mode: non-OWF output gets BATCH; OWF gets BATCH or AXEL by project
                    // flags. With both flags E92040 is thrown; with neither, AXEL is chosen and
                    // E92038 is thrown further down. CSV entries skip this loop, so their mode
                    // stays as given.
                    if (printInfo.RuntimeMode == RuntimeMode.None)
                    {
                        if (printInfo.PrintDiv != PrintDiv.OWF)
                        {
                            printInfo.RuntimeMode = RuntimeMode.BATCH;
                        }
                        else
                        {
                            // ListBatch,AXELのそれぞれを有効にする場合、自動判定はできないためエラーとする
                            if (pc.ProjectInfo[0].UseListBatch && pc.ProjectInfo[0].UseListBatchEx)
                            {
                                throw new ListSystemException("E92040");
                            }
                            printInfo.RuntimeMode = pc.ProjectInfo[0].UseListBatch ? RuntimeMode.BATCH : RuntimeMode.AXEL;
                        }
                    }

                    // OWF・プレビュー以外の出力は、AXEL排他
                    if (printInfo.PrintDiv != PrintDiv.OWF
                        && printInfo.PrintDiv != PrintDiv.PREVIEW
                        && printInfo.RuntimeMode == RuntimeMode.AXEL)
                    {
                        // AXEL mode is allowed only for OWF and PREVIEW output.
                        throw new ListSystemException("E92036");
                    }

                    // Any-mail output cannot run in BATCH mode.
                    if (printInfo.RuntimeMode == RuntimeMode.BATCH
                        && printInfo.PrintDiv == PrintDiv.ANYMAIL)
                    {
                        // Any帳票はバッチ排他
                        throw new ListSystemException("E92131");
                    }
                    // ANYMAIL mode is allowed only for PREVIEW, REALTIME and ANYMAIL output.
                    if (printInfo.PrintDiv != PrintDiv.PREVIEW
                        && printInfo.PrintDiv != PrintDiv.REALTIME
                        && printInfo.PrintDiv != PrintDiv.ANYMAIL
                        && printInfo.RuntimeMode == RuntimeMode.ANYMAIL)
                    {
                        // それ以外で普遍的出力はAny帳票排他
                        throw new ListSystemException("E92130");
                    }

                    // 実行モード別にチェックする
                    if (printInfo.RuntimeMode == RuntimeMode.BATCH
                        && !pc.ProjectInfo[0].UseListBatch)
                    {
                        // The chosen mode must be enabled for the project: BATCH needs
                        // UseListBatch, AXEL needs UseListBatchEx.
                        throw new ListSystemException("E92037");
                    }
                    else if (printInfo.RuntimeMode == RuntimeMode.AXEL
                        && !pc.ProjectInfo[0].UseListBatchEx)
                    {
                        throw new ListSystemException("E92038");
                    }
                }
            }

            // ListBatch設定あり
            if (common.InputData.PrintInfoList.Exists(r => r.RuntimeMode == RuntimeMode.BATCH && r.PrintDiv != PrintDiv.CSV)
                && !common.RepositoryData.ReportRepositoryList[0].Basical[0].ListBatchTargetFlg)
            {
                // Non-CSV BATCH and AXEL output also require the loaded report definition to allow
                // that engine.
                throw new ListSystemException("E92041", Word.ListCreator);
            }
            // AXEL
            if (common.InputData.PrintInfoList.Exists(r => r.RuntimeMode == RuntimeMode.AXEL && r.PrintDiv != PrintDiv.CSV)
                && !common.RepositoryData.ReportRepositoryList[0].Basical[0].AxelTargetFlg)
            {
                throw new ListSystemException("E92041", Word.EX);
            }

            // At most one CSV entry is allowed; a single one requires the report to allow
            // ListBatch or CSV output.
            int csvCount = common.InputData.PrintInfoList.Count(r => r.PrintDiv == PrintDiv.CSV);

            if (csvCount > 1)
            {
                // csv多重出力はエラー
                throw new ListSystemException("E92046");
            }
            else if (csvCount > 0)
            {
                // CSV指定なし
                if (!common.RepositoryData.ReportRepositoryList[0].Basical[0].ListBatchTargetFlg
                    && !common.RepositoryData.ReportRepositoryList[0].Basical[0].CsvTargetFlg)
                {
                    throw new ListSystemException("E92042", Word.Csv, Word.ListCreator);
                }
            }

            // Any帳票設定
            if (common.InputData.PrintInfoList.Exists(r => r.RuntimeMode == RuntimeMode.ANYMAIL))
            {
                // ListBatch実行とAny帳票設定が同時に存在する
                if (common.InputData.PrintInfoList.Exists(r => r.RuntimeMode == RuntimeMode.BATCH))
                {
                    // This check has no print division filter, so a BATCH-mode CSV entry also
                    // conflicts with ANYMAIL.
                    throw new ListSystemException("E92122");
                }

                // AXEL実行のCSV出力とAny帳票設定が同時に存在する
                if (common.InputData.PrintInfoList.Exists(r => r.RuntimeMode == RuntimeMode.AXEL && r.PrintDiv == PrintDiv.CSV))
                {
                    throw new ListSystemException("E92123");
                }


                // Any帳票設定がある場合は、Azureで動作させない
                if (AppSettingsUtil.IsAzurePlatfrom())
                {
                    // Any-mail output is rejected outright on Azure.
                    throw new ListSystemException("E92124");
                }
            }
        }


        /// <summary>
        /// プリンタマスタを取得。
        /// 必要なら、プリンタ毎にプリントインフォの設定も行う。
        /// </summary>
        /// <param name="tran">トランザクションマネージャ</param>
        private void GetPrinterMaster(RuntimeTransactionManager tran)
        {
            // 指定したプリンタ一覧
            List<String> keyList = new List<String>();

            foreach (PrintInfo printInfo in common.InputData.PrintInfoList)
            {
                // Entries without a printer ID keep their own settings, and with none at all no
                // database query is made.
                if (!String.IsNullOrEmpty(printInfo.PrinterId))
                {
                    keyList.Add(printInfo.PrinterId);
                }
            }

            if (keyList.Count > 0)
            {
                // Printer IDs can only be resolved from a database repository, so a file-managed
                // repository throws E92035.
                if (ProjectConfigManager.GetProjectConfig().ProjectInfo[0].RepositoryManageType == RepositoryManageType.File)
                {
                    // リポジトリ管理がファイルで、DBからプリンタ情報を解決しようとしているなら例外発生
                    throw new ListSystemException("E92035");
                }

                // プリンタマスタDAO取得
                BasePrinterMasterDao printerMasterDao = DaoFactory.GetPrinterMasterDao(ProjectConfigManager.GetProjectConfig(), tran.GetRepositoryTransaction());
                List<PrinterMasterData> printerMasterList = printerMasterDao.FindByPrimaryKeyList(keyList, true);
                // プリントインフォ上書き
                foreach (PrintInfo printInfo in common.InputData.PrintInfoList)
                {
                    // Entries whose ID is not found in the master keep their values; if an ID is
                    // listed twice, both entries take the same master row.
                    PrinterMasterData printerMaster = printerMasterList.FirstOrDefault(r => r.PrinterId == printInfo.PrinterId);
                    if (printerMaster != null)
                    {
                        printInfo.PrinterName = printerMaster.PhysicalPrinterName;
                        printInfo.HostName = printerMaster.HostName;
                        // PrintDiv is overwritten too, so SetPrintInfo's later checks see the
                        // master's print division rather than the input's.
                        printInfo.PrintDiv = printerMaster.PrintDiv;
                        printInfo.LocalPrintPrinterDialog = printerMaster.LocalPrintPrinterDialog;
                        printInfo.OwfPreview = printerMaster.OwfPreview;
                    }
                }
            }
        }
        /// <summary>
        /// 同期として処理するか。
        /// 外部・内部入力、帳票定義が持っている設定、デフォルトで持っている設定等から総合的に判断する。
        /// </summary>
        /// <returns>同期ならtrue</returns>
        private Boolean IsSync()
        {
            // 外部・内部入力でASYNCを指定していた場合は、入力が優先される
            if (common.InputData.Async != null)
            {
                // An explicit Async always wins: Async true gives false (asynchronous), Async
                // false gives true.
                return !common.InputData.Async.Value;
            }
            // Reached only with Async null, so this returns true: without repository data the run
            // is synchronous.
            if (common.RepositoryData == null || common.RepositoryData.ReportRepositoryList.Count <= 0)
            {
                // このIFを通った時点でリポジトリは取られているはずだが
                // 無いパターン（null）もあるのでその考慮をいれる（ないなら同期または非同期）
                return !(common.InputData.Async != null && common.InputData.Async == true);
            }

            // 帳票定義の持っている同期／非同期設定
            if (common.RepositoryData.ReportRepositoryList[0].Basical[0].GenerateMethod == GenerateMethod.SYNC)
            {
                // Only a report defined as SYNC runs synchronously; any other GenerateMethod falls
                // to false.
                return true;
            }

            // 規定値にもとづいた設定
            return false;
        }

        /// <summary>
        /// Web非同期として処理するか。
        /// </summary>
        /// <returns>Web非同期ならtrue</returns>
        private Boolean IsWebAsync()
        {
            // 外部・内部入力でWebASYNCを指定していた場合は、入力が優先される
            if (common.InputData.WebAsync != null)
            {
                // WebAsync has no repository or server fallback; only an explicit true turns it
                // on.
                return common.InputData.WebAsync.Value;
            }

            // 規定値にもとづいた設定
            // ⇒利用する時は明示的に設定を行わなければならない
            return false;
        }

        /// <summary>
        /// リポジトリ用のDBコネクトインスタンスを返却する。<br/>
        /// getRepositoryDbConnectにより異なるDBコネクトインスタンスが開かれている場合、
        /// そのインスタンスを返却する。<br/>
        /// 異なるDBコネクトインスタンスが開かれていない場合は、nullが返却される。
        /// ※ListBatchのトランザクションが別途張られる場合は、こちらのリポジトリアクセスは行えない。
        /// </summary>
        /// <returns></returns>
        public DbConnect GetRepositoryAnotherDbConnect()
        {
            // Returns the NoConnectDbConnect of the input's repository connection, or null when
            // the input gives none.
            if (this.common.InputData.RepositoryDbConnect != null)
            {
                return common.InputData.RepositoryDbConnect.NoConnectDbConnect;
            }
            return null;
        }
    }
}
