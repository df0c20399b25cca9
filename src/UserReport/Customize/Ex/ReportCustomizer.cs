/*
 * Manages user-customized report layouts kept on disk under the project's custom layout directory,
 * with one folder per report ID and one subfolder per customize key. PrepareCustomFiles gathers a
 * report's template, culture layouts and settings workbook into an output directory. It prefers
 * files in the key folder and falls back to the project's default layout directory.
 * RegisterCustomFiles checks uploaded files against the report definition and then copies them
 * into the key folder, while the other public methods list or delete key folders. Prepare,
 * register and delete each take a lock per project, report and key; register and delete also copy
 * an existing key folder to a work-directory backup first, restore it on failure and remove it
 * afterwards. The instance fields are filled during each call, so the config file object must be
 * built before the writer or reader that takes it, and the writer needs its repository data before
 * it writes.
 */
namespace DradeLin.Runtime.Cybelor.UserReport.Customize.Ex
{
    using System;
    using System.Collections.Generic;
    using System.IO;
    using System.Text;
    using DradeLin.Common.Configuration;
    using DradeLin.Common.Consts;
    using DradeLin.Common.Consts.Enums;
    using DradeLin.Common.Data;
    using DradeLin.Common.DataModel;
    using DradeLin.Common.Db;
    using DradeLin.Common.Exceptions;
    using DradeLin.Common.Log;
    using DradeLin.Common.Repository;
    using DradeLin.Common.Resources;
    using DradeLin.Common.Util;
    using DradeLin.Common.Util.Db;
    using DradeLin.Common.Util.Lock;
    using DradeLin.Runtime.Cybelor.Model.Input;
    using DradeLin.Runtime.Cybelor.Model.Output;
    using DradeLin.Runtime.Cybelor.Util;

    /// <summary>
    /// ユーザ任意指定帳票カスタマイズ機能クラス
    /// </summary>
    public class ReportCustomizer
    {
        /// <summary>帳票定義管理方法</summary>
        private RepositoryManageType manageType;

        /// <summary>設定ファイルオブジェクト</summary>
        private BaseConfigFileObject excelFileObject;

        /// <summary>帳票設定ファイル読込クラス</summary>
        private BaseReportConfigReader excelReportConfigReader;

        /// <summary>帳票設定ファイル書込クラス</summary>
        private BaseReportConfigWriter excelReportConfigWriter;

        /// <summary>ロガー</summary>
        protected ILogger logger = LoggerFactory.GetLogger(typeof(ReportCustomizer).FullName, false);

        /// <summary>インスタンスに対して適切な初期化を行います</summary>
        public ReportCustomizer()
        {
        }

        /// <summary>ユーザ任意指定帳票カスタムファイルを用意する。</summary>
        /// <param name="userReportInfo">ユーザ任意指定帳票情報</param>
        /// <returns>ユーザ任意指定帳票で使用するファイルパスリスト</returns>
        /// <exception cref="ListBusinessException">業務例外</exception>
        /// <exception cref="ListApplicationException">アプリケーション例外</exception>
        /// <exception cref="ListSystemException">システム例外</exception>
        public List<string> PrepareCustomFiles(UserReportInfo userReportInfo)
        {
            this.logger.Info("ReportCustomizer#PrepareCustomFiles start");
            // Validation runs before the try block, so its ArgumentException reaches the caller as
            // is instead of being wrapped as E99006 by the catch below.
            this.ValidatePrepare(userReportInfo);
            this.logger.Debug("UserReportInfo: " + userReportInfo.ToString());

            try
            {
                // The lock is keyed on project ID, report ID and customize key, the same triple
                // that RegisterCustomFiles and DeleteCustomizedReport use. The using block
                // releases it on return and on exceptions.
                using (RepositoryFileLock fileLock = RepositoryFileLock.Create(userReportInfo.ProjectId, userReportInfo.ReportId, userReportInfo.CustomizeKey, 10000d))
                {
                    // When the lock is not obtained, the call fails before any file is read or
                    // written. The exception is a list exception, so the outer catch rethrows it
                    // unchanged.
                    if (!fileLock.GetLock())
                    {
                        throw new ListApplicationException("E92229");
                    }

                    // The file object must exist before the writer is created, because
                    // InitializeConfigWriter hands this same object to the writer. It points at
                    // OutputDir/<ReportId>_Config.xlsx, the path that CreateConfig later returns.
                    this.InitializeConfigFileObject(userReportInfo);
                    this.InitializeConfigWriter();

                    // The project ID is stored for the thread only when one is given; otherwise
                    // the thread keeps the value it already has. Either way, it is set before
                    // GetRepositoryData reads the project config.
                    if (!string.IsNullOrEmpty(userReportInfo.ProjectId))
                    {
                        ThreadLocalStorage.PROJECT_ID = userReportInfo.ProjectId;
                    }

                    // Write relies on this data, and CreateConfig calls Write inside
                    // GetCustomFiles when the key folder has no settings file. This assignment
                    // must therefore precede GetCustomFiles.
                    this.excelReportConfigWriter.RepoData = this.GetRepositoryData(userReportInfo.ReportId);

                    // Only the first repository entry and its first basic entry are used. An empty
                    // list makes the indexer throw, and since that is not a list exception, the
                    // catch turns it into E99006.
                    ReportRepository repo = this.excelReportConfigWriter.RepoData.ReportRepositoryList[0];
                    string templateName = repo.ExcelBasical[0].TemplateFileName;
                    // The returned list holds output-directory paths: the settings file first,
                    // then the template, then any culture layouts.
                    List<string> downloadList = this.GetCustomFiles(userReportInfo, templateName);

                    // Each returned path is logged individually only when the debug-trace setting
                    // is on.
                    if (SystemConfig.LogConfig.DefaultLoggerDebugTrace)
                    {
                        foreach (string file in downloadList)
                        {
                            this.logger.DebugFormat("Downloaded File = {0}", file);
                        }
                    }

                    this.logger.Info("ReportCustomizer#PrepareCustomFiles end");
                    return downloadList;
                }
            }
            catch (Exception ex)
            {
                this.logger.Info("ReportCustomizer#PrepareCustomFiles abort");
                this.logger.Log(ex);
                // List exceptions keep their own code. Anything else, such as an ArgumentException
                // from GetCustomizePath or an IO error, is wrapped as E99006 together with the
                // original.
                if (ex is BaseListException)
                {
                    throw;
                }
                else
                {
                    throw new ListSystemException(ex, "E99006");
                }
            }
        }

