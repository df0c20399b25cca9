/*
 * Turns each data record into one CSV line. Init creates and opens a CsvFileObject once, and
 * shares the runtime data with it. ProcRecord hands the current DataObject to EditRecord, which
 * builds a value list from the data-transfer rows and records image file names. Write then passes
 * the list to the file object, with a leading form-definition column when several reports are
 * bound together. CsvFileObject takes its encoding, delimiter, quoting and newline from the input,
 * falling back to server config for each. It refuses to overwrite an existing file and deletes the
 * partial file when closing after an edit error.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using DradeLin.Common.Consts.Enums;
using DradeLin.Common.Exceptions;
using DradeLin.Common.Log;
using DradeLin.Common.Resources;
using DradeLin.Common.Util;
using DradeLin.Runtime.Cybelor.Model;
using DradeLin.Runtime.Cybelor.Model.Output;
using DradeLin.Common.Configuration.Server;
using DradeLin.Runtime.Cybelor.Util;
using DradeLin.Common.Culture;
using static DradeLin.Common.DataModel.ReportRepository;


namespace DradeLin.Runtime.Cybelor.Edit.Csv
{
    /// <summary>
    /// リスト編集機能を持つCsvプラグイン基底クラスを表します。
    /// </summary>
    public class BaseCsvEditPlugin : BaseDataEditPlugin
    {
        /// <summary>
        /// ログ
        /// </summary>
        protected ILogger logger = LoggerFactory.GetLogger(typeof(BaseCsvEditPlugin).FullName, false);
              
        /// <summary>
        /// 初期化処理を実行する
        /// </summary>
        public override void Init()
        {
            // The guard makes Init safe to call again; an existing file object is kept and not
            // reopened.
            if (this.FileObject == null)
            {
                this.FileObject = new CsvFileObject();
                // Must be set before Open, because Open reads the CSV settings and file name from
                // CommonData.
                this.FileObject.CommonData = this.CommonData;
                this.FileObject.Open();
            }
        }

        /// <summary>
        /// リスト編集処理を行う
        /// </summary>
        public override void ProcRecord()
        {
            EditRecord(this.DataObject);
        }

        /// <summary>
        /// 行出力処理
        /// </summary>
        /// <param name="dataObject">dataObject</param>
        public virtual void EditRecord(DataObject dataObject)
        {
            List<object> list = new List<object>();
            // The order of transfer rows decides the column order in the CSV line.
            foreach (DataTransferRow row in GetDataTransferList())
            {
                switch (row.TransferType)
                {
                    case TransferType.Data:
                        // QueryColumnNo is 1-based; for example, column 3 reads data index 2.
                        list.Add(dataObject.GetCurrentData(row.QueryColumnNo - 1));
                        break;

                    case TransferType.RowNumber:
                        list.Add(GetRowNum());
                        break;

                    case TransferType.Value:
                        list.Add(GetFixedValue(row));
                        break;

                    case TransferType.Parameter:
                        list.Add(GetParameter(row.ParameterId));
                        break;

                    case TransferType.Scala:
                        // Scalar source data uses the same 1-based column number, converted to a
                        // zero-based index.
                        list.Add(GetScalaData(row.DataSourceId, row.QueryColumnNo - 1));
                        break;

                    // Any other transfer type adds no column for this row.
                    default:
                        break;
                }
                // For image-file rows, the value just added is also registered as an image file
                // name; null or blank values are skipped.
                if (row.ImageType == ImageType.File)
                {
                    object value = list[list.Count - 1];
                    if (value != null && !string.IsNullOrEmpty(value.ToString()))
                    {
                        this.InputData.ListCreatorInfo.AddImageFileName(list[list.Count - 1].ToString());
                    }

                } 
            }
            Write(list);
        }

        /// <summary>
        /// 帳票定義名を取得する。
        /// </summary>
        private string GetFormDefinitionName()
        {
            // Only the first ListBatch entry provides the base definition name.
            string defID = this.ReportRepository.ListBatch[0].FormDefinitionName;
            // The culture comes from the input, then the runtime culture, then the default
            // culture, in that order.
            string lcDefCulture = string.IsNullOrEmpty(this.InputData.LcDefCulture) ?
                    (string.IsNullOrEmpty(LbCultureInfo.RuntimeCulture) ? LbCultureInfo.DefaultCulture : LbCultureInfo.RuntimeCulture) :
                    this.InputData.LcDefCulture;
            // Example: base "INV" and culture "ja-JP" check dir/INV_ja-JP.bip, then
            // dir/ja-JP/INV_ja-JP.bip. If neither exists, the name stays "INV".
            if (this.InputData.UseEachLangLcDef &&!string.IsNullOrEmpty(lcDefCulture))
            {
                //言語別帳票定義{カルチャ名}を利用する
                string langDefID = string.Format("{0}_{1}", defID, lcDefCulture);
                string reportDefinitionDir = ServerLibConfig.ListCreator.ReportDefinitionDir;
                //帳票定義情報がなければ、{カルチャ名}をディレクトリに見立てている場合のファイル名でもチェックを行う
                if (System.IO.File.Exists(System.IO.Path.Combine(reportDefinitionDir, langDefID + ".bip")))
                {
                    defID = langDefID;
                }
                else
                {
                    string reportDefinitionDirCulture = System.IO.Path.Combine(reportDefinitionDir, lcDefCulture);
                    if (System.IO.File.Exists(System.IO.Path.Combine(reportDefinitionDirCulture, langDefID + ".bip")))
                    {
                        defID = langDefID;
                    }
                }
            }
            return defID;
        }

        /// <summary>
        /// csvデータの書出
        /// </summary>
        /// <param name="list">行データ</param>
        public void Write(List<object> list)
        {
            // The prefix is reset before every row, so each line starts with the definition name
            // followed by the configured group delimiter.
            if (this.IsMultiReport() && this.InputData.ListCreatorInfo.AutoFirstColumnForMultiForm)
            {
                ((CsvFileObject)this.FileObject).SetMultiReportDefinitionName(GetFormDefinitionName() + ServerLibConfig.ListCreator.GrpDelimit);
            }
            ((CsvFileObject)this.FileObject).Write(list);
        }

        /// <summary>
        /// データ転送情報リストを取得する
        /// </summary>
        /// <returns>データ転送情報リスト</returns>
        protected List<DataTransferRow> GetDataTransferList()
        {
            // Rows tied to an event, or with transfer type None, are left out of plain record
            // output.
            var rows = from r in this.ReportRepository.DataTransfer
                       where string.IsNullOrEmpty(r.EventId) && r.TransferType != TransferType.None
                       select r;
            // Both branches return a non-null list, so callers can iterate it directly.
            if (rows.Count() == 0)
            {
                return new List<DataTransferRow>();
            }
            return rows.ToList();
        }

        /// <summary>
        /// 帳票繰り返しが設定されているか判定する
        /// </summary>
        /// <returns>括り付けの場合true</returns>
        protected bool IsMultiReport()
        {
            // More than one report repository counts as a bound multi-report.
            return this.RepositoryData.ReportRepositoryList.Count > 1;
        }

        /// <summary>
        /// 処理終了時の処理
        /// </summary>
        public void Terminate()
        {
        }
    }

    /// <summary>
    /// csvファイルオブジェクトを表す。
    /// </summary>
    internal class CsvFileObject : BaseReportFileObject
    {
        /// <summary>
        /// Created in Open; Write and SetMultiReportDefinitionName need Open to have run first.
        /// </summary>
        private CsvWriter csvWriter;

        private ILogger logger = LoggerFactory.GetLogger(typeof(CsvFileObject).FullName, false);

        /// <summary>
        /// ファイルを開く
        /// </summary>
        public override void Open()
        {
            Model.Input.CsvInfo csvInfo = this.CommonData.InputData.OutputCsvInfo;
            // For each setting, an input value takes priority over the server's OutputCsv config.
            Encoding encoding = csvInfo != null && csvInfo.Encoding.HasValue ? csvInfo.Encoding.Value : ServerLibConfig.OutputCsv.Encoding;
            Delimiter delimiter = csvInfo != null && csvInfo.Delimiter.HasValue ? csvInfo.Delimiter.Value : ServerLibConfig.OutputCsv.Delimiter;
            // Quotation stays nullable, so the writer can be given no quoting setting.
            Quotation? quotation = this.CommonData.InputData.OutputCsvInfo != null && csvInfo.Quotation.HasValue ? csvInfo.Quotation.Value : ServerLibConfig.OutputCsv.Quotation;
            // CsvWriter の生成（ここではファイルを開いてはいない）
            this.csvWriter = new CsvWriter(encoding, delimiter, quotation);

            // ファイルの先頭行文字列の設定
            this.csvWriter.FirstRow = csvInfo == null ? null : csvInfo.Caption;
            // 改行文字の設定
            this.csvWriter.NewLineChar = csvInfo != null && !string.IsNullOrEmpty(csvInfo.NewLineChar) ? csvInfo.NewLineChar : ServerLibConfig.OutputCsv.NewLineChar;
            // csv出力フォルダを取得する            
            this.FilePath = GetCsvFilePath(this.CommonData.InputData);
            // Throws E50001 instead of overwriting; without an OutputFileName, the request and
            // report IDs decide the name.
            if (System.IO.File.Exists(this.FilePath))
            {
                //CSVファイルが既に存在しています。
                //指示書に"OutputFileName"の設定がない場合は同時実行ができていない
                throw new ListSystemException("E50001", Word.Csv).AddExParam(this.FilePath);
            }
            // The file is opened only after the existence check passes.
            this.csvWriter.Open(this.FilePath);

        }

        /// <summary>
        /// csvファイルに書き出す
        /// </summary>
        /// <param name="list">行データ</param>
        public void Write(List<object> list)
        {
            this.csvWriter.Write(list, false);
        }

        /// <summary>
        /// csvファイルに直接書き出す
        /// </summary>
        /// <param name="data">行データ</param>
        public void Write(string data)
        {
            this.csvWriter.Write(data);
        }

        /// <summary>
        /// ファイルを閉じる
        /// </summary>
        /// <remarks>
        /// 終了処理を行う
        /// </remarks>
        /// <param name="editErrorOccurred">リスト編集処理中に例外が発生したかどうか(既定値:false)</param>
        public override void Close(bool editErrorOccurred = false)
        {
            // The null check lets Close run even if Open failed before the writer was made.
            if (this.csvWriter != null)
            {
                this.csvWriter.Close();
            }
            // After an edit error, the half-written file is closed first and then deleted, so no
            // partial CSV is left behind.
            if (editErrorOccurred)
            {
                if (System.IO.File.Exists(this.FilePath))
                {
                    //リスト編集処理中に例外が発生したため、CSVファイルを削除します。
                    FileUtil.Delete(this.FilePath, null, Word.CsvFile);    
                }
            }
        }


        /// <summary>
        /// 帳票定義名を繰り返し利用の先頭リストに登録する。
        /// </summary>
        /// <param name="reportDefinitionName">帳票定義名</param>
        public void SetMultiReportDefinitionName(string reportDefinitionName)
        {
            // Stored on the writer and used for the rows written after this call.
            this.csvWriter.FirstColumn = reportDefinitionName;
        }
        #region"private methods"

        /// <summary>
        ///  出力CSVファイルのパスを取得する
        /// </summary>
        /// <returns>出力CSVファイルのパス</returns>
        private string GetCsvFilePath(Model.InputData inputData)
        {
            string dir = BaseDataEditPlugin.GetCsvOutputDir();

            // Example: no OutputFileName, RequestId "R01" and ReportId "RPT1" give
            // dir/R01RPT1.csv.
            if (inputData.OutputCsvInfo != null && !string.IsNullOrEmpty(inputData.OutputCsvInfo.OutputFileName))
            {
                return System.IO.Path.Combine(dir, inputData.OutputCsvInfo.OutputFileName);
            }
            else
            {
                return System.IO.Path.Combine(dir, inputData.RequestId + inputData.ReportId + ".csv");
            }

        }
        #endregion
    }
}
