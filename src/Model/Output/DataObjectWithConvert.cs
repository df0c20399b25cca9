/*
 * Passes every string value through StrUtil.ConvertWaveDash before returning it and leaves other
 * values unchanged. Streamed rows get this through the GetValue override during prefetch. The
 * cached-table GetData overrides apply the same conversion on each call, because the base
 * accessors return raw cell values.
 */
using System.Data;
using System.Data.Common;
using Microsoft.VisualBasic.FileIO;
using DradeLin.Common.Util.Db;
using DradeLin.Common.Util;
using DradeLin.Common.Consts.Enums;
using DradeLin.Common.DataModel;
using DradeLin.Common.Resources;
using DradeLin.Common.Exceptions;

namespace DradeLin.Runtime.Cybelor.Model.Output
{
    /// <summary>
    /// 取得したデータを変換したものを返す必要があるクラス
    /// </summary>
    public class DataObjectWithConvert : DataObject
    {
        /// <summary>
        /// キャッシュするデータテーブルからインスタンスを生成する場合のコンストラクタです。
        /// </summary>
        /// <param name="dataSourceId">データソースID</param>
        /// <param name="dataTable">DataTableインスタンス</param>
        /// <param name="type">type</param>
        public DataObjectWithConvert(string dataSourceId, DataTable dataTable, DataSourceType type)
            : base(dataSourceId, dataTable, type) { }

        /// <summary>
        /// DBから取得したデータを格納したDataReaderを引数にして生成する場合のコンストラクタです。
        /// </summary>
        /// <param name="dataSourceId">データソースID</param>
        /// <param name="dbReader">DBから取得したレコードを格納したDataReaderインスタンス</param>
        public DataObjectWithConvert(string dataSourceId, DbDataReader dbReader)
            : base(dataSourceId, dbReader) { }

        /// <summary>
        /// CSVを1行ずつ読み込むCsvParserを引数にして生成する場合のコンストラクタです。
        /// </summary>
        /// <param name="dataSourceId">データソースID</param>
        /// <param name="csvParser">CsvParserインスタンス</param>
        public DataObjectWithConvert(string dataSourceId, TextFieldParser csvParser)
            : base(dataSourceId, csvParser) { }

        /// <summary>
        /// データソースに対して、追加のデータ変換を行うメソッド
        /// </summary>
        ///  
        /// <param name="val">val</param>
        protected override object GetValue(object val)
        {
            // Null, DBNull, numbers and dates return as they are; only string instances are
            // converted.
            if (!(val is string))
            {
                return val;
            }

            //波線の位置がシフトJISと異なるので、変換する。
            return StrUtil.ConvertWaveDash((string)val);
        }

        #region データ取得

        /// <summary>
        /// キャッシュするデータテーブルから取得したデータを取得します。
        /// </summary>
        /// <param name="rowIndex">行番号</param>
        /// <param name="itemId">アイテムID</param>
        /// <returns>指定データ行/項目のデータ</returns>
        public override object GetData(int rowIndex, string itemId)
        {
            // Same guard as the base: a streaming instance throws E92073 here.
            if (!CacheFlg)
            {
                throw new ListSystemException("E92073");
            }
            // The conversion runs on every call, not once per cell, and a negative rowIndex reads
            // row 0, as in the base.
            return GetValue(dataTable.Rows[rowIndex < 0 ? 0 : rowIndex][itemId]);
        }

        /// <summary>
        /// キャッシュするデータテーブルから取得したデータを取得します。
        /// </summary>
        /// <param name="rowIndex">行番号</param>
        /// <param name="columnIndex">列カウンタ</param>
        /// <returns>指定データ行/項目のデータ</returns>
        public override object GetData(int rowIndex, int columnIndex)
        {
            if (!CacheFlg)
            {
                throw new ListSystemException("E92073");
            }
            // Position-based twin of the overload above, with the same row clamping and per-call
            // conversion.
            return GetValue(dataTable.Rows[rowIndex < 0 ? 0 : rowIndex][columnIndex]);
        }
        #endregion
    }
}
