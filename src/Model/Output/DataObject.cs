/*
 * Wraps one data source behind a forward-only cursor that also exposes the previous, next and
 * first rows. The source can be a cached DataTable, a DbDataReader or a CSV TextFieldParser. The
 * DataTable constructor selects cached mode, where every accessor indexes the table by
 * CurrentRowIndex. The reader and parser constructors select streaming mode: Init prefetches one
 * record, and each Read shifts the prev/current/next arrays and prefetches again. Callers
 * construct, call Init, loop on Read and read values by item id or column position. Streamed
 * values pass through the virtual GetValue hook so subclasses can convert them.
 */
using System;
using System.Collections.Generic;
using System.Data;
using System.Data.Common;
using System.Linq;
using DradeLin.Common.Consts.Enums;
using DradeLin.Common.DataModel;
using DradeLin.Common.Resources;
using DradeLin.Common.Exceptions;
using Microsoft.VisualBasic.FileIO;
using System.IO;
using DradeLin.Common.Util.Db;
using DradeLin.Common.Util;
using DradeLin.Common.Data;

namespace DradeLin.Runtime.Cybelor.Model.Output
{
    /// <summary>
    /// 想定クエリの実行順に保存して順次読み込むクラスです。
    /// </summary>
    public class DataObject : BaseDisposable
    {
        /// <summary>データソースID</summary>
        public string DataSourceId { get; private set; }

        /// <summary>データソースの種類</summary>
        private DataSourceType dataSourceType;

        /// <summary>キャッシュを使用するかどうか</summary>
        public bool CacheFlg { get; set; }

        /// <summary>DBから取得したレコードを格納するDataReaderインスタンス</summary>
        private DbDataReader dbReader;

        /// <summary>格納したDataTableを格納するDataTableインスタンス</summary>
        protected DataTable dataTable;

        /// <summary>データ情報</summary>
        public DataInfo DataInfo { get; set; }

        /// <summary>CSVから取得したレコードを格納するCsvParserインスタンス</summary>
        private TextFieldParser csvParser;

        /// <summary>CSV透過出力定義情報</summary>
        public CommonCsv CommonCsv { get; set; }

        #region データアクセス

        /// <summary>
        /// 一時的に空いているので現在位置としてしていますの0が1行目ではなく、
        /// -1が初期値です。
        /// また、現在読み込んでいるレコードのインデックスであり、次に取得するのではありません。
        /// </summary>
        public int CurrentRowIndex { get; set; }

        /// <summary>一行前のレコードを格納</summary>
        private object[] prevRecord;
        /// <summary>現在のレコードを格納</summary>
        private object[] currentRecord;
        /// <summary>先読みレコードを格納</summary>
        private object[] nextRecord;
        /// <summary>一行目のレコードを保持</summary>
        private object[] firstRecord;

        /// <summary>
        /// データがあるかどうかを判定するFLG
        /// </summary>
        public bool HasRows { get; private set; }

        /// <summary>
        /// 次にレコードがあるかどうかを判定するFLG
        /// </summary>
        private bool NextRecordExists;

        #endregion

        /// <summary>データの一時ファイルパス</summary>
        public string TemporaryFilePath { get; set; }
        #region コンストラクタ

        /// <summary>
        /// キャッシュするデータテーブルからインスタンスを生成する場合のコンストラクタです。
        /// </summary>
        /// <param name="dataTable">DataTableインスタンス</param>
        /// <param name="type">データソースの種類</param>
        /// <param name="dataSourceId">データソースID</param>
        public DataObject(string dataSourceId, DataTable dataTable, DataSourceType type)
            : this(dataSourceId, true, type)
        {
            // Chains through the private constructor with cacheFlg true, so every accessor below
            // reads from this table by row index.
            this.dataTable = dataTable;
        }

        /// <summary>
        /// DBから取得したデータを格納したDataReaderを引数にして生成する場合のコンストラクタです。
        /// </summary>
        /// <param name="dataSourceId">データソースID</param>
        /// <param name="dbReader">DBから取得したレコードを格納したDataReaderインスタンス</param>
        public DataObject(string dataSourceId, DbDataReader dbReader)
            : this(dataSourceId, false, DataSourceType.Database)
        {
            // Streaming from a reader: RowCount stays 0, and ManagedDispose closes and disposes
            // this reader.
            this.dbReader = dbReader;
        }

