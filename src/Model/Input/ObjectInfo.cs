/*
 * Holds one input object's rows, either as a DataTable or as a list of positional value arrays.
 * The DataTable is set only through the constructor, while rows are appended through AddRow.
 * RowSize, and so ToString, report the table's row count when a table is present and the list's
 * count otherwise.
 */
using System;
using System.Collections.Generic;
using System.Data;
using DradeLin.Common.Resources;

namespace DradeLin.Runtime.Cybelor.Model.Input
{
    /// <summary>オブジェクト入力データ</summary>
    [Serializable]
    public class ObjectInfo
    {
        /// <summary>入力対象装票データ テーブル</summary>
        private DataTable dataTable;

        /// <summary>入力データ値</summary>
        private List<object[]> rowList;

        /// <summary>デフォルトコンストラクタ。</summary>
        public ObjectInfo()
        {
            // The list is always created, so RowList is never null, even when a DataTable is
            // supplied.
            this.rowList = new List<object[]>();
        }

        /// <summary>コンストラクタ。</summary>
        /// <param name="dataTable">入力データテーブル</param>
        public ObjectInfo(DataTable dataTable) : this()
        {
            this.dataTable = dataTable;
        }

        /// <summary>データ値を設定する。</summary>
        /// <param name="record">データ値</param>
        public void AddRow(List<object> record)
        {
            // The list is copied into a new array, so later changes to the list do not affect the
            // stored row.
            rowList.Add(record.ToArray());
        }

        /// <summary>データ値を設定する。</summary>
        /// <param name="record">データ値</param>
        public void AddRow(params object[] record)
        {
            // The array is stored as passed, so the caller and this object share it.
            rowList.Add(record);
        }

		/// <summary>指定した行情報を返す(行はゼロで開始)</summary>
		/// <param name='rowIndex'>行番号</param>
		/// <returns>行情報</returns>
        public object[] GetRow(int rowIndex)
        {
            // An index at or past the end raises ArgumentException with E92072, while a negative
            // index reaches the List indexer, which throws ArgumentOutOfRangeException. Only the
            // list is read, even when a DataTable was supplied.
            if (this.rowList.Count <= rowIndex)
            {
				// 指定した行位置が有効な値でないため
                throw new ArgumentException(MessageManager.GetMessage("E92072", new string[] { rowIndex.ToString() }));
            }
            return this.rowList[rowIndex];
        }

        /// <summary>DataTabeオブジェクト取得(メイン処理で利用可能）</summary>
        public DataTable GetDataTable()
        {
            return this.dataTable;
        }

        /// <summary>データ値 行数取得</summary>
        /// <returns>データ値 行数</returns>
        public int RowSize {
            get
            {
                // When a table is present its count is used, even if rows were also added to the
                // list.
                if (dataTable == null)
                {
                    return rowList.Count;
                }
                return dataTable.Rows.Count;
            }
        }

        /// <summary>行情報</summary>
        public List<object[]> RowList
        {
            get
            {
                return rowList;
            }
        }
        /// <summary>出力文字列</summary>
        /// <returns>オブジェクトのトレース情報</returns>
        public override string ToString()
        {
            return string.Format("{0}{1}", this.RowSize, Word.Count);
        }
    }
}
