/*
 * Runs the data-editing stage of report output. It sends each record to up to three kinds of edit
 * plugins: CSV editing, Excel expansion (Excel or PDF), and user CSV processing (UcxCreateCsv). It
 * then closes their output files and records the results in the shared runtime data. The
 * constructor must run first: it fixes which kinds run, creates the output directories and
 * resolves transfer column numbers. Edit then either streams records through DefaultEdit or hands
 * each report to the plugins' CustomizeEdit. Edit always ends in CloseDataEditPlugin, which reads
 * the shared file-object fields and the error flag set during editing.
 */
using System;
using System.Collections.Generic;
using System.Data;
using System.IO;
using System.Linq;

using DradeLin.Common;
using DradeLin.Common.Consts;
using DradeLin.Common.Consts.Enums;
using DradeLin.Common.Configuration.Server.Azure;
using DradeLin.Common.Exceptions;
using DradeLin.Common.Log;
using DradeLin.Common.Resources;
using DradeLin.Common.Util;
using DradeLin.Common.DataModel;
using DradeLin.Runtime.Cybelor.Edit.Csv;
using DradeLin.Runtime.Cybelor.Edit.Ex;
using DradeLin.Runtime.Cybelor.Model;
using DradeLin.Runtime.Cybelor.Model.Input;
using DradeLin.Runtime.Cybelor.Model.Output;
using DradeLin.Runtime.Cybelor.Plugin;

namespace DradeLin.Runtime.Cybelor.Edit
{
    /// <summary>
    /// Use one instance per run: the plugin caches, file objects and page lists build up across one
    /// Edit call and are never reset.
    /// </summary>
    internal class ListDataEditor
    {
        #region 変数
        //共通情報
        private CommonRuntimeData common;
        private ILogger logger = LoggerFactory.GetLogger(typeof(ListDataEditor).FullName, false);

        //プラグインインスタンスコンテナ
        protected ListPluginFactoryContainer pluginContainer
        {
            // The getter is private, so only this class reads the container, while the protected
            // setter lets a subclass replace it.
            private get;
            set;
        }
        /// <summary>
        /// Each cache keeps one plugin per report, so all data objects of the same report reuse the
        /// plugin created for the first of them.
        /// </summary>
        private Dictionary<string, BaseCsvEditPlugin> csvPluginDic; // Key = ReportId
        private Dictionary<string, BaseDataEditExPlugin> exPluginDic; // Key = ReportId
        private Dictionary<string, BaseUcxCsvEditPlugin> ucxPluginDic; // Key = ReportId

        /// <summary>
        /// The CSV and UCX plugins share one file object. A new plugin is given whatever the
        /// previous one left here, and the field is replaced with the plugin's FileObject after
        /// Init or CustomizeEdit. It is closed once, in CloseCsvFileObject.
        /// </summary>
        private BaseReportFileObject csvFileObject;
        private BaseReportFileObject excelFileObject;

        //処理フラグ
        private bool execCsvEdit;
        /// <summary>
        /// Like execCsvEdit, these flags are fixed in the constructor and gate both plugin creation
        /// and record dispatch. When a flag is false, the matching Get method returns null.
        /// </summary>
        private bool execExEdit;
        private bool execUcxEdit;

        //エラー情報
        private bool editErrorOccurred;

        //ページ並び替え情報
        private List<PageInfo> pageInfoList;
        /// <summary>
        /// Taken from the plugin of the first report seen when ExcelMultiFormSort is on, and passed
        /// with pageInfoList to the sheet sort at close time.
        /// </summary>
        private List<string> breakItemIdList;
        #endregion