        /// <summary>
        /// CSVを1行ずつ読み込むCsvParserを引数にして生成する場合のコンストラクタです。
        /// </summary>
        /// <param name="dataSourceId">データソースID</param>
        /// <param name="csvParser">CsvParserインスタンス</param>
        public DataObject(string dataSourceId, TextFieldParser csvParser)
            : this(dataSourceId, false, DataSourceType.Csv)
        {
            // CommonCsv must be assigned before Init, because ColumnCount and each field
            // conversion take the column layout from CommonCsv.CsvItem.
            this.csvParser = csvParser;
        }

        /// <summary>
        /// 生成時のみに使用するコンストラクタです。
        /// </summary>
        /// <param name="dataSourceId">データID</param>
        /// <param name="cacheFlg">キャッシュ使用FLG</param>
        /// <param name="dataSourceType">データソース種類</param>
        private DataObject(string dataSourceId, bool cacheFlg, DataSourceType dataSourceType)
        {
            DataSourceId = dataSourceId;
            this.CacheFlg = cacheFlg;
            this.dataSourceType = dataSourceType;
            // Starting at -1 puts the cursor before the first row, so the first Read moves to
            // index 0 and IsFirstRecord holds both before and on that row.
            CurrentRowIndex = -1;
        }

        /// <summary>
        /// アイテムリストの格納、最初のレコード移動などの
        /// ReadメソッドやGetDataメソッドが使用できるようにするメソッドです。
        /// </summary>
        public void Init()
        {
            // A cached table is already loaded, so only HasRows is set and no record arrays are
            // filled; the accessors go to the table instead.
            if (CacheFlg)
            {
                HasRows = RowCount > 0;
                return;
            }

            if (dataSourceType == DataSourceType.Database)
            {
                if (dbReader.HasRows)
                {
                    // Prefetches row 0 into nextRecord and keeps the success flag; Read depends on
                    // this flag, so in streaming mode Read returns false at once if Init was never
                    // called.
                    NextRecordExists = ReadNextRecord();
                    // currentRecord shares the prefetched array so current values are readable
                    // before the first Read; that Read then makes this same row 0 current and
                    // prefetches row 1.
                    currentRecord = nextRecord;
                    HasRows = true;
                }
            }
            else if (dataSourceType == DataSourceType.Csv)
            {
                // An empty CSV leaves HasRows false and every record array null.
                if (!csvParser.EndOfData)
                {
                    NextRecordExists = ReadNextRecord();
                    currentRecord = nextRecord;
                    HasRows = true;
                }
            }

            // Kept as its own copy for GetFirstData, which returns it after the cursor has moved
            // on.
            if (currentRecord != null && currentRecord.Length > 0)
            {
                firstRecord = new object[currentRecord.Length];
                currentRecord.CopyTo(firstRecord, 0);
            }
        }
        #endregion

        #region Read

        /// <summary>
        /// データソースを取得し続けている間はTrueを返します。
        /// </summary>
        public bool Read()
        {
            // The index moves first in both modes, so after the Nth successful Read it equals N -
            // 1.
            CurrentRowIndex++;
            bool hasNext = false;

            if (CacheFlg)
            {
                // With 3 cached rows, calls 1 to 3 reach indexes 0 to 2 and return true; the
                // fourth reaches 3 and returns false.
                return RowCount - 1 >= CurrentRowIndex;
            }

            // Shifts the window one step; no copying is needed because ReadNextRecord allocates a
            // new nextRecord array on each call.
            prevRecord = currentRecord;
            currentRecord = nextRecord;
            // Returns whether the row just made current was real, using the flag from its
            // prefetch. With two rows: Init prefetches r0; Read 1 yields r0 and prefetches r1;
            // Read 2 yields r1 and finds nothing more, so IsLastRecord turns true; Read 3 returns
            // false.
            hasNext = NextRecordExists;
            if (hasNext)
            {
                NextRecordExists = ReadNextRecord();
            }
            return hasNext;
        }

