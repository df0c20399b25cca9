/*
 * Loads an in-memory input object, identified by a data source ID, into a typed DataTable and
 * returns it as a DataObject. Execute first reads the input data and its item definition from
 * CommonData. It then builds an empty table whose columns follow the definition and, when
 * configured, checks the row count against the maximum. Next it fills the table, either by
 * importing rows from the input's DataTable or by converting each positional row array. Failures
 * are raised as ListSystemException with message codes.
 */
using DradeLin.Common;
using DradeLin.Common.Consts.Enums;
using DradeLin.Common.DataModel;
using DradeLin.Common.Exceptions;
using DradeLin.Common.Log;
using DradeLin.Common.Resources;
using DradeLin.Runtime.Cybelor.Model.Output;
using System;
using System.Data;
using System.Linq;

namespace DradeLin.Runtime.Cybelor.DataAccess.Object
{
    /// <summary>フレームワークデフォルトのデータ取得プラグイン。</summary>
    public class DefaultObjectReaderPlugin : BaseDataAccessorPlugin, IDataReaderPlugin
    {
        /// <summary>ログ出力インターフェース ILogger</summary>
        private ILogger logger = LoggerFactory.GetLogger(typeof(DefaultObjectReaderPlugin).FullName, false);

        /// <summary>IDataReaderPluginインターフェース Execute</summary>
        /// <param name="dataSourceId">オブジェクトID</param>
        /// <returns>DataObject</returns>
        public DataObject Execute(string dataSourceId)
        {
            logger.Info(MessageManager.GetMessage("I00114", new string[]{
                Word.Object, Word.Object, dataSourceId }));

            var objectData = this.CommonData.InputData.GetObjectData(dataSourceId);

            // A missing input object is reported as E92070 before the definition is looked up.
            if (objectData == null)
            {
                throw new ListSystemException("E92070", Word.ObjectData, dataSourceId);
            }

            var objectDef = this.CommonData.RepositoryData.ObjectDic[dataSourceId];

            // スキーマ作成
            var dataTable = this.CreateDataTableSchema(dataSourceId, objectDef);

            // When the input carries a DataTable, that table is used and RowList is ignored;
            // otherwise the positional RowList is loaded.
            var inputTable = objectData.GetDataTable();

            // The check runs only when a data source exists and has MaxRecordCheckFlg set. It
            // counts the rows of whichever source will be loaded, so a 500-row input table is
            // checked as 500 even if RowList is empty.
            if (this.DataSource != null && this.DataSource.MaxRecordCheckFlg)
            {
                // 最大件数設定値を超えていてるかのチェック
                this.CheckMaxRecord(inputTable != null ? inputTable.Rows.Count : objectData.RowList.Count);
            }

            // An ArgumentException raised while filling is rewrapped as E92033, for example when a
            // DataRow value cannot be stored in a decimal or int column. ListSystemException from
            // the checks below passes through unchanged.
            try
            {
                if (inputTable != null)
                {
                    // Every defined column must exist by name in the input table; extra input
                    // columns are allowed.
                    this.CheckItemId(dataSourceId, dataTable, inputTable);

                    // テーブル高速設定処理
                    foreach (DataRow row in inputTable.Rows)
                    {
                        // ImportRow matches columns by name, so input columns outside the
                        // definition are not carried into the typed table.
                        dataTable.ImportRow(row);
                    }
                }
                else
                {
                    for (int i = 0; i < objectData.RowList.Count; i++)
                    {
                        // Each row must hold exactly one value per defined column. The reported
                        // row number is 1-based, so a short first row (index 0) is reported as row
                        // 1, together with the expected and actual counts.
                        if (dataTable.Columns.Count != objectData.RowList[i].Count())
                        {
                            throw new ListSystemException("E92076", 
                                (i + 1).ToString(), 
                                dataSourceId, 
                                dataTable.Columns.Count.ToString(), 
                                objectData.RowList[i].Count().ToString()
                                );
                        }

                        this.AddRows(dataTable, objectData.RowList[i], objectDef);
                    }
                }
            }
            catch (ArgumentException ex)
            {
                throw new ListSystemException(ex, "E92033");
            }


            // The logged count is the number of rows actually loaded into the typed table, which
            // is then wrapped as an Object-type DataObject.
            logger.Info(string.Format("{0}:{1} {2}{3}",
                Word.GetCount, dataSourceId, dataTable.Rows.Count, Word.Count));
            return this.CreateDataObject(dataSourceId, dataTable, DataSourceType.Object);
        }