        #region コンストラクタ
        /// <summary>
        /// コンストラクタ
        /// </summary>
        /// <param name="common"></param>
        public ListDataEditor(CommonRuntimeData common, ListPluginFactoryContainer pluginContainer)
        {
            this.common = common;
            this.pluginContainer = pluginContainer;

            this.csvPluginDic = new Dictionary<string, BaseCsvEditPlugin>();
            this.exPluginDic = new Dictionary<string, BaseDataEditExPlugin>();
            this.ucxPluginDic = new Dictionary<string, BaseUcxCsvEditPlugin>();

            pageInfoList = new List<PageInfo>();
            breakItemIdList = new List<string>();

            // CSV editing runs when a form prints to CSV outside the UcxCreateCsv mode, or when
            // any form is in BATCH mode. It is skipped when the caller already supplies a
            // finished CSV through LcInputCsvFilePath.
            this.execCsvEdit = this.common.InputData.PrintInfoList.Exists(r =>
                (r.PrintDiv == PrintDiv.CSV && r.RuntimeMode != RuntimeMode.UcxCreateCsv) || r.RuntimeMode == RuntimeMode.BATCH) &&
                (this.common.InputData.ListCreatorInfo == null || string.IsNullOrEmpty(this.common.InputData.ListCreatorInfo.LcInputCsvFilePath));
            // Excel expansion runs only for Excel or PDF prints whose mode is ExcelExpansion; a
            // CSV print in that mode does not enable it.
            this.execExEdit = this.common.InputData.PrintInfoList.Exists(r =>
                (r.PrintDiv == PrintDiv.Excel || r.PrintDiv == PrintDiv.Pdf) &&
                r.RuntimeMode == RuntimeMode.ExcelExpansion);
            this.execUcxEdit = this.common.InputData.PrintInfoList.Exists(r =>
                r.RuntimeMode == RuntimeMode.UcxCreateCsv);

            #region 出力先ディレクトリ作成
            // The report output directory is created whatever the print settings, before any
            // plugin exists.
            string reportOutputDir = BaseDataEditPlugin.GetReportOutputDir(common);
            FileUtil.CreateDir(reportOutputDir, "", Word.ReportOutputDir);

            //Csv
            if (execCsvEdit)
            {
                string csvOutputDir = BaseDataEditPlugin.GetCsvOutputDir();
                FileUtil.CreateDir(csvOutputDir, "", Word.CsvOutputDir);

                // A ListCreatorInfo is created when absent so that the CSV path and close logic
                // can read its properties without a null check on this branch.
                if(this.common.InputData.ListCreatorInfo == null) 
                {
                    this.common.InputData.ListCreatorInfo = new Runtime.Cybelor.Model.Input.ListCreatorInfo();
                }
            }

            //Ucx用Csv
            if (execUcxEdit)
            {
                // UCX output is written to the same CSV output directory as normal CSV editing.
                string csvOutputDir = BaseDataEditPlugin.GetCsvOutputDir();
                FileUtil.CreateDir(csvOutputDir, "", Word.CsvOutputDir);
            }
            #endregion

            #region Transのdetail取得
            // Resolves QueryColumnNo for Data and Scala transfers up front, so the plugins can
            // read columns by number while records stream.
            foreach (ReportRepository reportRepository in this.common.RepositoryData.ReportRepositoryList)
            {
                // QueryColumnNo is written into the repository row itself, so the plugins later
                // read the resolved number from the same row.
                foreach (ReportRepository.DataTransferRow trans in reportRepository.DataTransfer)
                {
                    // Only Data and Scala transfers need a column number, so every other transfer
                    // type is left as it is.
                    if (trans.TransferType == TransferType.Data || trans.TransferType == TransferType.Scala)
                    {
                        //CsvConvertで必要のない場合は省く
                        if(!this.common.InputData.PrintInfoList.Any(p=>p.RuntimeMode == RuntimeMode.BATCH))
                        {
                            //CSVに必要のない場合は省く
                            if (!this.common.InputData.PrintInfoList.Any(p => p.RuntimeMode == RuntimeMode.UcxCreateCsv))
                            {
                                //通常モードに必要のない場合かつイベントのないトランスは省く
                                if(!this.common.InputData.PrintInfoList.Any(p=>p.RuntimeMode == RuntimeMode.None) &&
                                   string.IsNullOrEmpty(trans.EventId))
                                    continue;
                            }

                        }
                        
                        // Transfers without an EventId are resolved unless the first check skipped
                        // them; transfers with an EventId are resolved only when some print uses
                        // ExcelExpansion. Example: with only an ExcelExpansion print, an
                        // empty-EventId transfer is skipped above, while one with an EventId is
                        // resolved here. With only a None-mode print, the empty-EventId transfer
                        // is resolved and the EventId one is not.
                        if(this.common.InputData.PrintInfoList.Any(p => p.RuntimeMode == RuntimeMode.ExcelExpansion) ||
                           string.IsNullOrEmpty(trans.EventId))
                        {
                            ReportRepository.DataSourceDataTable dataSourceTable = reportRepository.DataSource;
                            // The data source is matched by the transfer's DataSourceId;
                            // GetColumnNo then branches on its type.
                            ReportRepository.DataSourceRow dataSource = dataSourceTable.FirstOrDefault(r => r.DataSourceId == trans.DataSourceId);
                            trans.QueryColumnNo = GetColumnNo(dataSource, trans);
                        }

                    }
                }
            }

            #endregion
        }
        #endregion

