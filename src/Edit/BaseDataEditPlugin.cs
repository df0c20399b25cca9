using DradeLin.Common.Configuration;
using DradeLin.Common.Configuration.Server;
using DradeLin.Common.Configuration.Server.Azure;
using DradeLin.Common.DataModel;
using DradeLin.Common.Exceptions;
using DradeLin.Common.Util;
using System.Linq;
using DradeLin.Runtime.Cybelor.Plugin;
using DradeLin.Runtime.Cybelor.Model;
using DradeLin.Runtime.Cybelor.Model.Output;
using DradeLin.Common.Consts.Enums;
using System;

namespace DradeLin.Runtime.Cybelor.Edit
{
    /// <summary>
    /// データ処理プラグインのベースとなる抽象クラスです。
    /// </summary>
	public abstract class BaseDataEditPlugin : BasePlugin
	{
        /// <summary>
        /// 初期処理
        /// </summary>
        public abstract void Init();

        /// <summary>
        /// レコード処理
        /// </summary>
        public abstract void ProcRecord();

        /// <summary>
        /// 帳票ID値
        /// </summary>
        public string ReportId { get; set; }

        /// <summary>
        /// 帳票リポジトリ定義行
        /// </summary>
        public ReportRepository ReportRepository { get; set; }

        /// <summary>
        /// 取得したデータセットをラップしたオブジェクト
        /// </summary>
        internal DataObject DataObject { get; set; }


        /// <summary>
        /// ファイルオブジェクト
        /// </summary>
        public BaseReportFileObject FileObject { get; set; }

        /// <summary>
        /// データオブジェクト取得メソッド
        /// </summary>
        /// <param name="dataSourceId">データソースID</param>
        /// <returns>データオブジェクト</returns>
        protected DataObject GetDataObject(string dataSourceId)
        {
            // Checks first so that a missing data source raises error E92074 with its ID.
            if (!CommonData.DataObjectContainer.Exists(dataSourceId))
            {
                throw new ListSystemException("E92074", new[] { dataSourceId });
            }
            return CommonData.DataObjectContainer.GetDataObject(dataSourceId);
        }

        /// <summary>
        /// CSV帳票をストアに出力するプラグイン実装で、出力先ディレクトリを取得します。
        /// </summary>
        /// <returns></returns>
        public static string GetCsvOutputDir()
        {
            if (AppSettingsUtil.IsAzurePlatfrom())
            {
                String outputDir = null;
                if (ServerLibAzureConfig.OutputCsv.OutputDir.DirectoryType == AzureDirectoryType.LOCAL_STORAGE)
                {
                    // On Azure, LOCAL_STORAGE resolves to a local storage path. Any other
                    // directory type falls back to the temporary directory.
                    outputDir = PathUtilWrapper.GetLocalStorageDirPath(ServerLibAzureConfig.OutputCsv.OutputDir.LocalStorageId, ServerLibAzureConfig.OutputCsv.OutputDir.RelativePath);
                }
                else
                {
                    outputDir = PathUtilWrapper.GetTemporaryDir();
                }
                return outputDir;
            }
            else
            {
                return ServerLibConfig.OutputCsv.OutputDir;
            }
        }

        /// <summary>
        /// 与えられたデータオブジェクトがCSVファイル出力処理の主データかどうかを判別します。
        /// </summary>
        /// <param name="dataObject">データオブジェクト</param>
        public bool IsCsvMainData(DataObject dataObject)
        {
            return this.IsLcMainData(dataObject);
        }

        /// <summary>
        /// 与えられたデータオブジェクトがリスト生成時の主データかどうかを判別します。
        /// </summary>
        /// <param name="dataObject">データオブジェクト</param>
        public bool IsLcMainData(DataObject dataObject)
        {
            if (ReportRepository == null)
            {
                return false;
            }
            // Throws NullReferenceException if no data source matches the object's ID.
            // SingleOrDefault also throws if more than one matches.
            return ReportRepository.DataSource.SingleOrDefault(ds => ds.DataSourceId == dataObject.DataSourceId).DefaultFlg;
        }

        /// <summary>
        /// 与えられたデータオブジェクトが帳票イベントを持っているかどうかを判別します。
        /// </summary>
        /// <param name="dataObject">データオブジェクト</param>
        /// <returns></returns>
        public bool IsExMainData(DataObject dataObject)
        {
            if (ReportRepository == null)
            {
                return false;
            }
            return ReportRepository.ReportEvent.Any(evt => evt.DataSourceId == dataObject.DataSourceId);
        }

        /// <summary>
        /// 与えられたデータオブジェクトが帳票編集処理の主データかどうかを判別します。
        /// </summary>
        /// <param name="dataObject">データオブジェクト</param>
        public bool IsUcxMainData(DataObject dataObject)
        {
            return this.IsLcMainData(dataObject);
        }