        /// <summary>
        /// 入力チェックを行う。
        /// </summary>
        /// <param name="userReportInfo">ユーザ任意指定帳票情報</param>
        /// <exception cref="ArgumentException">引数例外</exception>
        /// <exception cref="ListApplicationException">アプリケーション例外</exception>
        private void ValidatePrepare(UserReportInfo userReportInfo)
        {
            // ユーザ任意指定帳票情報が設定されているかどうか
            if (userReportInfo == null)
            {
                // Checks stop at the first failure. Unlike ValidateRegister, no customize key is
                // required here: an empty key makes GetKeyPath return an empty path, so only the
                // default layouts and a newly written settings file are used.
                throw new ArgumentException(MessageManager.GetMessage("E92200", Word.UserReportInfo));
            }

            // 帳票IDが空白でないかどうか
            if (!ValidateUtil.ValidateRequired(userReportInfo.ReportId))
            {
                throw new ArgumentException(MessageManager.GetMessage("E92201", Word.UserReportInfo, Word.ReportId));
            }

            // 帳票IDが半角入力であるかどうか
            if (!ValidateUtil.ValidateAllHankaku(userReportInfo.ReportId))
            {
                throw new ArgumentException(MessageManager.GetMessage("E92207", Word.ReportId));
            }

            // 帳票IDが30文字以下であるかどうか
            if (!ValidateUtil.ValidateMaxLength(userReportInfo.ReportId, 30, false))
            {
                throw new ArgumentException(MessageManager.GetMessage("E92231", Word.ReportId));
            }

            // 帳票IDに禁止文字種(ファイル名に使用不可)が使われていないかどうか
            if (!ValidateUtil.ValidateInvalidFilenameChars(userReportInfo.ReportId))
            {
                // The report ID becomes both a folder name under the custom directory and part of
                // the settings file name <ReportId>_Config.xlsx, so it has to be usable as a file
                // name.
                throw new ArgumentException(MessageManager.GetMessage("E92232", Word.ReportId));
            }

            // 帳票定義出力先ディレクトリが空白でないかどうか
            if (!ValidateUtil.ValidateRequired(userReportInfo.OutputDir))
            {
                // OutputDir receives every copied file and any newly written settings file.
                throw new ArgumentException(MessageManager.GetMessage("E92201", Word.UserReportInfo, Word.OutputDirectory));
            }
        }

        /// <summary>
        /// 帳票設定ファイルオブジェクトを初期化する。
        /// </summary>
        /// <param name="userReportInfo">ユーザ任意指定帳票情報</param>
        private void InitializeConfigFileObject(UserReportInfo userReportInfo)
        {
            // This format must stay identical to the one CreateConfig rebuilds for its return
            // value. If the two drifted apart, PrepareCustomFiles would return a path that differs
            // from the one the writer was given.
            string configFileName = string.Format("{0}_Config.xlsx", userReportInfo.ReportId);
            string configFilePath = Path.Combine(userReportInfo.OutputDir, configFileName);
            this.excelFileObject = ExcelConfigFileObjectFactory.Create(configFilePath);

            // The file object carries the whole request, including the upload paths and cultures,
            // not just the target path.
            this.excelFileObject.UserReportInfo = userReportInfo;
        }

        /// <summary>
        /// 帳票設定ファイル書込クラスを初期化する
        /// </summary>
        private void InitializeConfigWriter()
        {
            // The writer type is loaded by name from a separate library at runtime. A type that
            // does not derive from BaseReportConfigWriter fails this cast with
            // InvalidCastException, which the public methods wrap as E99006.
            this.excelReportConfigWriter = (BaseReportConfigWriter)AssemblyLoader.Load(AppSettingsKey.LIBRARY_PATH, "DradeLin.Runtime.Reporting.Axel.dll", "DradeLin.Runtime.Reporting.Axel.UserReport.Customize.CustomReportConfigWriter");
            // The writer keeps a reference to the current file object, so
            // InitializeConfigFileObject must run first. Otherwise the writer would get the object
            // from an earlier call, or null.
            this.excelReportConfigWriter.FileObject = this.excelFileObject;
        }

        /// <summary>
        /// 任意指定帳票IDを指定して、帳票定義データクラスを取得する。
        /// </summary>
        /// <param name="reportId">帳票ID</param>
        /// <returns>帳票定義データクラス</returns>
        /// <exception cref="ListSystemException">システム例外</exception>
        private RepositoryData GetRepositoryData(string reportId)
        {
            // プロジェクトコンフィグを取得する
            ProjectConfigManager.GetProjectConfig();

            // 帳票定義管理方法を取得する
            this.manageType = ProjectConfigManager.GetProjectConfig().ProjectInfo[0].RepositoryManageType;

            // Both branches load with the print-report execute type and differ only in the
            // connection argument. The database branch passes the default DB connection; the other
            // passes null. The choice comes from the first ProjectInfo entry of the project
            // config.
            BaseRepositoryLoader loader = RepositoryLoaderFactory.GetLoader(true);
            DbConnect db;

            if (this.manageType == RepositoryManageType.Db)
            {
                // デフォルトのDB接続情報を取得
                db = DbUtil.GetDbConnect(ProjectConfigManager.GetDefaultDbConnectionInfo().DbConnectId);
                // Begin is called before Load, and the connection manager is disposed when the
                // using block exits, after Load has returned its data.
                using (ConnectionManager conn = new ConnectionManager(db))
                {
                    conn.Begin();

                    // 帳票定義データクラスを取得し返却
                    return loader.Load(reportId, RuntimeExecuteType.PrintReport, db);
                }
            }
            else
            {
                // 帳票定義データクラスを取得し返却
                return loader.Load(reportId, RuntimeExecuteType.PrintReport, null);
            }
        }

        /// <summary>
        /// ユーザ任意指定帳票カスタマイズを取得する。
        /// </summary>
        /// <param name="userReportInfo">ユーザ任意指定帳票情報</param>
        /// <param name="templateName">テンプレート名</param>
        /// <returns>ユーザ任意指定帳票カスタマイズリスト</returns>
        /// <exception cref="ListSystemException">システム例外</exception>
        private List<string> GetCustomFiles(UserReportInfo userReportInfo, string templateName)
        {
            // copyList collects source paths still to be copied into OutputDir, while downloadList
            // collects the output-side paths returned to the caller.
            List<string> copyList = new List<string>();

            // カスタムキーのパスを取得する
            string keyPath = this.GetKeyPath(userReportInfo, false);

            // テンプレートの場所を特定する
            string template = this.GetTemplate(templateName, keyPath);
            copyList.Add(template);
            // templateName is replaced by the name of the file actually found, so culture lookups
            // use its extension. Example: the definition names Sales.xlsx but the key folder holds
            // Sales.xls, so culture files are then searched as Sales_*.xls.
            templateName = Path.GetFileName(template);

            // カルチャ指定が存在する場合
            if (userReportInfo.Cultures.Count > 0)
            {
                // 言語毎のレイアウト定義を取得する
                string defaultPath = Path.Combine(ProjectConfigManager.ProjectPath, PJPath.PROJECT_SERVER_LAYOUT);
                // Culture layouts are searched in the key folder when it exists, otherwise in the
                // default layout directory; there is no per-culture fallback from one to the
                // other. With an empty Cultures list, only the template and the settings file are
                // returned.
                string searchPath = string.IsNullOrEmpty(keyPath) ? defaultPath : keyPath;
                this.GetCulture(userReportInfo.Cultures, templateName, searchPath, copyList);
            }

            List<string> downloadList = new List<string>();

            // コンフィグの場所を特定する
            string config = this.GetConfig(userReportInfo, keyPath);
            // The settings file is kept out of copyList because GetConfig has already placed it in
            // OutputDir, either by copying it from the key folder or by writing a new one. It is
            // always the first entry of the result.
            downloadList.Add(config);

            // コピーリストのファイルを出力先にコピーする
            this.CopyFiles(copyList, userReportInfo.OutputDir, downloadList);

            return downloadList;
        }

