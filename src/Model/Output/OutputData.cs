using DradeLin.Runtime.Cybelor.Model.Input;
using System;
using System.IO;

namespace DradeLin.Runtime.Cybelor.Model.Output
{
    /// <summary>出力データ</summary>
    [Serializable]
    public class OutputData
    {
        /// <summary>帳票ファイル</summary>
        public System.IO.FileInfo ReportFile { get; set; }
        /// <summary>帳票ファイルURI</summary>
        public string ReportFileUri { get; set; }
        /// <summary>エラー情報</summary>
        public Exception Exception { get; set; }

        /// <summary>プリンタ情報</summary>
        public PrintInfo PrintInfo { get; set; }
    }
}
