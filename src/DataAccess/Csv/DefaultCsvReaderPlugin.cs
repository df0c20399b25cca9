/*
 * Reads a CSV data source for a list and wraps it in a data object, either fully loaded into a
 * table or as a live parser. Execute first resolves the file path: Azure local storage, a Blob
 * downloaded to a temporary file, or the path from the input data when not on Azure. It then
 * checks the path, can count records against a maximum, and picks the cache or the streaming
 * branch. The CSV definition, looked up in the repository data by data source ID, sets the
 * encoding, delimiter, caption row and column types for every parser created here. In cache mode,
 * rows are typed into a DataTable built from that same definition; in streaming mode, the opened
 * parser is handed over to the data object.
 */
using System;
using System.IO;
using System.Linq;
using Microsoft.VisualBasic.FileIO;
using System.Text;
using DradeLin.Common.Util;
using System.Data;
using DradeLin.Common.DataModel;
using DradeLin.Runtime.Cybelor.Model.Output;
using DradeLin.Common.Consts.Enums;
using DradeLin.Common.Log;
using DradeLin.Common.Exceptions;
using DradeLin.Runtime.Cybelor.Model.Input;
using DradeLin.Common.Resources;

namespace DradeLin.Runtime.Cybelor.DataAccess.Csv
{
    /// <summary>
    /// リストに表示するためにCSVファイルからデータを読み込むプラグイン処理の標準実装です。
    /// </summary>
    public class DefaultCsvReaderPlugin : BaseDataAccessorPlugin, IDataReaderPlugin
    {
        /// <summary>
        /// ロガー
        /// </summary>
        private ILogger logger = LoggerFactory.GetLogger(typeof(DefaultCsvReaderPlugin).FullName);