        /// <summary>
        /// カスタムキーのパスを取得する
        /// </summary>
        /// <param name="userReportInfo">ユーザ任意指定帳票情報</param>
        /// <param name="create">パスが存在しない場合に作成するかどうかのフラグ</param>
        /// <returns>カスタマイズキーのパス</returns>
        private string GetKeyPath(UserReportInfo userReportInfo, bool create)
        {
            // An empty string means there is no usable key folder. Callers test for it with
            // IsNullOrEmpty and fall back to the default layout directory or to a newly written
            // settings file.
            string keyPath = string.Empty;

            // カスタムキーがnullもしくは空文字の場合はコンフィグのみ出力
            if (!string.IsNullOrEmpty(userReportInfo.CustomizeKey))
            {
                keyPath = this.GetCustomizePath(userReportInfo.ReportId, userReportInfo.CustomizeKey);

                if (!Directory.Exists(keyPath))
                {
                    // RegisterCustomFiles passes true just before copying uploads, so the first
                    // registration for a key creates that key's folder.
                    if (create)
                    {
                        // ディレクトリが存在しない場合は作成する
                        FileUtil.CreateDir(keyPath, string.Empty, Word.CustomizeKey);
                    }
                    else
                    {
                        // With create false, a missing key folder is reported as empty rather than
                        // returned as a path. A key that was never registered therefore behaves
                        // like no key at all when preparing files.
                        keyPath = string.Empty;
                    }
                }
            }

            this.logger.DebugFormat("Customize Key Path = {0}", keyPath);

            return keyPath;
        }

        /// <summary>
        /// テンプレートを取得する
        /// </summary>
        /// <param name="templateName">テンプレート名</param>
        /// <param name="keyPath">カスタムキーのパス</param>
        /// <returns>取得テンプレートのパス</returns>
        private string GetTemplate(string templateName, string keyPath)
        {
            // The key folder is searched by base name with any extension. ValidateTemplate
            // compares only base names, so a stored template may carry a different spreadsheet
            // extension than the one named in the definition.
            if (!string.IsNullOrEmpty(keyPath))
            {
                string templateidentify = string.Format("{0}.*", Path.GetFileNameWithoutExtension(templateName));
                string[] files = Directory.GetFiles(keyPath, templateidentify);
                // Example with Sales.xlsx in the definition: a key folder holding only Sales.xls
                // returns that file. A folder holding both Sales.xls and Sales.xlsx throws E92202,
                // and a folder holding neither falls back to the default directory.
                if (files.Length == 1)
                {
                    return files[0];
                }
                else if (files.Length > 1)
                {
                    // ERROR 【E92202】 ユーザ任意指定帳票テンプレートが複数存在します。
                    throw new ListSystemException("E92202");
                }
                else
                {
                    // The fallback uses the definition's own file name, extension included.
                    return this.GetDefaultTemplate(templateName);
                }
            }
            else
            {
                return this.GetDefaultTemplate(templateName);
            }
        }

        /// <summary>
        /// デフォルトのテンプレートを取得する
        /// </summary>
        /// <param name="templateName">テンプレート名</param>
        /// <returns>デフォルトテンプレートのパス</returns>
        private string GetDefaultTemplate(string templateName)
        {
            string defaultPath = Path.Combine(ProjectConfigManager.ProjectPath, PJPath.PROJECT_SERVER_LAYOUT);
            string template = Path.Combine(defaultPath, templateName);
            // There is no base-name search here: the default directory must hold the exact file
            // name given in the definition.
            if (!File.Exists(template))
            {
                // ERROR 【E92203】 テンプレートのレイアウト定義ファイルが存在しません。
                throw new ListSystemException("E92203");
            }

            return template;
        }

        /// <summary>
        /// 言語毎のレイアウト定義を取得する
        /// </summary>
        /// <param name="cultures">カルチャリスト</param>
        /// <param name="templateName">テンプレート名</param>
        /// <param name="searchPath">検索パス</param>
        /// <param name="copyList">コピー対象リスト</param>
        /// <exception cref="ListApplicationException">アプリケーション例外</exception>
        private void GetCulture(List<string> cultures, string templateName, string searchPath, List<string> copyList)
        {
            // Culture layout names follow <base>_<culture><ext>, built from the template name
            // found earlier; for example, Sales.xlsx with culture en gives Sales_en.xlsx. Found
            // paths are only appended to copyList; nothing is copied here.
            string ext = Path.GetExtension(templateName);
            string baseName = Path.GetFileNameWithoutExtension(templateName);

            // 「*」指定の場合
            if (cultures.Contains(UserReportInfo.ALL))
            {
                // 検索されたファイルを言語毎リストに追加する
                string cultureCondition = string.Format("{0}_*{1}", baseName, ext);
                List<string> fileCopyList = new List<string>();
                // Example: base Sales with ext .xlsx gives the pattern Sales_*.xlsx, matched
                // against the top level of searchPath only.
                string[] fileList = Directory.GetFiles(searchPath, cultureCondition, SearchOption.TopDirectoryOnly);
                foreach (string file in fileList)
                {
                    // A settings workbook can match the culture pattern, for example
                    // Sales_Config.xlsx when the report ID equals the template base name. Any name
                    // containing _Config. is skipped so it is not shipped as a culture layout.
                    if (Path.GetFileName(file).Contains("_Config."))
                    {
                        continue;
                    }
                    else
                    {
                        copyList.Add(file);
                        // Bare file names are kept so that the folder scan below can skip a
                        // culture already found at the top level.
                        fileCopyList.Add(Path.GetFileName(file));
                    }
                }

                // 言語フォルダが存在する場合
                string[] dirList = Directory.GetDirectories(searchPath);
                // Each subfolder name is treated as a culture, and <base>_<folder><ext> is looked
                // up inside it. Example: folder en holding Sales_en.xlsx is added unless
                // Sales_en.xlsx was already found at the top level, so the top-level file wins.
                foreach (string cultureDir in dirList)
                {
                    string dirName = Path.GetFileName(cultureDir);

                    // The subfolder named Config is excluded from the culture scan.
                    if (dirName != "Config")
                    {
                        // 検索対象ファイル名を作成する
                        string cultureLayoutName = string.Format("{0}_{1}{2}", baseName, dirName, ext);

                        // パスを生成
                        string filePath = Path.Combine(cultureDir, cultureLayoutName);

                        // 検索されたファイル名が言語毎リストに無い場合、且つ存在する場合
                        if (!fileCopyList.Contains(cultureLayoutName) && File.Exists(filePath))
                        {
                            // 言語毎リストに追加する
                            copyList.Add(filePath);
                        }
                    }
                }
            }
            else
            {
                // Each named culture is looked up first at the top of searchPath, then in a
                // subfolder named after the culture. Missing cultures are collected, so one debug
                // line lists all of them before a single E92204 is thrown.
                List<string> errorCultureList = new List<string>();

                // 指定された言語数分ループ処理
                foreach (string culture in cultures)
                {
                    // 検索対象ファイル名を作成する
                    string cultureLayoutName = string.Format("{0}_{1}{2}", baseName, culture, ext);

                    // パスを生成
                    string filePath = Path.Combine(searchPath, cultureLayoutName);
                    string folderPath = Path.Combine(searchPath, culture);
                    string cultureFilePath = Path.Combine(folderPath, cultureLayoutName);

                    // 検索対象ファイルが存在する場合
                    if (File.Exists(filePath))
                    {
                        // 言語毎リストに追加する
                        copyList.Add(filePath);
                    }
                    else if (File.Exists(cultureFilePath))
                    {
                        // 言語フォルダ内のファイルが存在する場合
                        copyList.Add(cultureFilePath);
                    }
                    else
                    {
                        // レイアウト定義が存在しない場合はエラーメッセージ出力用リストに追加して処理続行
                        errorCultureList.Add(culture);
                    }
                }

                // レイアウト定義が存在しない言語がある場合
                if (errorCultureList.Count > 0)
                {
                    // エラーメッセージ出力
                    this.logger.DebugFormat("Cultures with no corresponding layout: {0}", string.Join(",", errorCultureList.ToArray()));
                    // The throw happens after copyList has already grown with the cultures that
                    // were found. PrepareCustomFiles then abandons the whole request, so nothing
                    // is copied and no settings file is written.
                    throw new ListApplicationException("E92204");
                }
            }
        }