        #region Editメソッド
        /// <summary>
        /// Editメソッド
        /// </summary>
        public void Edit()
        {
            // Reset so a fresh run starts as successful; the close methods use this flag to decide
            // whether to publish results.
            this.editErrorOccurred = false;
            try
            {
                // A null CustomizeEdit is treated as false, so only an explicit true selects the
                // customised path.
                if (this.common.InputData.CustomizeEdit == null || !this.common.InputData.CustomizeEdit.Value)
                {
                    //通常編集処理
                    this.DefaultEdit();
                }
                else
                {
                    //カスタマイズ編集処理
                    this.CustomizeEdit();
                }

            }
            catch
            {
                // Set before rethrowing so the finally block closes the files in error mode and
                // adds no output results.
                this.editErrorOccurred = true;
                throw;
            }
            finally
            {
                // Runs after both success and failure, so plugin files are always closed.
                this.CloseDataEditPlugin();
            }
        }
        #endregion

        #region 通常編集処理
        /// <summary>
        /// 通常編集処理
        /// </summary>
        private void DefaultEdit()
        {
            // Report IDs in order of first appearance; a report's position here becomes its
            // ReportIndex for page sorting.
            List<string> reportIdList = new List<string>();
            int index = 0;
            bool isSort = this.common.InputData.ExcelMultiFormSort == true;
            while (this.common.DataObjectContainer.HasNext())
            {
                // Each plugin is fetched per data object: the fetch sets its DataObject, runs Init
                // for a main data object and may write an empty detail row, all before the records
                // are read.
                DataObject dataObject = this.common.DataObjectContainer.Next();

                //Csvファイルあり(通常編集,全角変換モード)
                BaseCsvEditPlugin csvEditPlugin = this.GetDataEditPlugin(dataObject);
                //DataEditExPluginあり(Excel拡張モード)
                BaseDataEditExPlugin exEditPlugin = this.GetDataEditExPlugin(dataObject);
                //ユーザCSV編集プラグインあり(CSV加工モード)
                BaseUcxCsvEditPlugin ucxCsvEditPlugin = this.GetUcxDataEditPlugin(dataObject);
                
                // Each record is offered to every enabled plugin, and each plugin processes it
                // only when the data object is its main data. When a flag is true the plugin was
                // created, so it is not null here.
                while (dataObject.Read())
                {
                    //通常編集処理
                    if (this.execCsvEdit)
                    {
                        if (csvEditPlugin.IsLcMainData(dataObject))
                        {
                            csvEditPlugin.ProcRecord();
                        }
                    }

                    //Excel拡張編集処理
                    if (this.execExEdit)
                    {
                        if (exEditPlugin.IsExMainData(dataObject))
                        {
                            exEditPlugin.ProcRecord();
                        }
                    }

                    //CSV加工
                    if (this.execUcxEdit)
                    {
                        if (ucxCsvEditPlugin.IsUcxMainData(dataObject))
                        {
                            // index counts UCX records across all data objects, so only the very
                            // first UCX record of the run gets IsFirstExecuteForm = true.
                            ucxCsvEditPlugin.IsFirstExecuteForm = (index == 0 ? true : false);
                            ucxCsvEditPlugin.ProcRecord();
                            index++;
                        }
                    }
                }
                // Page information is collected only after all records of this data object are
                // read, because the plugin builds its page list while processing them.
                if (this.execExEdit)
                {
                    if(exEditPlugin.IsExMainData(dataObject))
                    {
                        if(isSort)
                        {
                            string reportId = dataObject.DataInfo.ReportId;
                            if(reportIdList.Count == 0)
                            {
                                // The break item list is taken only from the first report handled,
                                // and the sort later uses it for all reports.
                                breakItemIdList = exEditPlugin.breakItemIdList;
                            }
                            if(!reportIdList.Contains(reportId))
                            {
                                reportIdList.Add(reportId);
                            }
                            // Every page in the plugin's list is stamped with this report's
                            // position. Example: reports A then B give A index 0 and B index 1,
                            // and a later data object of A stamps 0 again.
                            exEditPlugin.pageInfoList.ForEach(p => p.ReportIndex = reportIdList.IndexOf(reportId));
                            foreach(PageInfo pageInfo in exEditPlugin.pageInfoList)
                            {
                                if(pageInfo.ReportIndex == reportIdList.IndexOf(reportId))
                                {
                                    // A page is added once per report and page name, so pages that
                                    // a reused plugin reports again for a later data object of the
                                    // same report are not duplicated.
                                    if (this.pageInfoList.Count(p => p.ReportIndex == pageInfo.ReportIndex && p.PageName == pageInfo.PageName) == 0)
                                    {
                                        this.pageInfoList.Add(pageInfo);
                                    }
                                }
                            }
                        }
                    }
               }
            }
        }
        #endregion