        /// <summary>
        /// 一行分のデータを取得します。
        /// </summary>
        /// <returns>データを取得し続けている間はTrue</returns>
        private bool ReadNextRecord()
        {
            bool recordRead = false;
            // When no row is read, this array stays all null and becomes current on the final
            // Read.
            nextRecord = new object[this.ColumnCount];

            if (dataSourceType == DataSourceType.Database)
            {
                recordRead = dbReader.Read();
                if (recordRead)
                {
                    for (int i = 0; i < ColumnCount; i++)
                    {
                        // Each cell goes through DbUtil.GetValue and then the GetValue hook, so
                        // subclass conversions happen at prefetch time.
                        nextRecord[i] = this.GetValue(DbUtil.GetValue(dbReader, i));
                    }
                }
            }
            else
            {
                recordRead = !csvParser.EndOfData;
                if (recordRead)
                {
                    var fields = csvParser.ReadFields();
                    // Each CSV line must have exactly as many fields as CsvItem has rows. The
                    // reported number is CurrentRowIndex + 2, the 1-based position of the record
                    // being prefetched: -1 + 2 = 1 during Init, 0 + 2 = 2 during the first Read.
                    if (fields.Count() != ColumnCount)
                    {
                        throw new ListSystemException(
                            "E92078"
                            , (CurrentRowIndex + 2).ToString()
                            , DataSourceId
                            , ColumnCount.ToString()
                            , fields.Count().ToString());
                    }
                    for (int i = 0; i < ColumnCount; i++)
                    {
                        // Position i is converted with CsvItem[i], while GetItemIndex maps an id
                        // to SortOrder - 1, so id lookups line up only when CsvItem is ordered by
                        // SortOrder starting at 1.
                        nextRecord[i] = this.GetValue(CastCsvData(fields, i));
                    }
                }
            }
            return recordRead;
        }

        /// <summary>
        /// 最初のレコードかどうかを判断します。
        /// クエリと印字区分の分だけ
        /// DataObject#Init
        /// DataObject#Read
        /// を実行するため起こる現象を吸収するために追加したメソッドです。
        /// </summary>
        public bool IsFirstRecord { get { return CurrentRowIndex <= 0; } }

        /// <summary>
        /// 最後のレコードかどうか
        /// </summary>
        public bool IsLastRecord
        {
            get
            {
                if (this.CacheFlg)
                {
                    // With 3 rows this is true at index 2; with an empty table RowCount - 1 is -1,
                    // which equals the initial index, so GetNextData returns null before any Read.
                    return CurrentRowIndex == RowCount - 1;
                }
                // Turns true during the Read that moves onto the last row, because that Read's
                // prefetch finds no further row.
                return !NextRecordExists;
            }
        }

        #endregion

        #region データ取得

        /// <summary>
        /// データソースに対して、追加のデータ変換を行うのに使用するメソッド
        /// （サロゲートペア変換が終了したあとに呼ばれます。）
        /// </summary>
        ///  
        /// <param name="val">val</param>
        protected virtual object GetValue(object val)
        { return val; }

        /// <summary>
        /// 現在位置のデータを取得します。
        /// </summary>
        /// <param name="itemId">アイテムID</param>
        /// <returns>Objectクラスの配列の中に格納したデータ</returns>
        public object GetCurrentData(string itemId)
        {
            // Before the first Read the index is -1, and GetData clamps it so that row 0 is read.
            if (CacheFlg)
            {
                return GetData(CurrentRowIndex, itemId);
            }
            // The id must exist in the source, since GetItemIndex reports an unknown id as -1.
            int index = GetItemIndex(itemId);
            return currentRecord[index];
        }

        /// <summary>
        /// 現在位置のデータを取得します。
        /// </summary>
        /// <param name="columnIndex">アイテムのリスト位置</param>
        /// <returns>object</returns>        
        public object GetCurrentData(int columnIndex)
        {
            if (CacheFlg)
            {
                return GetData(CurrentRowIndex, columnIndex);
            }
            return currentRecord[columnIndex];
        }

        /// <summary>
        /// 一行前のデータを取得します。
        /// </summary>
        /// <param name="itemId">アイテムID</param>
        /// <returns>Objectクラスの配列の中に格納したデータ</returns>
        public object GetPrevData(string itemId)
        {
            // Before the first Read and on row 0 there is no previous row, so null is returned in
            // both modes.
            if (IsFirstRecord)
            {
                return null;
            }
            if (CacheFlg)
            {
                return GetData(CurrentRowIndex - 1, itemId);
            }
            int index = GetItemIndex(itemId);
            return prevRecord[index];
        }

        /// <summary>
        /// 一行前のデータを取得します。
        /// </summary>
        /// <param name="columnIndex">アイテムのリスト位置</param>
        /// <returns>object</returns>        
        public object GetPrevData(int columnIndex)
        {
            if (IsFirstRecord)
            {
                return null;
            }
            if (CacheFlg)
            {
                return GetData(CurrentRowIndex - 1, columnIndex);
            }
            return prevRecord[columnIndex];
        }