        /// <summary>
        /// 帳票設定ファイルの場所を特定する
        /// </summary>
        /// <param name="userReportInfo">ユーザ任意指定帳票情報</param>
        /// <param name="keyPath">カスタムキーのパス</param>
        /// <returns>帳票設定ファイルのパス</returns>
        private string GetConfig(UserReportInfo userReportInfo, string keyPath)
        {
            // Settings workbooks are looked up as <ReportId>_Config.* in the key folder. Exactly
            // one match is copied to OutputDir and several raise E92205. With no match, or no key
            // folder, a new workbook is written.
            if (!string.IsNullOrEmpty(keyPath))
            {
                string configIdentify = string.Format("{0}_Config.*", userReportInfo.ReportId);
                string[] configFiles = Directory.GetFiles(keyPath, configIdentify);
                if (configFiles.Length == 1)
                {
                    // コンフィグファイルをコピーして返却する
                    string outputConfigPath = Path.Combine(userReportInfo.OutputDir, Path.GetFileName(configFiles[0]));
                    // The stored workbook keeps its own file name and extension in OutputDir,
                    // whereas a generated one is always named <ReportId>_Config.xlsx.
                    FileUtil.Copy(configFiles[0], outputConfigPath, null, Word.UserReportConfigFile, true);
                    return outputConfigPath;
                }
                else if (configFiles.Length > 1)
                {
                    // ERROR 【E92205】 ユーザ任意指定帳票の設定ファイルが複数存在します。
                    throw new ListApplicationException("E92205");
                }
                else
                {
                    return this.CreateConfig(userReportInfo);
                }
            }
            else
            {
                return this.CreateConfig(userReportInfo);
            }
        }

        /// <summary>
        /// 帳票設定ファイルを生成する
        /// </summary>
        /// <param name="userReportInfo">ユーザ任意指定帳票情報</param>
        /// <returns>帳票設定ファイルのパス</returns>
        private string CreateConfig(UserReportInfo userReportInfo)
        {
            this.logger.Debug("ReportCustomizer#CreateConfig start");

            // The return path is rebuilt with the same format and OutputDir that
            // InitializeConfigFileObject used for the writer's file object. It only matches that
            // object as long as OutputDir has not changed in between.
            string configFileName = string.Format("{0}_Config.xlsx", userReportInfo.ReportId);
            string configFilePath = Path.Combine(userReportInfo.OutputDir, configFileName);
            // Write relies on the FileObject and RepoData that PrepareCustomFiles assigned to the
            // writer earlier.
            this.excelReportConfigWriter.Write();

            this.logger.Debug("ReportCustomizer#CreateConfig end");
            return configFilePath;
        }

        /// <summary>
        /// 文字列リストのファイルを出力するパスにコピーする
        /// </summary>
        /// <param name="copyList">コピーするファイルのパス</param>
        /// <param name="outputDir">帳票定義出力ディレクトリ</param>
        /// <param name="downloadList">ダウンロードリスト</param>
        private void CopyFiles(List<string> copyList, string outputDir, List<string> downloadList)
        {
            this.logger.Debug("ReportCustomizer#CopyFiles start");
            foreach (string copyPath in copyList)
            {
                // Each file lands in OutputDir under its bare name. Two sources with the same file
                // name map to the same output path, and the one later in copyList is copied last.
                string copyTo = Path.Combine(outputDir, Path.GetFileName(copyPath));
                FileUtil.Copy(copyPath, copyTo, null, Word.UserCustomFile, true);
                // Output paths are appended after the settings file already in downloadList,
                // keeping copyList order: template, then cultures.
                downloadList.Add(copyTo);
            }

            this.logger.Debug("ReportCustomizer#CopyFiles end");
        }