        #region カスタマイズ編集処理
        /// <summary>
        /// カスタマイズ編集処理
        /// </summary>
        private void CustomizeEdit()
        {
            // Counts reports that have a UCX plugin, so IsFirstExecuteForm is true only for the
            // first such report.
            int index = 0;
            //ReportIDごとに処理
            foreach (ReportRepository reportRepository in this.common.RepositoryData.ReportRepositoryList)
            {
                // The report ID is taken from the first Basical row. The string overload is used,
                // so the plugin gets no DataObject and no Init call here; its own CustomizeEdit
                // does the work.
                BaseCsvEditPlugin csvEditPlugin = this.GetDataEditPlugin(reportRepository.Basical[0].ReportId);
                if (csvEditPlugin != null)
                {
                    csvEditPlugin.CustomizeEdit();
                    // The file object is read after CustomizeEdit, so the next report's plugin
                    // receives the one this plugin left.
                    this.csvFileObject = csvEditPlugin.FileObject;
                }

                BaseDataEditExPlugin exEditPlugin = this.GetDataEditExPlugin(reportRepository.Basical[0].ReportId);
                if (exEditPlugin != null)
                {
                    exEditPlugin.CustomizeEdit();
                    this.excelFileObject = exEditPlugin.FileObject;
                }

                BaseUcxCsvEditPlugin ucxCsvEditPlugin = this.GetUcxDataEditPlugin(reportRepository.Basical[0].ReportId);
                if (ucxCsvEditPlugin != null)
                {
                    ucxCsvEditPlugin.IsFirstExecuteForm = (index == 0 ? true : false);
                    ucxCsvEditPlugin.CustomizeEdit();
                    // The UCX plugin shares csvFileObject with the CSV plugin. When both exist for
                    // a report, the UCX plugin's object is the one kept.
                    this.csvFileObject = ucxCsvEditPlugin.FileObject;
                    index++;
                }
            }
        }
        #endregion

        #region プラグインインスタンス取得メソッド
        /// <summary>
        /// 通常編集のプラグインインスタンス取得メソッド
        /// </summary>
        /// <param name="reportId">帳票ID</param>
        /// <returns>通常編集のプラグインインスタンス</returns>
        private BaseCsvEditPlugin GetDataEditPlugin(string reportId)
        {
            // Null signals "not enabled"; the DataObject overload and CustomizeEdit both test for
            // it.
            if (!this.execCsvEdit) return null;

            BaseCsvEditPlugin csvEditPlugin = null;

            //プラグインインスタンスを再利用
            if (this.csvPluginDic.ContainsKey(reportId))
            {
                csvEditPlugin = this.csvPluginDic[reportId];
                return csvEditPlugin;
            }

            //プラグインクラスのインスタンス作成
            csvEditPlugin = this.pluginContainer.CreateDataEditPlugin(reportId);
            // A newly created plugin gets the current shared file object: null for the first
            // plugin, otherwise whatever an earlier plugin left after Init or CustomizeEdit.
            csvEditPlugin.FileObject = this.csvFileObject;
            this.csvPluginDic.Add(reportId, csvEditPlugin);

            return csvEditPlugin;
        }
        /// <summary>
        /// 通常編集のプラグインインスタンス取得メソッド
        /// </summary>
        /// <param name="dataObject">帳票データ情報</param>
        /// <returns>通常編集のプラグインインスタンス</returns>
        private BaseCsvEditPlugin GetDataEditPlugin(DataObject dataObject)
        {
            string reportId = dataObject.DataInfo.ReportId;

            //プラグインクラスのインスタンス取得
            BaseCsvEditPlugin csvEditPlugin = this.GetDataEditPlugin(reportId);
            if (csvEditPlugin != null)
            {
                //編集プラグインに帳票データ情報をセットする
                csvEditPlugin.DataObject = dataObject;

                // Init runs on every fetch whose data object is this plugin's main data, not only
                // on creation, and the shared field then takes the plugin's resulting FileObject.
                if (csvEditPlugin.IsLcMainData(dataObject))
                {
                    csvEditPlugin.Init();
                    this.csvFileObject = csvEditPlugin.FileObject;
                }

                //1レコード1ファイル出力マスタ明細情報がなくても処理用に１レコード空の明細行データを作成する
                if (this.common.ResultData.LcMultiNodDataReportIdList.Contains(reportId))
                {
                    // Reports listed in LcMultiNodDataReportIdList get one empty detail row on
                    // each fetch, including for non-main data objects, so processing has a row
                    // even without master detail data.
                    csvEditPlugin.Write(new List<object>());
                }
            }

            return csvEditPlugin;
        }

