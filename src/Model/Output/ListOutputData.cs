using System;
using System.Collections.Generic;
using DradeLin.Common.Consts.Enums;

namespace DradeLin.Runtime.Cybelor.Model.Output
{
    /// <summary>
    /// ジェネリックリスト処理結果登録データオブジェクトを表します。
    /// </summary>
    [Serializable]
    public class ListOutputData
    {
        /// <summary>
        /// コンストラクタ
        /// </summary>
        public ListOutputData()
        {
        }


        /// <summary>要求ID</summary>
        public string RequestId { get; set; }

        /// <summary>連番</summary>
        public int No { get; set; }

        /// <summary>プリンタID</summary>
        public string PrinterId { get; set; }

        /// <summary>印刷区分</summary>
        public PrintDiv PrintDiv { get; set; }

        /// <summary>帳票ID</summary>
        public string ReportId { get; set; }

        /// <summary>ジェネリックリスト処理結果データ状態</summary>
        public ListOutputDataState State { get; set; }

        /// <summary>帳票状態</summary>
        public bool ReportState { get; set; }

        /// <summary>エラーメッセージID</summary>
        public string ErrorMessage { get; set; }

        /// <summary>エラー詳細メッセージID</summary>
        public string DetailMessage { get; set; }

        /// <summary>CSV ファイルパス</summary>
        public string CsvFilePath { get; set; }

        /// <summary>帳票ファイルパス</summary>
        public string ReportFilePath { get; set; }

        /// <summary>登録日時</summary>
        public string RegistDate { get; set; }

        /// <summary>LC分類</summary>
        public List<string> CategoryList { get; set; }

        /// <summary>削除フラグ</summary>
        public bool DeleteFlg { get; set; }

        /// <summary>帳票名称</summary>
        public string ReportName { get; set; }
    }
}