        /// <summary>ユーザ任意指定帳票カスタムファイルを登録する。</summary>
        /// <param name="userReportInfo">ユーザ任意指定帳票情報</param>
        /// <returns>ユーザ任意指定帳票カスタムファイル登録結果</returns>
        /// <exception cref="ListBusinessException">業務例外</exception>
        /// <exception cref="ListApplicationException">アプリケーション例外</exception>
        /// <exception cref="ListSystemException">システム例外</exception>
        public UserReportResult RegisterCustomFiles(UserReportInfo userReportInfo)
        {
            this.logger.Info("ReportCustomizer#RegisterCustomFiles start");
            // Validation runs before the try, so its ArgumentExceptions reach the caller
            // unwrapped. Unlike PrepareCustomFiles, the thread project ID is set and the project
            // config is loaded before the lock is taken.
            this.ValidateRegister(userReportInfo);
            this.logger.Debug("UserReportInfo: " + userReportInfo.ToString());
            if (!string.IsNullOrEmpty(userReportInfo.ProjectId))
            {
                ThreadLocalStorage.PROJECT_ID = userReportInfo.ProjectId;
            }

            // プロジェクトコンフィグを取得する
            ProjectConfigManager.GetProjectConfig();

            try
            {
                // This is the same project, report and key triple that PrepareCustomFiles and
                // DeleteCustomizedReport lock on.
                using (RepositoryFileLock fileLock = RepositoryFileLock.Create(userReportInfo.ProjectId, userReportInfo.ReportId, userReportInfo.CustomizeKey, 10000d))
                {
                    if (!fileLock.GetLock())
                    {
                        throw new ListApplicationException("E92229");
                    }

                    // backupDir stays null when the key folder does not exist yet. In that case
                    // there is nothing to roll back, and DeleteBackupDir returns at once.
                    string backupDir = null;
                    try
                    {
                        // ロールバックディレクトリ退避
                        backupDir = this.BackupCustomizeDir(userReportInfo.ReportId, userReportInfo.CustomizeKey);

                        // The result collects settings-file errors. When it comes back with
                        // errors, no upload has been copied.
                        UserReportResult result = new UserReportResult();

                        // 帳票定義データクラスを取得
                        RepositoryData repoData = this.GetRepositoryData(userReportInfo.ReportId);
                        ReportRepository repo = repoData.ReportRepositoryList[0];

                        // テンプレート名とダウンロードファイル名を取得
                        string templateName = repo.ExcelBasical[0].TemplateFileName;
                        string tempUpload = string.Empty;
                        // The uploaded template's name is captured before the loop, so every
                        // culture check compares extensions against the new template whatever
                        // order the dictionary yields its entries in.
                        if (userReportInfo.UploadTemplatePath.ContainsKey(UserReportInfo.TEMPLATE))
                        {
                            tempUpload = Path.GetFileName(userReportInfo.UploadTemplatePath[UserReportInfo.TEMPLATE]);
                        }

                        // アップロードファイル分のループ
                        foreach (KeyValuePair<string, string> file in userReportInfo.UploadTemplatePath)
                        {
                            string identifyName = file.Key;
                            string uploadfile = file.Value;
                            // Keys are upper-cased before being compared with CONFIG and TEMPLATE;
                            // every other key is treated as a culture name.
                            if (identifyName.ToUpper() == UserReportInfo.CONFIG)
                            {
                                // xlsxファイル以外の場合は入力エラー
                                if (Path.GetExtension(uploadfile).ToLower() != ".xlsx")
                                {
                                    // Only .xlsx is accepted for the settings file, compared
                                    // case-insensitively: Rpt_Config.XLSX passes and
                                    // Rpt_Config.xls fails.
                                    throw new ListApplicationException("E92233");
                                }

                                // コンフィグの入力チェックを行う
                                userReportInfo.OutputDir = Path.GetTempPath();
                                // OutputDir on the caller's UserReportInfo is overwritten with the
                                // system temp path and stays that way after the call. The file
                                // object is rebuilt from it, so the reader's file object points at
                                // <temp>/<ReportId>_Config.xlsx and carries the upload paths.
                                this.InitializeConfigFileObject(userReportInfo);
                                this.InitializeConfigReader();
                                this.excelReportConfigReader.RepoData = repoData;
                                // The reader checks the settings file against the same definition
                                // that the template and culture checks use.
                                this.excelReportConfigReader.Read();

                                // エラーリストが0件以上の場合
                                if (this.excelReportConfigReader.ErrorList.Count > 0)
                                {
                                    foreach (string message in this.excelReportConfigReader.ErrorList)
                                    {
                                        result.AddErrorDetails(message);
                                    }

                                    // Returning here skips the remaining entries and the copy
                                    // step. Because no exception is thrown, the catch does not
                                    // roll back, though the finally still removes the backup.
                                    return result;
                                }
                            }
                            else if (identifyName.ToUpper() == UserReportInfo.TEMPLATE)
                            {
                                // テンプレートの入力チェックを行う
                                this.ValidateTemplate(Path.GetFileName(uploadfile), templateName);
                            }
                            else
                            {
                                // 親フォルダパスを取得する
                                string keyPath = this.GetKeyPath(userReportInfo, false);

                                // カルチャファイルの入力チェックを行う
                                this.ValidateCulture(identifyName, Path.GetFileName(uploadfile), keyPath, templateName, tempUpload);
                            }
                        }

                        // カスタムキーのパスを取得する
                        string customizeKeyPath = this.GetKeyPath(userReportInfo, true);

                        // すべてOKの場合、アップロードファイルの上書きを行う
                        List<string> fileList = this.UploadFiles(userReportInfo, customizeKeyPath);
                        // UploadFiles is only reached after every entry has passed its check, so a
                        // failed check never leaves a partial upload. The returned paths are the
                        // key-folder destinations.
                        result.FileList = fileList;

                        if (SystemConfig.LogConfig.DefaultLoggerDebugTrace)
                        {
                            // 登録ファイルをログ出力する
                            foreach (string file in fileList)
                            {
                                this.logger.DebugFormat("Registered File = {0}", file);
                            }
                        }

                        this.logger.Info("ReportCustomizer#RegisterCustomFiles end");

                        return result;
                    }
                    catch (Exception)
                    {
                        // ロールバック再帰的コピー
                        if (!string.IsNullOrEmpty(backupDir))
                        {
                            // Any failure after the backup, including a copy error partway through
                            // UploadFiles, copies the backup back over the key folder before the
                            // exception moves on.
                            this.RollbackCustomizeDir(userReportInfo.ReportId, userReportInfo.CustomizeKey, backupDir);
                        }

                        // A bare throw keeps the original exception for the outer catch, which
                        // decides whether to wrap it.
                        throw;
                    }
                    finally
                    {
                        // ロールバック用ディレクトリ削除
                        this.DeleteBackupDir(backupDir);
                    }
                }
            }
            catch (Exception ex)
            {
                this.logger.Info("ReportCustomizer#RegisterCustomFiles abort");
                this.logger.Log(ex);
                // Same rule as PrepareCustomFiles: list exceptions pass through, and all others
                // become E99006.
                if (ex is BaseListException)
                {
                    throw;
                }
                else
                {
                    throw new ListSystemException(ex, "E99006");
                }
            }
        }

        /// <summary>
        /// 入力チェックを行う。
        /// </summary>
        /// <param name="userReportInfo">ユーザ任意指定帳票情報</param>
        /// <exception cref="ArgumentException">引数例外</exception>
        /// <exception cref="ListApplicationException">アプリケーション例外</exception>
        private void ValidateRegister(UserReportInfo userReportInfo)
        {
            // ユーザ任意指定帳票情報が設定されているかどうか
            if (userReportInfo == null)
            {
                // Besides the report ID rules shared with ValidatePrepare, registration requires a
                // customize key, because uploads are stored in the key folder. It also requires at
                // least one upload, each pointing at an existing file.
                throw new ArgumentException(MessageManager.GetMessage("E92200", Word.UserReportInfo));
            }

            // 帳票IDが空白でないかどうか
            if (!ValidateUtil.ValidateRequired(userReportInfo.ReportId))
            {
                throw new ArgumentException(MessageManager.GetMessage("E92201", Word.UserReportInfo, Word.ReportId));
            }

            // 帳票IDが半角入力であるかどうか
            if (!ValidateUtil.ValidateAllHankaku(userReportInfo.ReportId))
            {
                throw new ArgumentException(MessageManager.GetMessage("E92207", Word.ReportId));
            }

            // 帳票IDが30文字以下であるかどうか
            if (!ValidateUtil.ValidateMaxLength(userReportInfo.ReportId, 30, false))
            {
                throw new ArgumentException(MessageManager.GetMessage("E92231", Word.ReportId));
            }

            // 帳票IDに禁止文字種(ファイル名に使用不可)が使われていないかどうか
            if (!ValidateUtil.ValidateInvalidFilenameChars(userReportInfo.ReportId))
            {
                throw new ArgumentException(MessageManager.GetMessage("E92232", Word.ReportId));
            }

            // カスタムキーが空白でないかどうか
            if (!ValidateUtil.ValidateRequired(userReportInfo.CustomizeKey))
            {
                throw new ArgumentException(MessageManager.GetMessage("E92201", Word.UserReportInfo, Word.CustomizeKey));
            }

            // カスタムキーが半角入力であるかどうか
            if (!ValidateUtil.ValidateAllHankaku(userReportInfo.CustomizeKey))
            {
                throw new ArgumentException(MessageManager.GetMessage("E92207", Word.CustomizeKey));
            }

            // カスタムキーに禁止文字種(ファイルパスでの使用不可)が使われていないかどうか
            if (!ValidateUtil.ValidateInvalidFilePathChars(userReportInfo.CustomizeKey))
            {
                // The key is checked against path characters rather than file-name characters.
                // GetCustomizePath still rejects a key that resolves outside the report folder.
                throw new ArgumentException(MessageManager.GetMessage("E92232", Word.CustomizeKey));
            }

            // ユーザ任意指定帳票アップロードテンプレートファイルから読み込んだアップロード対象の任意指定帳票に付随するテンプレートパスリストが空白でないかどうか
            if (userReportInfo.UploadTemplatePath == null || userReportInfo.UploadTemplatePath.Count == 0)
            {
                throw new ArgumentException(MessageManager.GetMessage("E92208"));
            }

            // アップロードファイルが存在するかどうか
            foreach (KeyValuePair<string, string> file in userReportInfo.UploadTemplatePath)
            {
                string uploadfile = file.Value;
                // Every upload path is checked up front, so a missing file fails before the lock
                // is taken and before any backup is made.
                if (!File.Exists(uploadfile))
                {
                    throw new ArgumentException(MessageManager.GetMessage("E92209", file.Key));
                }
            }
        }

