/*
 * Provides the shared base for data accessor plugins. It holds the report and the data source row,
 * builds data objects from a DataTable, an open DbDataReader or a CSV TextFieldParser, and
 * enforces the data source's record limit. The constructor reads the wave-dash conversion setting
 * once, and every CreateDataObject overload then returns either a plain DataObject or a
 * DataObjectWithConvert based on it. CheckMaxRecord compares a count against DataSource.MaxRecord
 * and throws MaxRecordException with a message chosen by the source type. CloseResource does
 * nothing here and can be overridden.
 */
using DradeLin.Common.Configuration.Server;
using DradeLin.Common.Consts.Enums;
using DradeLin.Common.DataModel;
using DradeLin.Common.Resources;
using DradeLin.Runtime.Cybelor.Exceptions;
using DradeLin.Runtime.Cybelor.Model.Output;
using DradeLin.Runtime.Cybelor.Plugin;
using Microsoft.VisualBasic.FileIO;
using System;
using System.Data;
using System.Data.Common;

namespace DradeLin.Runtime.Cybelor.DataAccess
{
    /// <summary>
    /// データアクセサプラグインの抽象クラスです。
    /// </summary>
    public abstract class BaseDataAccessorPlugin : BasePlugin
    {
        /// <summary>
        /// レポート
        /// </summary>
        public ReportRepository Report { get; set; }

        /// <summary>
        /// データソース
        /// </summary>
        public ReportRepository.DataSourceRow DataSource { get; set; }

        /// <summary>
        /// データソースタイプ
        /// </summary>
        public DataSourceType DataSourceType
        {
            // Reads straight through DataSource, so DataSource must be set before this is used;
            // CheckMaxRecord only reaches it after its own null check.
            get
            {
                return DataSource.DataSourceType;
            }
        }

        /// <summary>
        /// 全角チルダ(～0xFF5E)や全角ダッシュ(―0x2015)などの変換を行うデータオブジェクトを使用するか。
        /// アプリケーション設定の値が真なら、それらを置き換えるデータオブジェクトを生成する。
        /// </summary>
        private bool waveDashConvert = false;

        /// <summary>
        /// Initializes a new instance of the <see cref="BaseDataAccessorPlugin"/> class.
        /// </summary>
        public BaseDataAccessorPlugin()
        {
            // Read once here, so every CreateDataObject overload on this instance uses the same
            // choice, and a setting changed after construction has no effect on existing
            // accessors.
            this.waveDashConvert = ServerLibConfig.Common.WaveDashConvert; // アプリケーション設定の情報を使用
        }

        /// <summary>
        /// データオブジェクトを生成するメソッドです
        /// </summary>
        /// <param name="dataSourceId">データソースID</param>
        /// <param name="dataTable">データテーブル</param>
        /// <param name="type">データソースタイプ</param>
        /// <returns>データオブジェクト</returns>
        protected DataObject CreateDataObject(String dataSourceId, DataTable dataTable, DataSourceType type)
        {
            // The three overloads branch the same way and differ only in the source handed to the
            // data object: an in-memory DataTable, an open DbDataReader or a CSV TextFieldParser.
            if (!this.waveDashConvert)
            {
                return new DataObject(dataSourceId, dataTable, type);
            }
            else
            {
                return new DataObjectWithConvert(dataSourceId, dataTable, type);
            }
        }

        /// <summary>
        /// データオブジェクトを生成するメソッドです
        /// </summary>
        /// <param name="dataSourceId">データソースID</param>
        /// <param name="dbReader">データベースリーダー</param>
        /// <returns>データオブジェクト</returns>
        protected DataObject CreateDataObject(String dataSourceId, DbDataReader dbReader)
        {
            if (!this.waveDashConvert)
            {
                return new DataObject(dataSourceId, dbReader);
            }
            else
            {
                return new DataObjectWithConvert(dataSourceId, dbReader);
            }
        }

        /// <summary>
        /// データオブジェクトを生成するメソッドです
        /// </summary>
        /// <param name="dataSourceId">データソースID</param>
        /// <param name="csvParser">テキストフィールドパーサー</param>
        /// <returns>データオブジェクト</returns>
        protected DataObject CreateDataObject(String dataSourceId, TextFieldParser csvParser)
        {
            if (!this.waveDashConvert)
            {
                return new DataObject(dataSourceId, csvParser);
            }
            else
            {
                return new DataObjectWithConvert(dataSourceId, csvParser);
            }
        }

        /// <summary>
        /// DataSource.MaxRecordと比較して、MaxRecordExceptionをスローします。
        /// </summary>
        /// <param name="count">MaxRecordを超えたことが判明しているレコード件数（0以上）</param>
        protected void CheckMaxRecord(int count)
        {
            // nullの場合でもこの関数にくるためnullチェック追加
            if (this.DataSource != null && this.DataSource.MaxRecord < count)
            {
                // The test is strict: with MaxRecord 100, a count of 100 passes, while 101 throws
                // with Count set to 101. A null DataSource never throws.
                DataSourceType dataSourceType = this.DataSourceType;

                // Database sources get a message that takes only the count. Every other type gets
                // a two-parameter message whose first argument is the CSV file word for Csv and
                // the object data word otherwise.
                switch (dataSourceType)
                {
                    case DataSourceType.Database:
                        {
                            String id = "W10055";
                            MaxRecordException ex = new MaxRecordException(id, new string[] {count.ToString()});
                            // Count carries the same number as the message parameter, so the catch
                            // site can read it without parsing the message.
                            ex.Count = count;
                            throw ex;
                        }

                    default:
                        {
                            String id = "W10056";

                            // メッセージパラメータ
                            // {0} = ファイル名/オブジェクトデータ
                            // {1} = 検出された大きい方の値

                            String param1 = (dataSourceType == DataSourceType.Csv) ? Word.CsvFile : Word.ObjectData;
                            MaxRecordException ex = new MaxRecordException(id, new string[] { param1, count.ToString() });
                            ex.Count = count;
                            throw ex;
                        }
                }
            }
        }

        /// <summary>
        /// リソースを解放します。
        /// </summary>
        public virtual void CloseResource()
        {
        }
    }
}