        /// <summary>
        /// CSVファイルからリスト表示に必要なデータを読み込み、データオブジェクトへ格納する
        /// </summary>
        /// <param name="dataSourceId">データソースID</param>
        /// <returns>データオブジェクト</returns>
        public DataObject Execute(string dataSourceId)
        {
            logger.Info(MessageManager.GetMessage("I00114", Word.CsvFile, Word.Csv, dataSourceId));

            // リストインスタンスに、Azure Blobからコピーしたパスを保持する場合は「True」
            bool copyedToLocalFlg = false;

            // CSVパスの生成
            string pathInput = null;

            // Azureプラットフォームか
            if (AppSettingsUtil.IsAzurePlatfrom())
            {
                // Azureの場合は入力CSVパスをAzureStorageInfoオブジェクトから取得
                AzureStorageInfo azureInfo = this.CommonData.InputData.GetAzInputCsvFilePath(dataSourceId);

                // Only LOCAL_STORAGE and Blob set a path; no storage info or another type leaves pathInput
                // null, which the empty-path check below turns into E92070.
                switch (azureInfo?.AzureDirectoryType)
                {
                    // Local storage is read in place, so copyedToLocalFlg stays false and no
                    // temporary path is recorded.
                    case AzureDirectoryType.LOCAL_STORAGE:
                        // リストインスタンスが動作するサーバ上のパスへ、ローカルストレージのパスを組み合わせる
                        var localDirPath = PathUtilWrapper.GetLocalStorageDirPath(azureInfo.LocalStorageId, azureInfo.RelativePath);
                        pathInput = Path.Combine(localDirPath, azureInfo.FileName);
                        break;

                    case AzureDirectoryType.Blob:
                        // Azure Blobコンテナからダウンロード
                        var tempDirPath = PathUtilWrapper.GetTemporaryDir();
                        // The downloaded copy gets a new GUID name that keeps the source
                        // extension; a FileName ending in .csv gives <guid>.csv. Separate runs
                        // therefore never overwrite each other's copies in the temp directory.
                        var tempFileName = Guid.NewGuid() + new FileInfo(azureInfo.FileName).Extension;
                        pathInput = Path.Combine(tempDirPath, tempFileName);
                        FileUtilWrapper.DownloadBlob(
                            azureInfo.BlobConnectionKey,
                            azureInfo.BlobContainer,
                            azureInfo.FileName,
                            pathInput,
                            Word.CsvFile,
                            true);

                        // Azure Blobからローカルストレージにコピーして読み込むフラグを「有効」へ
                        copyedToLocalFlg = true;
                        break;
                    default:
                        break;
                }
            }
            else
            {
                // 非Azureの場合は入力CSVパスを入力データから取得
                pathInput = CommonData.InputData.GetInputCsvFilePath(dataSourceId);
            }

            // Off Azure, an input path that was never set also ends here as E92070.
            if (string.IsNullOrEmpty(pathInput))
            {
                throw new ListSystemException("E92070", Word.CsvFile, dataSourceId);
            }

            // The file must exist before any parsing, so a wrong path surfaces as E20005 with the
            // path attached rather than as an IO exception later.
            if (!File.Exists(pathInput))
            {
                throw new ListSystemException("E20005", Word.CsvFile).AddExParam(pathInput);
            }

            // This one definition feeds the counting, the schema and the parsing, so all three
            // agree on delimiter, encoding and caption handling.
            CommonCsv csvDef = CommonData.RepositoryData.CsvDic[dataSourceId];

            if (DataSource != null && DataSource.MaxRecordCheckFlg)
            {
                // With MaxRecordCheckFlg set, the file is parsed a first time just to count
                // records before the real read. The count excludes the caption row when CaptionRow
                // is set.
                CheckMaxRecord(CountRecord(csvDef, dataSourceId, pathInput, csvDef.Csv[0].CaptionRow));
            }

            // Cache mode loads every row into a typed DataTable now; the other branch, also taken
            // with no data source set, hands out a live parser that reads rows on demand.
            if (DataSource != null && DataSource.CacheFlg)
            {
                // Cache mode builds the typed schema first; ReadCsv then fills it and closes its
                // own parser. The returned data object therefore holds no open file.
                DataTable table = CreateDataTableSchema(dataSourceId, csvDef);
                ReadCsv(table, csvDef, pathInput);

                logger.Info(string.Format("{0}:{1} {2}{3}", Word.GetCount, dataSourceId, table.Rows.Count, Word.Count));
                DataObject dto = CreateDataObject(dataSourceId, table, DataSourceType.Cache);

                // Azure Blobからリストインスタンスのローカルへコピーしたファイルパスを保持する場合
                if (copyedToLocalFlg)
                {
                    // Only Blob downloads set TemporaryFilePath; local-storage and non-Azure paths
                    // point at the source file and leave it unset.
                    dto.TemporaryFilePath = pathInput;
                }

                return dto;
            }
            else
            {
                // On success this parser is not disposed here; its file stays open and ownership
                // passes to the returned data object. A failure before that closes it.
                TextFieldParser parser = GetTextFieldParser(csvDef, pathInput);

                DataObject dto;
                try
                {
                    bool captionRow = csvDef.Csv[0].CaptionRow;
                    // The caption row is consumed up front, so the data object's first read
                    // returns data. It is skipped only when the file has at least one record.
                    if (captionRow && !parser.EndOfData)
                    {
                        parser.ReadFields();
                    }
                    dto = CreateDataObject(dataSourceId, parser);
                }
                catch
                {
                    parser.Close();
                    throw;
                }
                // The streaming branch attaches the CSV definition here, while the cache branch
                // carries its column types in the DataTable.
                dto.CommonCsv = csvDef;

                // Azure Blobからリストインスタンスのローカルへコピーしたファイルパスを保持する場合
                if (copyedToLocalFlg)
                {
                    dto.TemporaryFilePath = pathInput;
                }

                return dto;
            }
        }