        /// <summary>
        /// 帳票設定ファイル読込クラスを初期化する
        /// </summary>
        private void InitializeConfigReader()
        {
            // The reader is loaded the same way as the writer and must derive from
            // BaseReportConfigReader for the cast to succeed.
            this.excelReportConfigReader = (BaseReportConfigReader)AssemblyLoader.Load(AppSettingsKey.LIBRARY_PATH, "DradeLin.Runtime.Reporting.Axel.dll", "DradeLin.Runtime.Reporting.Axel.UserReport.Customize.CustomReportConfigReader");
            // The reader shares the current file object, so InitializeConfigFileObject has to run
            // before this method.
            this.excelReportConfigReader.FileObject = this.excelFileObject;
        }

        /// <summary>
        /// テンプレートの入力チェックを行う
        /// </summary>
        /// <param name="fileName">ファイル名</param>
        /// <param name="templateName">テンプレート名</param>
        /// <exception cref="ListApplicationException">アプリケーション例外</exception>
        private void ValidateTemplate(string fileName, string templateName)
        {
            // ファイルのbasenameがDLできたファイルのbasenameと等しいかどうか、拡張子がxls,xlsxであるかどうか
            string filebase = Path.GetFileNameWithoutExtension(fileName).ToLower();
            // Both base names are lower-cased, so Sales.XLSX matches a definition naming
            // sales.xls. Only the base name must match; the extension just has to be an accepted
            // spreadsheet extension.
            string templateBase = Path.GetFileNameWithoutExtension(templateName).ToLower();

            // テンプレートファイルのファイルベース名が等しいかどうか
            if (!filebase.Equals(templateBase))
            {
                // ERROR 【E92210】 ファイル名が本手順で取得したテンプレートファイルの名前と一致していません。ダウンロードした名前で再度ファイルをアップロードしてください。
                throw new ListApplicationException("E92210");
            }

            // Excel拡張子ファイルかどうか
            if (!ExcelUtil.IsExcelExtension(fileName))
            {
                // ERROR 【E92211】 Excelファイルオブジェクト拡張子エラー。
                throw new ListApplicationException("E92211");
            }
        }

        /// <summary>
        /// カルチャファイルの入力チェックを行う。
        /// </summary>
        /// <param name="culture">カルチャ</param>
        /// <param name="cultureTempFilename">カルチャファイル名称</param>
        /// <param name="keyPath">キーフォルダパス</param>
        /// <param name="templateName">テンプレートのファイル名</param>
        /// <param name="tempUpload">テンプレートのアップロードファイル名</param>
        /// <exception cref="ListApplicationException">アプリケーション例外</exception>
        private void ValidateCulture(string culture, string cultureTempFilename, string keyPath, string templateName, string tempUpload)
        {
            // ファイルのbasenameがDLできたファイルのbasenameと等しいかどうか、拡張子がxls,xlsxであるかどうか
            string fileBase = Path.GetFileNameWithoutExtension(cultureTempFilename).ToLower();
            // The expected base is built from the definition's template name and the dictionary
            // key. Example: template Sales.xlsx with key en expects sales_en, so SALES_EN.xls
            // passes this check and Sales_fr.xlsx fails with E92212.
            string baseName = Path.GetFileNameWithoutExtension(templateName);
            string cultureBase = string.Format("{0}_{1}", baseName, culture).ToLower();

            // テンプレートファイルのファイルベース名が等しいかどうか
            if (!cultureBase.Equals(fileBase))
            {
                // ERROR 【E92212】 カルチャファイル名が一致しない場合はエラー
                throw new ListApplicationException("E92212", culture);
            }

            string cultureExt = Path.GetExtension(cultureTempFilename).ToLower();
            string templateExt = Path.GetExtension(templateName).ToLower();
            // A culture file must have the same extension as the template. That is the uploaded
            // template's extension when one is sent, and the stored template's extension
            // otherwise. With no stored template, or no key folder yet, the upload is rejected.
            if (string.IsNullOrEmpty(tempUpload))
            {
                // テンプレートのアップロードがなかったら、元のファイルから拡張子をとる。
                string templateidentify = string.Format("{0}.*", baseName);
                // Example without a template upload: if the key folder holds Sales.xls,
                // templateExt becomes .xls, so culture file Sales_en.xlsx fails with E92213 while
                // Sales_en.xls passes.
                string[] files = string.IsNullOrEmpty(keyPath) ? new string[0] : Directory.GetFiles(keyPath, templateidentify);
                if (files.Length == 1)
                {
                    templateExt = Path.GetExtension(files[0]).ToLower();
                }
                else if (files.Length > 1)
                {
                    // ERROR 【E92202】 ユーザ任意指定帳票テンプレートが複数存在します。
                    throw new ListApplicationException("E92202");
                }
                else
                {
                    // ERROR 【E92203】 テンプレートのレイアウト定義ファイルが存在しません。
                    throw new ListSystemException("E92203");
                }
            }
            else
            {
                // テンプレートのアップロードがあったら、アップロードファイルの拡張子をとる。
                templateExt = Path.GetExtension(tempUpload).ToLower();
            }

            // 言語毎ファイルの拡張子とテンプレートファイルの拡張子が等しいかどうか
            if (!cultureExt.Equals(templateExt))
            {
                // ERROR 【E92213】 ファイル形式をテンプレートファイルと合わせてください。
                throw new ListApplicationException("E92213");
            }
        }

        /// <summary>
        /// ファイルのアップロード
        /// </summary>
        /// <param name="userReportInfo">ユーザ任意指定帳票情報</param>
        /// <param name="keyPath">カスタムキーのパス</param>
        /// <returns>ファイルリスト</returns>
        private List<string> UploadFiles(UserReportInfo userReportInfo, string keyPath)
        {
            // ファイルリスト
            List<string> fileList = new List<string>();

            // アップロードファイル分ループ
            foreach (KeyValuePair<string, string> file in userReportInfo.UploadTemplatePath)
            {
                // アップロードファイルのチェック
                string keyname = file.Key.ToUpper();
                string uploadfile = file.Value;
                // The destination is keyPath plus the upload's bare file name, whose base name the
                // validators have already checked for templates and cultures.
                string uploadfileName = Path.GetFileName(uploadfile);

                // フォルダパスにコピー
                string copyTo = Path.Combine(keyPath, uploadfileName);

                // Settings and template uploads first remove every stored file sharing their base
                // name. Example: uploading Sales.xlsx over a stored Sales.xls deletes Sales.xls,
                // so GetTemplate later finds one match instead of throwing E92202. Culture files
                // are copied straight over a same-named file.
                if (keyname.Equals(UserReportInfo.CONFIG) || keyname.Equals(UserReportInfo.TEMPLATE))
                {
                    // コンフィグファイル、テンプレートは、パスを一回削除する。
                    string templateidentify = string.Format("{0}.*", Path.GetFileNameWithoutExtension(uploadfileName));
                    string[] files = Directory.GetFiles(keyPath, templateidentify);
                    foreach (string delfile in files)
                    {
                        FileUtil.Delete(delfile, null, Word.UserCustomFile);
                    }
                }

                FileUtil.Copy(uploadfile, copyTo, null, Word.UserCustomFile, true);
                // Destinations are recorded in the dictionary's enumeration order and become the
                // registration result.
                fileList.Add(copyTo);
            }

            return fileList;
        }

