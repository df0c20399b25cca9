/*
 * Holds the results of one runner run: per-output entries, the CSV file or its blob URI, the
 * exception of a failed run and the worker thread of an asynchronous run. The lookups scan
 * OutputDataList in order, matching on print number, print division or printer ID. The filtered
 * list getters return null rather than an empty list when nothing matches, so callers must check
 * for null. The thread field is excluded from serialization.
 */
using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using System.Threading;
using DradeLin.Common.Consts.Enums;

namespace DradeLin.Runtime.Cybelor.Model.Output
{
    /// <summary>
    /// DradeLinRunnerの結果情報を保持するクラスです。
    /// </summary>
    [Serializable]
    public class ResultData
    {
        /// <summary>
        /// 出力データ
        /// </summary>
        public List<OutputData> OutputDataList;

        /// <summary>
        /// 非同期スレッドのハンドラ
        /// </summary>
        [NonSerializedAttribute]
        public Thread asyncThread;
        /// <summary>
        /// コンストラクタ
        /// </summary>
        public ResultData()
        {
            // All three lists are created here, so adding to them never meets null.
            this.OutputDataList = new List<OutputData>();
            this.DeleteTempleteReportIdList = new List<String>();
            this.LcMultiNodDataReportIdList = new List<String>();
        }
        /// <summary>
        /// テンプレート者削除対象帳票ID群
        /// </summary>
        public List<String> DeleteTempleteReportIdList { get; internal set; }
        /// <summary>
        /// LC多画面のデータ帳票ID群
        /// </summary>
        public List<String> LcMultiNodDataReportIdList { get; internal set; }
        /// <summary>
        /// CSVファイル
        /// </summary>  
        public FileInfo CsvFile { get; set; }
        /// <summary>
        /// CSVファイルURI
        /// </summary>
        public String CsvFileUri { get; set; }
        /// <summary>
        /// Exception
        /// </summary>
        public Exception Exception { get; set; }

        #region メソッド
        /// <summary>
        /// 出力データを追加する<br/>
        /// </summary>
        /// <param name="outputData"></param>
        public void AddOutputData(OutputData outputData)
        {
            this.OutputDataList.Add(outputData);
        }
        /// <summary>
        /// 出力データを取得する<br/>
        /// </summary>
        public OutputData GetOutputData()
        {
            // Returns the first entry, or null when the list is empty.
            if (this.OutputDataList.Count == 0)
            {
                return null;
            }
            return this.OutputDataList[0];
        }
        /// <summary>
        /// 出力データを取得する<br/>
        /// </summary>
        /// <param name="no"></param>
        public OutputData GetOutputData(int no)
        {
            // Returns the first entry whose PrintInfo.No matches, or null when none does.
            foreach (OutputData outputData in this.OutputDataList)
            {
                if (outputData.PrintInfo.No == no)
                {
                    return outputData;
                }
            }
            return null;
        }
        /// <summary>
        /// 出力データリストを取得する<br/>
        /// </summary>
        public List<OutputData> GetOutputDataList()
        {
            return this.OutputDataList;
        }

        /// <summary>
        /// 出力データリストを取得する<br/>
        /// </summary>
        public List<OutputData> GetOutputDataList(PrintDiv printDiv)
        {
            // Returns null, not an empty list, when no entry has this print division.
            IEnumerable<OutputData> p = from r in OutputDataList where r.PrintInfo.PrintDiv == printDiv select r;
            if (p.Count() == 0)
            {
                return null;
            }
            return p.ToList<OutputData>();
        }

        /// <summary>
        /// 出力データリストを取得する<br/>
        /// </summary>
        public List<OutputData> GetOutputDataList(String printerId)
        {
            // Matches printer IDs with ==, so a null printerId finds entries without a printer;
            // null is returned when none match.
            IEnumerable<OutputData> p = from r in OutputDataList where r.PrintInfo.PrinterId == printerId select r;
            if (p.Count() == 0)
            {
                return null;
            }
            return p.ToList<OutputData>();
        }
        #endregion

        #region プロパティ
        /// <summary>
        /// 非同期スレッド
        /// </summary>
        public Thread AsyncThread
        {
            get
            {
                // Wraps the public asyncThread field; being non-serialized, it is null after
                // deserialization.
                return this.asyncThread;
            }
            set
            {
                this.asyncThread = value;
            }
        }
        #endregion
    }
}