        /// <summary>
        /// エンコーディング取得
        /// </summary>
        /// <param name="csvDef">CSV定義体</param>
        /// <returns>エンコーディングを返却</returns>
        private System.Text.Encoding GetCsvEncoding(CommonCsv csvDef)
        {
            // Only the first Csv row of the definition supplies the encoding.
            DradeLin.Common.Consts.Enums.Encoding en = csvDef.Csv[0].Encoding;
            return StrUtil.GetEncoding(en);
        }

        /// <summary>
        /// csv読み込み用TextFieldParser取得処理
        /// </summary>
        /// <param name="csvDef">CSV定義体</param>
        /// <param name="path">csvファイルパス</param>
        /// <returns>TextFieldParserを返却</returns>
        private TextFieldParser GetTextFieldParser(CommonCsv csvDef, string path)
        {
            // FileShare.Read lets other readers open the file while it is held here, but blocks
            // writers.
            var fs = new FileStream(path, FileMode.Open, FileAccess.Read, FileShare.Read);
            return GetTextFieldParser(csvDef, new StreamReader(fs, GetCsvEncoding(csvDef)));
        }

        /// <summary>
        /// リーダーからcsvを読むTextFieldParser取得処理
        /// </summary>
        /// <param name="csvDef">CSV定義体</param>
        /// <param name="reader">csvファイルのリーダー</param>
        /// <returns>TextFieldParserを返却</returns>
        private TextFieldParser GetTextFieldParser(CommonCsv csvDef, TextReader reader)
        {
            // Fields are split on the delimiter mapped from the definition. Quoted fields may
            // contain that delimiter or line breaks without being split.
            return new TextFieldParser(reader) { TextFieldType = FieldType.Delimited, Delimiters = new string[] { EnumUtil.GetFileSeparater(csvDef.Csv[0].Delimiter) }, HasFieldsEnclosedInQuotes = true };//ファイルのセパレータを設定する。
        }

        /// <summary>
        /// 取得して来たデータテーブルの形式で項目を読み込む
        /// </summary>
        /// <param name="table">データテーブル</param>
        /// <param name="csvDef">CSV定義体</param>
        /// <param name="path">csvファイルパス</param>
        private void ReadCsv(DataTable table, CommonCsv csvDef, string path)
        {
            using (TextFieldParser parser = GetTextFieldParser(csvDef, path))
            {
                bool captionRow = csvDef.Csv[0].CaptionRow;
                // line counts records, the caption included, so error messages report 1-based
                // record numbers as they appear in the file.
                int line = 0;
                while (!parser.EndOfData)
                {
                    line++;
                    string[] fields = parser.ReadFields();
                    // The field count is checked before the caption skip, so a caption row with
                    // the wrong number of fields also fails with E92078.
                    if (fields.Length != csvDef.CsvItem.Count)
                    {
                        throw new ListSystemException("E92078", line.ToString(), DataSource.DataSourceId, csvDef.CsvItem.Count.ToString(), fields.Length.ToString());
                    }
                    if (captionRow)
                    {
                        captionRow = false;
                        continue;
                    }

                    DataRow row = table.NewRow();
                    // Index i relies on CreateDataTableSchema having added one column per item in
                    // CsvItem order.
                    for (int i = 0; i < csvDef.CsvItem.Count; i++)
                    {
                        if (csvDef.CsvItem[i].DataType == DataType.Number || csvDef.CsvItem[i].DataType == DataType.Int)
                        {
                            // An empty numeric field becomes DBNull instead of a parse error. Text
                            // fields keep empty strings as they are.
                            if (string.IsNullOrEmpty(fields[i]))
                            {
                                row[i] = DBNull.Value;
                            }
                            else if (csvDef.CsvItem[i].DataType == DataType.Number)
                            {
                                decimal tmpValNumber;
                                // decimal.TryParse follows the current culture, so "1,234.5"
                                // parses under an en-US culture, while "abc" fails with E92079
                                // naming the line and the item.
                                if (!decimal.TryParse(fields[i], out tmpValNumber))
                                {
                                    throw new ListSystemException("E92079", line.ToString(), DataSource.DataSourceId, csvDef.CsvItem[i].ItemId, csvDef.CsvItem[i].ItemName, csvDef.CsvItem[i].DataType.ToString());
                                }
                                row[i] = tmpValNumber;
                            }
                            else if (csvDef.CsvItem[i].DataType == DataType.Int)
                            {
                                int tmpValInt;
                                // int.TryParse rejects fractions and out-of-range text, so "3.5"
                                // or "3000000000" in an Int column also fails with E92079.
                                if (!int.TryParse(fields[i], out tmpValInt))
                                {
                                    throw new ListSystemException("E92079", line.ToString(), DataSource.DataSourceId, csvDef.CsvItem[i].ItemId, csvDef.CsvItem[i].ItemName, csvDef.CsvItem[i].DataType.ToString());
                                }
                                row[i] = tmpValInt;
                            }
                        }
                        else
                        {
                            // Date, DateTime and text items are stored as the raw string with no
                            // conversion, so dates are not validated at load.
                            row[i] = fields[i];
                        }
                    }

                    table.Rows.Add(row);
                }
            }
        }

