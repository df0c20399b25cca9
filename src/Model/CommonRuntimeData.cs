/*
 * Carries data between report-part executions: the input data given at construction, the
 * repository data, the data-object container, the result data and the transaction manager.
 * GetQuery, GetCsv and GetObject look up definitions by ID in the matching dictionary of
 * RepositoryData. RepositoryData is not set by the constructor, so it must be assigned before any
 * lookup.
 */
using DradeLin.Common.Data;
using DradeLin.Common.DataModel;
using DradeLin.Common.Exceptions;
using DradeLin.Common.Resources;
using DradeLin.Runtime.Cybelor.Common.Db;
using DradeLin.Runtime.Cybelor.Model.Output;

namespace DradeLin.Runtime.Cybelor.Model
{
    /// <summary>
    /// 帳票部品実行処理間で受渡し可能なモデルデータ
    /// </summary>
    public class CommonRuntimeData
    {
        /// <summary>
        /// コンストラクタ
        /// </summary>
        /// <param name="inputData">入力データ</param>
        public CommonRuntimeData(InputData inputData)
        {
            this.InputData = inputData;
            // A fresh ResultData is created for each instance, so results start empty unless
            // replaced through the setter.
            ResultData = new ResultData();
        }

        /// <summary>
        /// 入力データ
        /// </summary>
        public InputData InputData { get; private set; }

        /// <summary>
        /// リポジトリデータ
        /// </summary>
        public RepositoryData RepositoryData { get; set; }

        /// <summary>
        /// データオブジェクトコンテナ
        /// </summary>
        public DataObjectContainer DataObjectContainer { get; set; }

        /// <summary>
        /// 結果データ
        /// </summary>
        public ResultData ResultData { get; set; }

        /// <summary>
        /// トランザクションマネージャ
        /// </summary>
        public RuntimeTransactionManager QueryTranscationManager { get; set; }

        /// <summary>
        /// クエリリスト
        /// </summary>
        public CommonQuery GetQuery(string queryId)
        {
            // クエリリストを元に指定されたクエリを取得する。
            if (!this.RepositoryData.QueryDic.ContainsKey(queryId))
            {
                // An unknown ID raises error E90071 with the word for the item type and the
                // requested ID, instead of returning null.
                throw new ListSystemException("E90071", new string[] { Word.Query, queryId });
            }
            return this.RepositoryData.QueryDic[queryId];
        }
        
        /// <summary>
        /// CSVリスト
        /// </summary>
        public CommonCsv GetCsv(string csvId)
        {       
            // CSVリストを元に指定されたCSVを取得する。
            if (!this.RepositoryData.CsvDic.ContainsKey(csvId))
            {
                // Same rule as GetQuery, naming the CSV type in the error.
                throw new ListSystemException("E90071", new string[] { Word.Csv, csvId });
            }
            return this.RepositoryData.CsvDic[csvId];
        }
        
        /// <summary>
        /// プラグインリスト
        /// </summary>
        public CommonObject GetObject(string objectId)
        {
            // プラグインリストを元に指定されたプラグインを取得する。
            if (!this.RepositoryData.ObjectDic.ContainsKey(objectId))
            {
                // Same rule again, naming the object type in the error.
                throw new ListSystemException("E90071", new string[] { Word.Object, objectId });
            }
            return this.RepositoryData.ObjectDic[objectId];
        }

        /// <summary>
        /// 帳票生成か？
        /// </summary>
        public bool IsGenerateReport
        {
            get
            {
                // True only when the input has a non-null, non-empty ReportId, for example "R01",
                // and false for null or "".
                return !string.IsNullOrEmpty(this.InputData.ReportId);
            }
        }
    }
}