        /// <summary>
        /// 帳票ファイル出力先パスを取得します。
        /// </summary>
        /// <returns></returns>
        protected string GetReportOutputDir()
        {
            return GetReportOutputDir(this.CommonData);
        }
        /// <summary>
        /// GetReportOutputDir
        /// </summary>
        /// <param name="common"></param>
        /// <returns></returns>
        public static string GetReportOutputDir(CommonRuntimeData common)
        {
            if (AppSettingsUtil.IsAzurePlatfrom())
            {
                String outputDir = null;
                // A per-request Azure output directory takes priority over the configured one. If
                // neither points to LOCAL_STORAGE, the temporary directory is used.
                if (common.InputData.AzReportOutuptDir == null && ServerLibAzureConfig.Common.ReportOutputDir.DirectoryType == AzureDirectoryType.LOCAL_STORAGE)
                {
                    outputDir = PathUtilWrapper.GetLocalStorageDirPath(ServerLibAzureConfig.Common.ReportOutputDir.LocalStorageId, ServerLibAzureConfig.Common.ReportOutputDir.RelativePath);
                }
                else if (common.InputData.AzReportOutuptDir != null && common.InputData.AzReportOutuptDir.AzureDirectoryType == AzureDirectoryType.LOCAL_STORAGE)
                {
                    outputDir = PathUtilWrapper.GetLocalStorageDirPath(common.InputData.AzReportOutuptDir.LocalStorageId, common.InputData.AzReportOutuptDir.RelativePath);
                }
                else
                {
                    outputDir = PathUtilWrapper.GetTemporaryDir();
                }
                return outputDir;
            }
            else
            {
                // A null or empty per-request directory falls back to the configured
                // ReportOutputDir.
                if (!String.IsNullOrEmpty(common.InputData.ReportOutuptDir))
                {
                    return common.InputData.ReportOutuptDir;
                }
                return ServerLibConfig.Common.ReportOutputDir;
            }
        }

        /// <summary>
        /// 行番号を取得します
        /// </summary>
        protected int GetRowNum()
        {
            // A negative row index, meaning no current row, is reported as row 1. Otherwise the
            // zero-based index becomes one-based, so index 4 gives 5.
            if (DataObject.CurrentRowIndex < 0)
            {
                return 1;
            }
            else
            {
                return DataObject.CurrentRowIndex + 1;
            }
        }

        /// <summary>
        /// パラメータ予約語の値を取得します
        /// </summary>
        /// <param name="parameterId"></param>
        protected object GetParameter(string parameterId){
            return InputData.GetParameter(parameterId);
        }
        
        /// <summary>
        /// データ転送定義で設定された固定値を取得する
        /// </summary>
        /// <param name="trans"></param>
        /// <returns></returns>
        protected object GetFixedValue(ReportRepository.DataTransferRow trans)
        {
            // 固定値が設定されていない場合
            string fixedList = trans.FixedValue;
            if (String.IsNullOrEmpty(fixedList))
            {
                // 空文字を返す
                return "";
            }

            // カンマで区切られた固定値を配列に分割
            string[] fixedValList = fixedList.Split(',');

            // 配列数が1つだけの場合
            if (fixedValList.Length == 1)
            {
                // 先頭の値を返す
                return fixedValList[0];
            }
            // 配列数が2つ以上の場合
            else
            {
                // The values repeat in turn for each row. With "A,B,C", row index 4 gives 4 % 3 =
                // 1, which is "B". A negative index uses the first value.
                return fixedValList[Math.Max(DataObject.CurrentRowIndex, 0) % fixedValList.Length];
            }
        }



        /// <summary>
        /// スカラデータを取得する。
        /// </summary>
        /// <param name="dataSourceId"></param>
        /// <param name="trans"></param>
        /// <returns></returns>
        protected object GetScalaData(string dataSourceId, ReportRepository.DataTransferRow trans)
        {
            // A QueryColumnKey takes priority, but the value is still read by QueryColumnNo.
            // TransItemId is used only when there is no key.
            if (!String.IsNullOrEmpty(trans.QueryColumnKey))
            {
                // QueryColumnNo is one-based and is converted to the zero-based column index.
                return GetScalaData(dataSourceId, trans.QueryColumnNo - 1);
            }
            // リポジトリ項目IDが指定されている場合、リポジトリ項目IDから値を取得する
            else if (!String.IsNullOrEmpty(trans.TransItemId))
            {
                return GetScalaData(dataSourceId, trans.TransItemId);
            }
            else
            {
                return GetScalaData(dataSourceId, trans.QueryColumnNo - 1);
            }

        }

        /// <summary>
        /// スカラデータを取得する。
        /// </summary>
        /// <param name="dataSourceId"></param>
        /// <param name="columnIndex"></param>
        /// <returns></returns>
        protected object GetScalaData(string dataSourceId, int columnIndex)
        {
            var dataObject = GetDataObject(dataSourceId);
            // Returns null when the data source has no rows, so callers cannot tell an empty
            // result from a null value.
            if (!dataObject.HasRows)
            {
                return null;
            }

            return dataObject.GetFirstData(columnIndex);
        }

        /// <summary>
        ///　スカラデータを取得する。
        /// </summary>
        /// <param name="dataSourceId"></param>
        /// <param name="itemId"></param>
        /// <returns></returns>
        protected object GetScalaData(string dataSourceId, string itemId)
        {
            var dataObject = GetDataObject(dataSourceId);
            if (!dataObject.HasRows)
            {
                return null;
            }

            return dataObject.GetFirstData(itemId);
        }

        public virtual void CustomizeEdit()
        {
        }
		
	}
}