        /// <summary>ユーザ任意指定帳票キー一覧を返します。帳票ID日本語はありません。</summary>
        /// <param name="projId">プロジェクトID</param>
        /// <param name="reportId">帳票ID</param>
        /// <returns>ユーザ任意指定帳票キー一覧</returns>
        /// <exception cref="ListSystemException">システム例外</exception>
        public List<string> GetCustomizedReportKeyList(string projId, string reportId)
        {
            // The required-ID check below sits outside the try, so its ArgumentException is not
            // wrapped. No lock is taken; the listing reflects the folder as it is at that moment.
            this.logger.Info("ReportCustomizer#GetCustomizedReportKeyList start");
            this.logger.DebugFormat("Project Id = {0}, Report Id = {1}", projId, reportId);

            // 帳票IDの必須チェック
            if (string.IsNullOrEmpty(reportId))
            {
                // ERROR 【E92200】 {0}が指定されていません。指定してください。
                throw new ArgumentException(MessageManager.GetMessage("E92200", Word.ReportId));
            }

            try
            {
                // 帳票出力に使用するプロジェクトIDをスレッド単位でクリアし、引数で指定されたプロジェクトIDに設定する。
                if (!string.IsNullOrEmpty(projId))
                {
                    ThreadLocalStorage.PROJECT_ID = projId;
                }

                // プロジェクトコンフィグを取得する
                ProjectConfigManager.GetProjectConfig();

                // A null key makes GetCustomizePath return the report folder itself, whose
                // subfolders are the keys.
                string reportPath = this.GetCustomizePath(reportId, null);

                // キー一覧用パス存在チェック
                if (!Directory.Exists(reportPath))
                {
                    // A report with no customizations yields an empty list rather than an error.
                    return new List<string>();
                }

                string[] customizeKeys = Directory.GetDirectories(reportPath);

                List<string> retList = new List<string>();
                foreach (string customizeKeyPath in customizeKeys)
                {
                    // Hidden subfolders are left out, so only visible key folders are returned, by
                    // folder name.
                    DirectoryInfo customizeKey = new DirectoryInfo(customizeKeyPath);

                    // 隠されたファイル属性を持たない場合
                    if ((customizeKey.Attributes & FileAttributes.Hidden) == 0)
                    {
                        retList.Add(customizeKey.Name);
                    }
                }

                this.logger.DebugFormat("Customize Keys = {0}", string.Join(",", retList.ToArray()));
                this.logger.Info("ReportCustomizer#GetCustomizedReportKeyList end");
                return retList;
            }
            catch(Exception ex)
            {
                this.logger.Info("ReportCustomizer#GetCustomizedReportKeyList abort");
                this.logger.Log(ex);
                // Unlike DeleteCustomizedReport, failures here propagate, wrapped as E99006 unless
                // they are already list exceptions.
                if (ex is BaseListException)
                {
                    throw;
                }
                else
                {
                    throw new ListSystemException(ex, "E99006");
                }
            }
        }

        /// <summary>ユーザ任意指定帳票キー一覧を返します。帳票ID日本語はありません。</summary>
        /// <param name="reportId">帳票ID</param>
        /// <returns>ユーザ任意指定帳票キー一覧</returns>
        /// <exception cref="ListSystemException">システム例外</exception>
        public List<string> GetCustomizedReportKeyList(string reportId)
        {
            // Passing null leaves the thread's current project ID in place.
            return this.GetCustomizedReportKeyList(null, reportId);
        }

        /// <summary>ユーザ任意指定帳票定義を削除します。</summary>
        /// <param name="projId">プロジェクトID</param>
        /// <param name="reportId">帳票ID</param>
        /// <param name="customKey">カスタムキー</param>
        /// <returns>ユーザ任意指定帳票定義削除結果</returns>
        /// <exception cref="ListSystemException">システム例外</exception>
        public bool DeleteCustomizedReport(string projId, string reportId, string customKey)
        {
            // Only the empty-report-ID check throws to the caller. Every failure inside the try,
            // including a refused lock, is logged and turned into false.
            this.logger.Info("ReportCustomizer#DeleteCustomizedReport start");
            this.logger.DebugFormat("Project Id = {0}, Report Id = {1}, Custom Key = {2}", projId, reportId, customKey);

            // 帳票IDの必須チェック
            if (string.IsNullOrEmpty(reportId))
            {
                // ERROR 【E92200】 {0}が指定されていません。指定してください。
                throw new ArgumentException(MessageManager.GetMessage("E92200", Word.ReportId));
            }

            try
            {
                // 帳票出力に使用するプロジェクトIDをスレッド単位でクリアし、引数で指定されたプロジェクトIDに設定する。
                if (!string.IsNullOrEmpty(projId))
                {
                    ThreadLocalStorage.PROJECT_ID = projId;
                }

                // プロジェクトコンフィグを取得する
                ProjectConfigManager.GetProjectConfig();
                // An empty customKey also passes through to GetCustomizePath, which then returns
                // the report folder. Backup and delete therefore act on the whole report folder,
                // including all its keys.
                using (RepositoryFileLock lockObject = RepositoryFileLock.Create(projId, reportId, customKey, 10000d))
                {
                    if (!lockObject.GetLock())
                    {
                        throw new ListApplicationException("E92229");
                    }

                    string backupDir = null;
                    try
                    {
                        // 削除前にバックアップを作成する
                        backupDir = this.BackupCustomizeDir(reportId, customKey);

                        // 削除処理
                        this.DoDeleteCustomizedReport(reportId, customKey);
                        this.logger.Info("ReportCustomizer#DeleteCustomizedReport end");
                        return true;

                    }
                    catch (Exception)
                    {
                        // 復元処理
                        if (!string.IsNullOrEmpty(backupDir))
                        {
                            // The backup is copied back over the target path before rethrowing,
                            // and the outer catch then returns false.
                            this.RollbackCustomizeDir(reportId, customKey, backupDir);
                        }

                        throw;
                    }
                    finally
                    {
                        // バックアップ用ディレクトリ削除
                        this.DeleteBackupDir(backupDir);
                    }
                }
            }
            catch (Exception ex)
            {
                this.logger.Info("ReportCustomizer#DeleteCustomizedReport abort");
                this.logger.Log(ex);
                // Callers only learn true or false; the cause is written to the log.
                return false;
            }
        }