        /// <summary>
        /// Excel拡張編集のプラグインインスタンス取得メソッド
        /// </summary>
        /// <param name="reportId">帳票ID</param>
        /// <returns>Excel拡張編集のプラグインインスタンス</returns>
        private BaseDataEditExPlugin GetDataEditExPlugin(string reportId)
        {
            if (!this.execExEdit) return null;

            BaseDataEditExPlugin dataEditExPlugin = null;

            //プラグインインスタンスを再利用
            if (this.exPluginDic.ContainsKey(reportId))
            {
                dataEditExPlugin = this.exPluginDic[reportId];
                return dataEditExPlugin;
            }

            //プラグインクラスのインスタンス作成
            dataEditExPlugin = this.pluginContainer.CreateDataEditExPlugin(reportId);
            // The Excel file object is handed forward between expansion plugins in the same way as
            // the CSV one.
            dataEditExPlugin.FileObject = this.excelFileObject;
            this.exPluginDic.Add(reportId, dataEditExPlugin);

            return dataEditExPlugin;
        }
        /// <summary>
        /// Excel拡張編集のプラグインインスタンス取得メソッド
        /// </summary>
        /// <param name="dataObject">帳票データ情報</param>
        /// <returns>Excel拡張編集のプラグインインスタンス</returns>
        private BaseDataEditExPlugin GetDataEditExPlugin(DataObject dataObject)
        {
            string reportId = dataObject.DataInfo.ReportId;

            //プラグインクラスのインスタンス取得
            BaseDataEditExPlugin dataEditExPlugin = this.GetDataEditExPlugin(reportId);
            if (dataEditExPlugin != null)
            {
                //編集プラグインに帳票データ情報をセットする
                dataEditExPlugin.DataObject = dataObject;

                // Init and the file-object capture run only for the plugin's main data; other data
                // objects just become the plugin's DataObject.
                if (dataEditExPlugin.IsExMainData(dataObject))
                {
                    dataEditExPlugin.Init();
                    this.excelFileObject = dataEditExPlugin.FileObject;
                }
            }

            return dataEditExPlugin;
        }

        /// <summary>
        /// ユーザCSV加工編集のプラグインインスタンス取得メソッド
        /// </summary>
        /// <param name="reportId">帳票ID</param>
        /// <returns>ユーザCSV加工編集のプラグインインスタンス</returns>
        private BaseUcxCsvEditPlugin GetUcxDataEditPlugin(string reportId)
        {
            if (!this.execUcxEdit) return null;

            BaseUcxCsvEditPlugin dataEditUcxPlugin = null;

            //プラグインインスタンスを再利用
            if (this.ucxPluginDic.ContainsKey(reportId))
            {
                dataEditUcxPlugin = this.ucxPluginDic[reportId];
                return dataEditUcxPlugin;
            }

            //プラグインクラスのインスタンス作成
            dataEditUcxPlugin = this.pluginContainer.CreateUcxDataEditPlugin(reportId);
            // The UCX plugin is seeded from csvFileObject, the same field the CSV plugin uses, not
            // from a separate UCX object.
            dataEditUcxPlugin.FileObject = this.csvFileObject;
            this.ucxPluginDic.Add(reportId, dataEditUcxPlugin);

            return dataEditUcxPlugin;
        }
        /// <summary>
        /// Same steps as the CSV overload: set DataObject, Init for main UCX data, then add an
        /// empty detail row for listed reports.
        /// </summary>
        private BaseUcxCsvEditPlugin GetUcxDataEditPlugin(DataObject dataObject)
        {
            string reportId = dataObject.DataInfo.ReportId;

            //プラグインクラスのインスタンス取得
            BaseUcxCsvEditPlugin ucxCsvEditPlugin = this.GetUcxDataEditPlugin(reportId);
            if (ucxCsvEditPlugin != null)
            {
                //編集プラグインに帳票データ情報をセットする
                ucxCsvEditPlugin.DataObject = dataObject;

                if (ucxCsvEditPlugin.IsUcxMainData(dataObject))
                {
                    ucxCsvEditPlugin.Init();
                    this.csvFileObject = ucxCsvEditPlugin.FileObject;
                }

                //1レコード1ファイル出力マスタ明細情報がなくても処理用に１レコード空の明細行データを作成する
                if (this.common.ResultData.LcMultiNodDataReportIdList.Contains(reportId))
                {
                    ucxCsvEditPlugin.Write(new List<object>());
                }
            }

            return ucxCsvEditPlugin;
        }
        #endregion