        /// <summary>
        /// 先読みしているローのデータを取得します。
        /// </summary>
        /// <param name="itemId">アイテムID</param>
        /// <returns>Objectクラスの配列の中に格納したデータ</returns>
        public object GetNextData(string itemId)
        {
            // On the last row, or on an empty cached table, null is returned.
            if (IsLastRecord)
            {
                return null;
            }
            if (CacheFlg)
            {
                return GetData(CurrentRowIndex + 1, itemId);
            }
            int index = GetItemIndex(itemId);
            // Reads the row Read already prefetched, so peeking costs no extra read.
            return nextRecord[index];
        }

        /// <summary>
        /// 先読みしているローのデータを取得します。
        /// </summary>
        /// <param name="columnIndex">アイテムのリスト位置</param>
        /// <returns>object</returns>        
        public object GetNextData(int columnIndex)
        {
            if (IsLastRecord)
            {
                return null;
            }
            if (CacheFlg)
            {
                return GetData(CurrentRowIndex + 1, columnIndex);
            }
            return nextRecord[columnIndex];
        }

        /// <summary>
        /// 最初のレコードのデータを取得します。
        /// </summary>
        /// <param name="itemId">アイテムID</param>
        /// <returns>Objectクラスの配列の中に格納したデータを返します。</returns>
        public object GetFirstData(string itemId)
        {
            if (CacheFlg)
            {
                return GetData(0, itemId);
            }
            int index = GetItemIndex(itemId);
            // Uses the copy taken in Init, which is null when the source had no rows.
            return firstRecord[index];
        }

        /// <summary>
        /// 最初のレコードのデータを取得します。
        /// </summary>
        /// <param name="columnIndex">アイテムのリスト位置</param>
        /// <returns>object</returns>
        public object GetFirstData(int columnIndex)
        {
            if (CacheFlg)
            {
                return GetData(0, columnIndex);
            }
            return firstRecord[columnIndex];
        }

        /// <summary>
        /// キャッシュするデータテーブルから取得したデータを取得します。
        /// </summary>
        /// <param name="rowIndex">行番号</param>
        /// <param name="itemId">アイテムID</param>
        /// <returns>指定データ行/項目のデータ</returns>
        public virtual object GetData(int rowIndex, string itemId)
        {
            if (!CacheFlg)
            {
                throw new ListSystemException("E92073");
            }
            // A negative index is clamped to row 0, so calls made while the cursor is still -1
            // read the first row.
            return dataTable.Rows[rowIndex < 0 ? 0 : rowIndex][itemId];
        }

        /// <summary>
        /// 当該DataObjectインスタンスのデータテーブルを取得します。
        /// </summary>
        /// <returns>キャッシュしているデータテーブル</returns>
        public virtual DataTable GetDataTable()
        {
            if (!CacheFlg)
            {
                // Only cached instances hold a table; streaming instances throw instead of
                // returning null.
                throw new ListSystemException("E92087");
            }
            return dataTable;
        }

        /// <summary>
        /// キャッシュするデータテーブルから取得したデータを取得します。
        /// </summary>
        /// <param name="rowIndex">行番号</param>
        /// <param name="columnIndex">列カウンタ</param>
        /// <returns>指定データ行/項目のデータ</returns>
        public virtual object GetData(int rowIndex, int columnIndex)
        {
            if (!CacheFlg)
            {
                throw new ListSystemException("E92073");
            }
            return dataTable.Rows[rowIndex < 0 ? 0 : rowIndex][columnIndex];
        }

        #endregion

        #region データソースに関するメソッド

        /// <summary>
        /// データ列数
        /// </summary>
        public int ColumnCount
        {
            get
            {
                if (CacheFlg)
                {
                    // For CSV the count is the number of CsvItem definitions, which also fixes how
                    // many fields each line must have.
                    return dataTable.Columns.Count;
                }
                if (dataSourceType == DataSourceType.Database)
                {
                    return dbReader.FieldCount;
                }
                return CommonCsv.CsvItem.Count;
            }
        }

        /// <summary>
        /// キャッシュするデータテーブルから取得した行数
        /// </summary>
        public int RowCount
        {
            get
            {
                if (CacheFlg)
                {
                    return dataTable.Rows.Count;
                }
                // Streaming sources do not know their length in advance, so 0 is returned for
                // them.
                return 0;
            }
        }