        /// <summary>指定したデータ取得元に指定したレコード情報を追加</summary>
        /// <param name="table">データ取得用テーブル</param>
        /// <param name="record">追加行の内容</param>
        /// <param name="objectDef">オブジェクト定義共通データセット</param>
        /// <exception cref="ListSystemException">登録に失敗した場合。</exception>
        private void AddRows(DataTable table, object[] record, DradeLin.Common.DataModel.CommonObject objectDef)
        {
            // Values are assigned by position. record[i] fills column i, and both follow the order
            // of objectDef.ObjectItem, the same order CreateDataTableSchema used to build the
            // columns.
            var newRow = table.NewRow();
            for (int i = 0; i < objectDef.ObjectItem.Count; i++)
            {
                if (objectDef.ObjectItem[i].DataType == DataType.Number || objectDef.ObjectItem[i].DataType == DataType.Int)
                {
                    // For numeric items, a null or an empty string becomes DBNull. A
                    // whitespace-only string is not empty, so it falls through to parsing and
                    // fails there.
                    if (record[i] == null || record[i] is string && string.IsNullOrEmpty(record[i].ToString()))
                    {
                        newRow[i] = DBNull.Value;
                    }
                    else
                    {
                        if (objectDef.ObjectItem[i].DataType == DataType.Number)
                        {
                            decimal valueNum;
                            // Parsing uses the value's ToString under the current culture. A
                            // double 1.5 becomes "1.5", which is accepted here but rejected by the
                            // int branch below.
                            if (!decimal.TryParse(record[i].ToString(), out valueNum))
                            {
                                // The reported row number is table.Rows.Count + 1 because the new
                                // row has not been added yet: with three rows already loaded, a
                                // failure reports row 4.
                                throw new ListSystemException("E92077",
                                    (table.Rows.Count + 1).ToString(),
                                    this.DataSource?.DataSourceId,
                                    objectDef.ObjectItem[i].ItemId,
                                    objectDef.ObjectItem[i].ItemName,
                                    objectDef.ObjectItem[i].DataType.ToString()
                                    );
                            }
                            newRow[i] = valueNum;
                        }
                        else if (objectDef.ObjectItem[i].DataType == DataType.Int)
                        {
                            int valueInt;
                            if (!int.TryParse(record[i].ToString(), out valueInt))
                            {
                                throw new ListSystemException("E92077",
                                    (table.Rows.Count + 1).ToString(),
                                    this.DataSource?.DataSourceId,
                                    objectDef.ObjectItem[i].ItemId,
                                    objectDef.ObjectItem[i].ItemName,
                                    objectDef.ObjectItem[i].DataType.ToString()
                                    );
                            }
                            newRow[i] = valueInt;
                        }
                    }
                }
                else
                {
                    // Non-numeric items are stored as given; their columns are string-typed.
                    newRow[i] = record[i];
                }
            }

            // The row is added only after every item has been assigned, so a record that fails
            // conversion leaves the table unchanged.
            table.Rows.Add(newRow);
        }

        /// <summary>入力データのスキーマが一致していることをチェックする。</summary>
        /// <param name="objectId">入力オブジェクトID</param>
        /// <param name="objectDefTable">オブジェクト定義ID</param>
        /// <param name="inputTable">入力データ</param>
        private void CheckItemId(string objectId, DataTable objectDefTable, DataTable inputTable)
        {
            // 取得対象のテーブルのスキーマのみチェック
            foreach (DataColumn column in objectDefTable.Columns)
            {
                // Only the defined columns are checked, and the first one not found raises E92075
                // naming that column.
                if (!inputTable.Columns.Contains(column.ColumnName))
                {
                    throw new ListSystemException("E92075", objectId, column.ColumnName);
                }
            }
        }
        
        /// <summary>指定されたテーブルのスキーマ情報を作成する</summary>
        /// <param name="dataSourceId">データ取得元ID</param>
        /// <param name="objectDef">オブジェクト定義</param>
        /// <returns>スキーマ情報</returns>
        private DataTable CreateDataTableSchema(string dataSourceId, CommonObject objectDef)
        {
            // Column names are the item IDs in definition order, which is the order AddRows relies
            // on for positional records.
            DataTable table = new DataTable();

            foreach (CommonObject.ObjectItemRow item in objectDef.ObjectItem)
            {
                // Data types not listed in this switch add no column.
                switch (item.DataType)
                {
                    case DataType.Number:
                        // NUMBERは、decimal型でアドインして、リピートや値置換で数値として扱えるようにする
                        table.Columns.Add(item.ItemId, typeof(decimal));
                        break;
                    case DataType.Int:
                        // INTERGERは、チェックだけ行えれば良いので、int型でアドイン
                        table.Columns.Add(item.ItemId, typeof(int));
                        break;
                    // 文字つかいについては、特定できないが、すべてstringでアドインを行う。
                    case DataType.Varchar:
                    case DataType.NVarchar:
                    // Dates are kept as strings, so no date parsing happens while loading.
                    case DataType.Date:
                    case DataType.DateTime:
                        table.Columns.Add(item.ItemId, typeof(string));
                        break;
                }
            }
            return table;
        }
    }
}