        #region プラグイン終了処理
        /// <summary>
        /// CSVファイル出力情報を、編集ファイルオブジェクト末尾に出力して終了する
        /// </summary>
        private void CloseCsvFileObject()
        {
            //プラグインクラスのCloseは常に呼び出す
            if (this.csvFileObject != null)
            {
                // Close receives the error flag, so the file object can tell a failed run from a
                // finished one.
                this.csvFileObject.Close(this.editErrorOccurred);
            }

            //編集エラーが発生した場合は出力結果情報を出力しない
            if (this.editErrorOccurred) return;

            //ExcelExpansionのときは、csvFileObjectはnullになる
            if (this.csvFileObject == null)
            {
                // A null file object is accepted only when the caller supplied a ready CSV through
                // LcInputCsvFilePath; otherwise there is no CSV to report and E92047 is thrown.
                if (this.common.InputData.ListCreatorInfo == null ||
                    string.IsNullOrEmpty(this.common.InputData.ListCreatorInfo.LcInputCsvFilePath))
                {
                    throw new ListSystemException("E92047");
                }
            }

            // The edited file takes precedence; the caller's input CSV path is used only when no
            // file object exists.
            string csvFilePath = this.csvFileObject != null ?
                this.csvFileObject.FilePath : this.common.InputData.ListCreatorInfo.LcInputCsvFilePath;

            //10.動作環境情報.プラットフォーム = Azure かつ（10.3.1共通部品設定情報 = 一般 or 10.3.2帳票出力先ディレクトリと共通部品の出力先ディレクトリが一致する場合）のとき
            if (AppSettingsUtil.IsAzurePlatfrom() &&
                ServerLibAzureConfig.OutputCsv.OutputDir.DirectoryType == AzureDirectoryType.Blob)
            {
                // The finally block deletes the local file whether or not the upload succeeds.
                // This includes the caller's input CSV when that was the path used.
                try
                {
                    //10.動作環境情報．プラットフォーム＝Azure かつ 10.動作環境情報．Ｃｓｖ出力.出力先ディレクトリ．メモリフラグ＝多くのメモリを使用するのとき
                    string blobConnectionKey = ServerLibAzureConfig.OutputCsv.OutputDir.BlobConnectionKey;
                    string blobContainer = ServerLibAzureConfig.OutputCsv.OutputDir.BlobContainer;

                    // The blob is named after the local file name, without its directory, and its
                    // URI is stored as the result instead of a local file.
                    string uri = FileUtilWrapper.UploadBlob(blobConnectionKey,
                                                            blobContainer,
                                                            new FileInfo(csvFilePath).Name,
                                                            "text/comma-separated-values", csvFilePath);

                    common.ResultData.CsvFileUri = uri;

                    //PrintInfoにPrintDiv = CSV_FILEのデータがある場合出力結果情報を追加する
                    if (this.common.InputData.PrintInfoList.Exists(r => r.PrintDiv == PrintDiv.CSV))
                    {
                        OutputData output = new OutputData();
                        // SingleOrDefault throws if more than one CSV print exists, so at most one
                        // CSV print is allowed per run.
                        output.PrintInfo = this.common.InputData.PrintInfoList.SingleOrDefault(pi => pi.PrintDiv == PrintDiv.CSV);
                        output.ReportFileUri = uri;
                        this.common.ResultData.AddOutputData(output);
                    }

                }
                finally
                {
                    //編集後CSVファイルがあれば、削除する
                    if (File.Exists(csvFilePath))
                    {
                        File.Delete(csvFilePath);
                    }
                }
            }
            else
            {
                // Off Azure, or when the CSV output directory is not a Blob store, the local file
                // stays on disk and is reported as a FileInfo.
                this.common.ResultData.CsvFile = new FileInfo(csvFilePath);

                //PrintInfoにPrintDiv = CSV_FILEのデータがある場合出力結果情報を追加する
                if (this.common.InputData.PrintInfoList.Exists(r => r.PrintDiv == PrintDiv.CSV))
                {
                    OutputData output = new OutputData();
                    output.PrintInfo = this.common.InputData.PrintInfoList.SingleOrDefault(pi => pi.PrintDiv == PrintDiv.CSV);
                    output.ReportFile = this.common.ResultData.CsvFile;
                    this.common.ResultData.AddOutputData(output);
                }
            }

        }