        /// <summary>
        /// 項目IDが存在するカウンタを返します。
        /// </summary>
        /// <param name="itemId">項目ID</param>
        /// <returns>項目IDが存在するカウンタ</returns>
        public int GetItemIndex(string itemId)
        {
            int ret = -1;
            if (CacheFlg || dataSourceType == DataSourceType.Database
                || dataSourceType == DataSourceType.DbWithConvert)
            {
                if (CacheFlg)
                {
                    // IndexOf gives -1 for an unknown name, the same value the other branches
                    // report.
                    ret = dataTable.Columns.IndexOf(itemId);
                }
                else
                {
                    try
                    {
                        // GetOrdinal throws IndexOutOfRangeException for an unknown name, which is
                        // turned into -1 here.
                        ret = dbReader.GetOrdinal(itemId);
                    }
                    catch (IndexOutOfRangeException)
                    {
                        return ret;
                    }
                }
            }
            else
            {
                // SingleOrDefault throws if two CsvItem rows share the id and yields null if none
                // does.
                var item = CommonCsv.CsvItem.SingleOrDefault(i => i.ItemId == itemId);
                if (item != null && !item.IsSortOrderNull())
                {
                    // SortOrder is 1-based: SortOrder 3 maps to index 2; an item with no SortOrder
                    // stays at -1.
                    ret = item.SortOrder - 1;
                }
            }
            return ret;
        }
        #endregion

        /// <summary>
        /// CSVから取得した値を型変換したObject型を返します。
        /// </summary>
        private object CastCsvData(string[] csvFields, int columnIndex)
        {
            CommonCsv.CsvItemRow item = CommonCsv.CsvItem[columnIndex];
            var csvData = csvFields[columnIndex];
            return CastCsvData(csvData, item);
        }

        /// <summary>
        /// CSVから取得した値を型変換したObject型を返します。
        /// </summary>
        /// <param name="csvData">csvData</param>
        /// <param name="col">col</param>
        private object CastCsvData(string csvData, CommonCsv.CsvItemRow col)
        {
            // An empty or missing field becomes null whatever its declared type.
            if (string.IsNullOrEmpty(csvData))
            {
                return null;
            }
            if (col.DataType == DataType.Number || col.DataType == DataType.Int)
            {
                if (string.IsNullOrEmpty(csvData))
                {
                    return "";
                }
                if (col.DataType == DataType.Number)
                {
                    decimal decVal;
                    // Parses with the current culture, so "12.5" becomes 12.5m. A failure throws
                    // E92079 with the record number, source id, item id, item name and type.
                    if (!decimal.TryParse(csvData, out decVal))
                    {
                        throw new ListSystemException("E92079"
                            , (CurrentRowIndex + 2).ToString()
                            , DataSourceId
                            , col.ItemId
                            , col.ItemName
                            , col.DataType.ToString());
                    }
                    return decVal;
                }
                if (col.DataType == DataType.Int)
                {
                    int intVal;
                    // Needs a whole-number string: "007" becomes 7, while "1.5" fails and throws
                    // E92079.
                    if (!int.TryParse(csvData, out intVal))
                    {
                        throw new ListSystemException("E92079"
                            , (CurrentRowIndex + 2).ToString()
                            , DataSourceId
                            , col.ItemId
                            , col.ItemName
                            , col.DataType.ToString());
                    }
                    return intVal;
                }
            }
            // Any other declared type keeps the raw string.
            return csvData;
        }

        #region プロパティ

        /// <summary>
        /// DBから取得したデータの最後まで読み込んだデータを
        /// 追加項目用DBに格納したかどうかを判断するプロパティです。
        /// </summary>
        public bool IsCacheAllReadRecord
        {
            get
            {
                // Cached with 3 rows, this turns true when the fourth Read moves the cursor to 3.
                // When streaming, RowCount is 0, so it is true from the first Read onward.
                return this.CurrentRowIndex >= this.RowCount;
            }
        }

        #endregion

        #region 後片付けメソッド

        /// <summary>
        /// インスタンス解放時に自動で実行されるメソッドです。
        /// </summary>
        protected override void ManagedDispose()
        {
            // Only the reader or parser this instance was built with is closed; a cached DataTable
            // is not disposed here.
            if (dataSourceType == DataSourceType.Database && dbReader != null)
            {
                dbReader.Close();
                dbReader.Dispose();
                return;
            }
            if (dataSourceType == DataSourceType.Csv && csvParser != null)
            {
                csvParser.Close();
                csvParser.Dispose();
            }

            // 一時ファイル削除
            if (!string.IsNullOrEmpty(TemporaryFilePath) && File.Exists(TemporaryFilePath))
            {
                // Runs only when a path is set and the file still exists.
                FileUtil.Delete(TemporaryFilePath);
            }
        }
        #endregion
    }
}
