/*
 * Holds UCX integration settings and a list of image files to print. IsPrintRdeSpool starts as
 * true. AddImageFile ignores duplicates. GetImageFileAll joins the files with commas in the order
 * they were added, putting the folder in front of each one when a folder is given. For example,
 * "a.png" and "b.png" with folder "img" give "img/a.png,img/b.png", using the platform's path
 * separator.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Text;
using DradeLin.Common.Consts;
using DradeLin.Common.Consts.Enums;
using DradeLin.Common.Util;
using System.IO;

namespace DradeLin.Runtime.Cybelor.Model.Input
{
    /// <summary>
    /// UCX 連携用拡張情報の定義
    /// </summary>
    [Serializable]
    public class UcxInfo
    {
        /// <summary>
        /// コンストラクタ
        /// </summary>
        public UcxInfo()
        {
            // Submission to the print spool is on by default, until it is set otherwise.
            this.IsPrintRdeSpool = true;
        }

        /// <summary>ジョブID
        /// </summary>
        public string JobID { get; set; }

        /// <summary>列ヘッダタイプを参照します
        /// </summary>
        public UcxColumnHeaderType? ColumnHeaderType { get; set; }

        /// <summary>ファイルタイプを参照します
        /// </summary>
        public UcxCsvType? CsvType { get; set; }

        /// <summary>活用モードによらずプリントアグエントへ投入するかどうかの判定 true:する false:しない
        /// </summary>
        public bool IsPrintRdeSpool { get; set; }

        /// <summary>RDEスプール連携時の設定ＲＤＥグループ名 nullは配布設定
        /// </summary>
        public string RDSpoolPrinterGroupName { get; set; }

        /// <summary>RDEスプール連携時の設定ＲＤＥプリンタ名 nullは配布設定
        /// </summary>
        public string RDSpoolPrinterName { get; set; }

        /// <summary>
        /// 印刷対象の画像ファイルのリスト
        /// </summary>
        private List<string> imageFileList = new List<string>();

        /// <summary>
        /// 印刷対象の画像ファイルリストに追加する
        /// </summary>
        public void AddImageFile(string fileName)
        {
            // 同一ファイルを含まない場合のみ追加
            if (!this.imageFileList.Contains(fileName))
            {
                // The duplicate check uses exact string equality, so names that differ only in
                // case are both kept.
                this.imageFileList.Add(fileName);
            }
        }

        /// <summary>
        /// 印刷対象の画像ファイルのフルパスリストを取得する
        /// </summary>
        /// <param name="imageDir">画像格納フォルダ</param>
        public string GetImageFileAll(string imageDir)
        {
            StringBuilder stb = new StringBuilder();
            foreach (string item in this.imageFileList)
            {
                // The comma goes before every item except the first, so there is no trailing
                // comma.
                if (stb.Length != 0)
                {
                    stb.Append(",");
                }
                // With a null or empty folder, the names are written exactly as they were added.
                if (string.IsNullOrEmpty(imageDir))
                {
                    stb.Append(item);
                }
                else
                {
                    stb.Append(Path.Combine(imageDir, item));
                }
            }
            // An empty image list gives an empty string.
            return stb.ToString();
        }
        /// <summary>
        /// 文字列で表現します
        /// </summary>
        /// <returns>文字列表現</returns>
        public override string ToString()
        {
            StringBuilder sb = new StringBuilder();
            sb.Append("[");
            // Writes the job ID, header type, CSV type and image list for logging.
            ToStrUtil.ForStr(sb, this.JobID, "JobID", false);
            ToStrUtil.ForObject(sb, this.ColumnHeaderType, "ColumnHeaderType", false);
            ToStrUtil.ForObject(sb, this.CsvType, "CsvType", false);
            ToStrUtil.ForObList(sb, this.imageFileList, "imageFileList");
            sb.Append("]");
            return sb.ToString();
        }

    }
}