        /// <summary>
        /// Excel編集結果情報を、編集ファイルオブジェクト末尾に出力して終了する
        /// </summary>
        private void CloseExcelFileObject()
        {
            //プラグインクラスのCloseは常に呼び出す
            this.excelFileObject.Close(this.editErrorOccurred);

            //編集エラーが発生した場合は出力結果情報を出力しない
            if (this.editErrorOccurred) return;

            //PrintInfoにPrintDiv = EXCEL_FILE,PDF_FILE数分の出力結果報を作成する
            foreach (PrintInfo pi in this.common.InputData.PrintInfoList.Where(p => p.RuntimeMode == RuntimeMode.ExcelExpansion))
            {
                // One result entry is added per ExcelExpansion print, before its file or URI is
                // filled in below.
                OutputData output = new OutputData();
                output.PrintInfo = pi;
                this.common.ResultData.AddOutputData(output);

                // Excel prints use FilePath; every other print in this mode, in practice PDF, uses
                // FilePath2 of the same file object.
                string dataFilePath = (pi.PrintDiv == PrintDiv.Excel ? this.excelFileObject.FilePath : this.excelFileObject.FilePath2);
                string mediaType = (pi.PrintDiv == PrintDiv.Excel ?
                    "application/msexcel" :
                    "application/pdf");

                //10.動作環境情報.プラットフォーム = Azure かつ
                //10.3.1共通部品設定情報 = 一般 or 10.3.2帳票出力先ディレクトリと共通部品の出力先ディレクトリが一致する場合 or 11.入力情報．Ａｚｕｒｅ帳票出力先ディレクトリ．ディレクトリタイプ = Blob
                //10.3.1.共通部品設定情報.Ｃｓｖ出力方法 = 多くのメモリを使用する and 出力先ディレクトリ.メモリフラグ = 多くのメモリを使用する
                if (AppSettingsUtil.IsAzurePlatfrom() &&
                    this.common.InputData.AzReportOutuptDir == null &&
                    (ServerLibAzureConfig.Common.ReportOutputDir.DirectoryType == AzureDirectoryType.Blob))
                {
                    // This branch applies only when the input gives no Azure output directory and
                    // the configured report directory is Blob; the local file is deleted even if
                    // the upload fails.
                    try
                    {
                        //10.動作環境情報.プラットフォーム = Azure かつ 10.3.3帳票出力先ディレクトリ.ディレクトリタイプ = Blob
                        string blobConnectionKey = ServerLibAzureConfig.Common.ReportOutputDir.BlobConnectionKey;
                        string blobContainer = ServerLibAzureConfig.Common.ReportOutputDir.BlobContainer;

                        string uri = FileUtilWrapper.UploadBlob(blobConnectionKey,
                                                                blobContainer,
                                                                new FileInfo(dataFilePath).Name,
                                                                mediaType,
                                                                dataFilePath);
                        output.ReportFileUri = uri;
                    }
                    finally
                    {
                        //編集後ファイルが残っていれば、削除する
                        if (File.Exists(dataFilePath))
                        {
                            File.Delete(dataFilePath);
                        }
                    }
                }
                else if(AppSettingsUtil.IsAzurePlatfrom() &&
                        this.common.InputData.AzReportOutuptDir != null &&
                        this.common.InputData.AzReportOutuptDir.AzureDirectoryType == AzureDirectoryType.Blob)
                {
                    // An output directory given in the input overrides the configured one, but
                    // only when its type is Blob. Any other type falls through to the local-file
                    // branch.
                    try
                    {
                        //10.動作環境情報.プラットフォーム = Azure
                        string blobConnectionKey = this.common.InputData.AzReportOutuptDir.BlobConnectionKey;
                        string blobContainer = this.common.InputData.AzReportOutuptDir.BlobContainer;

                        string uri = FileUtilWrapper.UploadBlob(blobConnectionKey,
                                                                blobContainer,
                                                                new FileInfo(dataFilePath).Name,
                                                                mediaType,
                                                                dataFilePath);
                        output.ReportFileUri = uri;
                    }
                    finally
                    {
                        //編集後ファイルが残っていれば、削除する
                        if (File.Exists(dataFilePath))
                        {
                            File.Delete(dataFilePath);
                        }
                    }
                }
                else
                {
                    //上記以外
                    output.ReportFile = new FileInfo(dataFilePath);
                }
            }
        }

        /// <summary>
        /// データ編集プラグインの末尾処理
        /// </summary>
        private void CloseDataEditPlugin()
        {
            // Plugins are terminated and pages sorted only after a successful edit; after an error
            // the files are just closed below.
            if (!this.editErrorOccurred)
            {
                BaseDataEditExPlugin editPlugin = null;
                foreach (BaseDataEditExPlugin exPlugin in this.exPluginDic.Values)
                {
                    exPlugin.Terminate();
                    // After the loop this holds the last plugin enumerated, and that plugin
                    // performs the page move for all collected pages.
                    editPlugin = exPlugin;
                }
                if(this.common.InputData.ExcelMultiFormSort == true && editPlugin != null && this.pageInfoList.Count > 0)
                {
                    //ページの並び替えをおこなう
                    ExcelSheetSortHelper excelSheetSortHelper = new ExcelSheetSortHelper();
                    // The sort runs only when ExcelMultiFormSort is true, an expansion plugin
                    // exists and DefaultEdit gathered pages. The customised path collects no
                    // pages, so it never sorts.
                    editPlugin.MovePages(excelSheetSortHelper.SortPages(this.pageInfoList, this.breakItemIdList));
                }
            }

            //printDivIsCsvFileの場合、CsvFileObjectの要素はnullではないので
            //EXCELの処理は実ファイルに出力される
            if (this.common.InputData.PrintInfoList.Exists(
                r => (r.PrintDiv == PrintDiv.CSV ||
                r.RuntimeMode == RuntimeMode.BATCH || r.RuntimeMode == RuntimeMode.UcxCreateCsv)))
            {
                // This condition is wider than execCsvEdit: a CSV print that uses a supplied input
                // CSV still reaches CloseCsvFileObject, which then reports the input path.
                try
                {
                    this.CloseCsvFileObject();
                }
                catch
                {
                    // A failed CSV close still closes the workbook, as after an edit error.
                    if (excelFileObject != null)
                    {
                        // The workbook is closed in error mode and no Excel results are added,
                        // because the rethrow skips CloseExcelFileObject.
                        this.excelFileObject.Close(true);
                    }
                    throw;
                }
            }

            //excelExpansionの場合、excelFileObjectはnullではないので
            //Excelの処理は出力先ディレクトリに出力される
            if (excelFileObject != null)
            {
                // The Excel object is non-null only when an expansion plugin ran Init or
                // CustomizeEdit.
                this.CloseExcelFileObject();
            }

        }
        #endregion

