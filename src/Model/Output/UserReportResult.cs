/*
 * Collects the paths of files created by a user report run and any error messages. Both lists
 * start empty. FileList can be replaced through its setter, while error messages can only be added
 * through AddErrorDetails.
 */
using System.Collections.Generic;

namespace DradeLin.Runtime.Cybelor.Model.Output
{
    /// <summary>
    /// ユーザ帳票実行結果を表す。
    /// </summary>
    public class UserReportResult
    {
        private List<string> fileList;
        private List<string> errorDetails;

        /// <summary>
        /// ユーザ帳票実行結果の初期化を行う
        /// </summary>
        public UserReportResult()
        {
            this.fileList = new List<string>();
            this.errorDetails = new List<string>();
        }

        /// <summary>
        /// 作成したファイルパスリストを取得する
        /// </summary>
        public List<string> FileList { get { return this.fileList; } set { this.fileList = value; } }

        /// <summary>
        /// 例外のメッセージのリストを取得する。
        /// </summary>
        public List<string> ErrorDetails { get { return this.errorDetails; } }

        /// <summary>
        /// 例外のメッセージを登録する。
        /// </summary>
        public void AddErrorDetails(string errorDetail)
        {
            // Messages are kept in the order they were added; duplicates are allowed.
            this.errorDetails.Add(errorDetail);
        }
        
    }
}