        /// <summary>
        /// ユーザ任意指定帳票定義を削除します。
        /// </summary>
        /// <param name="reportId">帳票ID</param>
        /// <param name="customKey">カスタムキー</param>
        internal void DoDeleteCustomizedReport(string reportId, string customKey)
        {
            // The path comes from GetCustomizePath, so an empty key targets the whole report
            // folder.
            string reportPath = this.GetCustomizePath(reportId, customKey);

            this.logger.DebugFormat("Delete Path = {0}", reportPath);

            // A missing folder is not an error: nothing is done and DeleteCustomizedReport still
            // returns true. Contents are removed first, because Directory.Delete without the
            // recursive flag throws IOException on a non-empty directory.
            if (Directory.Exists(reportPath))
            {
                // ユーザ任意指定帳票ディレクトリ配下のファイルを削除する
                FileUtil.DeleteDir(reportPath, string.Empty, Word.UserCustomFolder, true);

                // ユーザ任意指定帳票ディレクトリを削除する
                Directory.Delete(reportPath);
            }
        }

        /// <summary>ユーザ任意指定帳票定義を削除します。</summary>
        /// <param name="reportId">帳票ID</param>
        /// <param name="customKey">カスタムキー</param>
        /// <returns>ユーザ任意指定帳票定義削除結果</returns>
        /// <exception cref="ListSystemException">システム例外</exception>
        public bool DeleteCustomizedReport(string reportId, string customKey)
        {
            // Same as the three-argument overload, with a null project ID, so the thread's current
            // project ID is used.
            return this.DeleteCustomizedReport(null, reportId, customKey);
        }

        /// <summary>
        /// ロールバック対応 ディレクトリバックアップ
        /// </summary>
        /// <param name="reportId">帳票ID</param>
        /// <param name="customizeKey">カスタムキー</param>
        /// <returns>バックアップディレクトリ</returns>
        private string BackupCustomizeDir(string reportId, string customizeKey)
        {
            // The backup folder name joins a millisecond timestamp, the project ID, the report ID
            // and, when given, the key with underscores, e.g. <timestamp>_<project>_R01_K1. The
            // timestamp separates backups taken at different times.
            string targetPath = this.GetCustomizePath(reportId, customizeKey);

            StringBuilder sb = new StringBuilder();
            sb.Append(DateTime.Now.ToString("yyyyMMddHHmmssfff"));
            sb.AppendFormat("_{0}", ProjectConfigManager.ProjectId);
            sb.AppendFormat("_{0}", reportId);

            // With an empty key the name ends at the report ID, matching a backup of the whole
            // report folder.
            if (!string.IsNullOrEmpty(customizeKey))
            {
                sb.AppendFormat("_{0}", customizeKey);
            }

            // 対象ディレクトリが存在するか
            if (Directory.Exists(targetPath))
            {
                // project/work以下のバックアップディレクトリへ再帰的にコピー
                string projectsRootPath = PathUtilWrapper.GetDirPath(AppSettingsKey.PROJECT_ROOT_PATH, PJPath.PROJECT_DIR);
                // Backups are placed in the work directory under the projects root, not next to
                // the key folder.
                string workPath = Path.Combine(projectsRootPath, PJPath.PROJECT_ROOT_WORK_DIR);
                string backupPath = Path.Combine(workPath, sb.ToString());
                FileUtil.CopyDirectory(targetPath, backupPath, string.Empty, Word.Backup, Word.Make, false);
                return backupPath;
            }

            // Null signals that there was nothing to back up; callers then skip rollback, and
            // cleanup returns at once.
            return null;
        }

        /// <summary>
        /// ディレクトリのロールバック
        /// </summary>
        /// <param name="reportId">帳票ID</param>
        /// <param name="customizeKey">カスタムキー</param>
        /// <param name="backupDir">バックアップディレクトリ</param>
        private void RollbackCustomizeDir(string reportId, string customizeKey, string backupDir)
        {
            // ロールバック先ディレクトリ
            string targetPath = this.GetCustomizePath(reportId, customizeKey);

            // バックアップ落しこみ
            FileUtil.CopyDirectory(backupDir, targetPath, string.Empty, Word.Backup, Word.Restore, true);
        }

        /// <summary>
        /// カスタマイズディレクトリ配下の帳票ID・カスタムキーのパスを取得する
        /// </summary>
        /// <param name="reportId">帳票ID</param>
        /// <param name="customizeKey">カスタムキー</param>
        /// <returns>帳票ID(カスタムキー指定時はカスタムキー)のパス</returns>
        /// <exception cref="ArgumentException">引数例外</exception>
        private string GetCustomizePath(string reportId, string customizeKey)
        {
            // The layout is <ProjectPath>/<custom layout dir>/<reportId>/<customizeKey>. Each
            // level is checked with IsSubPath, so values such as .. or an absolute path, which
            // Path.Combine would let climb out or replace the parent, are rejected with E92232.
            string customPath = Path.Combine(ProjectConfigManager.ProjectPath, PJPath.PROJECT_SERVER_CUSTOM_LAYOUT);
            string reportPath = Path.Combine(customPath, reportId);
            if (!IsSubPath(customPath, reportPath))
            {
                throw new ArgumentException(MessageManager.GetMessage("E92232", Word.ReportId));
            }

            // A null or empty key returns the report folder, which is what key listing and
            // whole-report delete or backup use.
            if (string.IsNullOrEmpty(customizeKey))
            {
                return reportPath;
            }

            string keyPath = Path.Combine(reportPath, customizeKey);
            if (!IsSubPath(reportPath, keyPath))
            {
                throw new ArgumentException(MessageManager.GetMessage("E92232", Word.CustomizeKey));
            }

            return keyPath;
        }

        /// <summary>
        /// パスが基底ディレクトリ配下にあるかどうかを判定する
        /// </summary>
        /// <param name="baseDir">基底ディレクトリ</param>
        /// <param name="path">判定対象パス</param>
        /// <returns>配下にある場合true</returns>
        private static bool IsSubPath(string baseDir, string path)
        {
            // A single trailing separator is forced onto the base so that a sibling such as
            // custom2 does not count as inside custom. The base itself, for example reportId ".",
            // fails because its full path lacks the trailing separator. The comparison ignores
            // case.
            string basePath = Path.GetFullPath(baseDir).TrimEnd(Path.DirectorySeparatorChar, Path.AltDirectorySeparatorChar) + Path.DirectorySeparatorChar;
            return Path.GetFullPath(path).StartsWith(basePath, StringComparison.OrdinalIgnoreCase);
        }

        /// <summary>
        /// ディレクトリバックアップ後始末
        /// </summary>
        /// <param name="backupDir">ロールバック用ディレクトリ</param>
        private void DeleteBackupDir(string backupDir)
        {
            // Null means no backup was made, which is normal for a key folder that did not exist
            // yet.
            if (string.IsNullOrEmpty(backupDir))
            {
                return;
            }

            try
            {
                // Read-only flags are cleared first so that the deletes below can remove copied
                // read-only files.
                FileUtil.ClearReadOnlyRecursive(backupDir, string.Empty, Word.Backup);
                FileUtil.DeleteDir(backupDir, string.Empty, Word.Backup, true);
                // The recursive delete removes whatever the helper left, including the backup
                // folder itself.
                Directory.Delete(backupDir, true);
            }
            catch (Exception)
            {
                // Failures are only logged because this runs in finally blocks, where an exception
                // would replace the result or the exception already leaving the caller.
                this.logger.Warn(MessageManager.GetMessage("E60003", Word.Backup, string.Empty, Word.Delete));
            }
        }
    }
}