        #region TransferRowのQueryColumnNoセットメソッド
        //QueryColumnNoがDBNullの場合TransferRowのQueryColumnNoにセットする
        private int GetColumnNo(ReportRepository.DataSourceRow dataSource,ReportRepository.DataTransferRow trans)
        {
            // Returns the 1-based column position used for the transfer. Database sources map
            // through the query definition or the data object's items; CSV and every other source
            // type map to the definition item's SortOrder.
            switch(dataSource.DataSourceType)
            {
                case DataSourceType.Database:
                    var query = this.common.GetQuery(trans.DataSourceId);
                    // A plain Select query not produced by a plugin gives its column number
                    // directly from the query item whose key matches the transfer.
                    if(query.Query[0].QueryType == QueryType.Select && !query.Query[0].PluginFlg)
                    {
                        var item = query.QueryItem.FirstOrDefault(r => r.QueryColumnKey == trans.QueryColumnKey);
                        if (item == null)
                        {
                            // A transfer key absent from the definition is a configuration error,
                            // reported with the transfer's data source, event, section and item
                            // IDs.
                            throw new ListSystemException("E92034", Word.QueryDefinition, trans.DataSourceId, trans.EventId, trans.DetailEventId, trans.SectionId, trans.ItemId);
                        }
                        return item.QueryColumnNo;
                    }

                    //値があるときは結果セットからデータオブジェクトのIndexを返す
                    if (!string.IsNullOrEmpty(trans.TransItemId))
                    {
                        // For plugin-produced or non-Select queries, the column is found by item
                        // ID in the runtime data object's result set.
                        DataObject dataObject = null;
                        // Scala reads from its own data source's object. Other transfers read
                        // from the first main data object with the same source.
                        if (trans.TransferType == TransferType.Scala)
                        {
                            dataObject = common.DataObjectContainer.GetDataObject(trans.DataSourceId);
                        }
                        else
                        {
                            List<DataObject> dataObjects = common.DataObjectContainer.GetMainDataObjectList();
                            dataObject = dataObjects.FirstOrDefault(r => r.DataSourceId == trans.DataSourceId);
                        }
                        
                        // GetItemIndex is 0-based and the result is 1-based. Example: an item at
                        // index 2 returns 3.
                        int columnIndex = dataObject.GetItemIndex(trans.TransItemId);
                        columnIndex++; //DataObject.ItemsのIndexは0始まりなので1足す

                        return columnIndex;
                    }

                    // Without a TransItemId, the value already stored on the row is returned, so
                    // the assignment in the constructor leaves it as it was.
                    return trans.QueryColumnNo;
                   
                case DataSourceType.Csv:
                    var csv = this.common.GetCsv(trans.DataSourceId);
                    var csvItem = csv.CsvItem.FirstOrDefault(r => r.CsvItemKey == trans.QueryColumnKey);
                    if (csvItem == null)
                    {
                        throw new ListSystemException("E92034", Word.CsvDefinition, trans.DataSourceId, trans.EventId, trans.DetailEventId, trans.SectionId, trans.ItemId);
                    }
                    // CSV sources use the item's SortOrder as its column number.
                    return csvItem.SortOrder;
                default:
                    // Any data source type other than Database or Csv is looked up in the object
                    // definitions.
                    var obj = this.common.GetObject(trans.DataSourceId);
                    var objItem = obj.ObjectItem.FirstOrDefault(r => r.ObjectItemKey == trans.QueryColumnKey);
                    if (objItem == null)
                    {
                        throw new ListSystemException("E92034", Word.ObjectDefinition, trans.DataSourceId, trans.EventId, trans.DetailEventId, trans.SectionId, trans.ItemId);
                    }
                    return objItem.SortOrder;
            }
        }
        #endregion

    }
}