        /// <summary>
        /// CSVから取得したデータ種別を考慮して、データテーブルのスキーマを作成
        /// </summary>
        /// <param name="dataSourceId">データソースID</param>
        /// <param name="csvDef">CSV定義体</param>
        /// <returns>データテーブル</returns>
        private DataTable CreateDataTableSchema(string dataSourceId, CommonCsv csvDef)
        {
            DataTable table = new DataTable();

            // Columns are named by item ID. Number maps to decimal and Int maps to int, and the
            // date and text types all become string columns.
            foreach (CommonCsv.CsvItemRow itemRow in csvDef.CsvItem)
            {
                switch (itemRow.DataType)
                {
                    case DataType.Number:
                        table.Columns.Add(itemRow.ItemId, typeof(decimal));
                        break;
                    case DataType.Int:
                        table.Columns.Add(itemRow.ItemId, typeof(int));
                        break;
                    case DataType.Varchar:
                    case DataType.NVarchar:
                    case DataType.Date:
                    case DataType.DateTime:
                        table.Columns.Add(itemRow.ItemId, typeof(string));
                        break;
                }
            }

            return table;
        }

        /// <summary>
        /// 件数取得
        /// </summary>
        /// <param name="csv">CSV定義</param>
        /// <param name="dataSourceId">データソースID</param>
        /// <param name="path">ファイルパス</param>
        /// <param name="captionRow">見出しの有無</param>
        /// <returns>int型件数</returns>
        private int CountRecord(CommonCsv csv, string dataSourceId, string path, bool captionRow)
        {
            int count = 0;

            // ファイルが正常に読み込めなかった場合は、0でリターン
            FileUtil.FileRead(path, dataSourceId, Word.CsvFile, StrUtil.GetEncoding(csv.Csv[0].Encoding), (sr) =>
            {
                // ファイルを開く
                // Records are counted as the reader parses them, so a quoted field with line
                // breaks counts once.
                using (TextFieldParser parser = GetTextFieldParser(csv, sr))
                {
                    while (!parser.EndOfData)
                    {
                        // ファイルを読み込み、カウント
                        parser.ReadFields();
                        // The count is taken from parsed records, so it matches what ReadCsv and
                        // the streaming parser see.
                        count++;
                    }
                }
            });

            // An empty file returns 0 directly, so a caption flag can never produce -1; otherwise,
            // 11 records with a caption give 10.
            if (count == 0)
            {
                return 0;
            }
            else
            {
                // 見出し行が存在する場合は件数取得後、「1」減らす
                return count - (captionRow ? 1 : 0);
            }
        }
    }
}
