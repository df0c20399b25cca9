/*
 * Holds the per-run input for the list creator: the input CSV path, form definition names per
 * report, fax send and receive details, printer properties and collected image file names. The
 * constructor creates the collections, so they are never null, and their setters are private, so
 * callers change them only through the add and set methods. Two helpers turn stored paths into
 * semicolon-separated strings for later steps. The class is marked Serializable, so every field
 * value it holds must be serializable too.
 */
using System.Collections.Generic;
using System;
using System.Text;
using System.IO;
using DradeLin.Common.Data;
using DradeLin.Common.Util;
using DradeLin.Common.Consts;
using DradeLin.Common.Configuration.Server;
using DradeLin.Common.Resources;

namespace DradeLin.Runtime.Cybelor.Model.Input
{
    /// <summary>
    /// リストクリエータの入力ファイルを保持するクラス
    /// </summary>
    [Serializable]
    public class ListCreatorInfo
    {

        /// <summary>
        /// Image names are kept in insertion order, and AddImageFileName drops duplicates. The list
        /// is read only by GetImageFileAll.
        /// </summary>
        private List<string> imageFileList;

        /// <summary>
        /// Excel帳票のシート切替方式設定フラグ（共通）
        /// true: 行フィード(^K)によるシート切替方式
        /// false: REPORT設定によるシート切替方式
        /// </summary>
        public bool? ExcelChangeSheetMode;

        /// <summary>
        /// コンストラクタ
        /// </summary>
        public ListCreatorInfo()
        {
            // Defaults to true, matching the documented initial value.
            AutoFirstColumnForMultiForm = true;

            // The collections are created here, so SetFormDefinitionName and AddFaxRcvInfo can be
            // called straight after construction.
            FormDefinitionNameDic = new Dictionary<string, string>();

            FaxRcvInfoList = new List<FaxInfo>();
            imageFileList = new List<string>();
        }

        /// <summary>
        /// LC入出力情報CSVファイルパス
        /// </summary>
        public string LcInputCsvFilePath
        {
            get;
            set;
        }

        /// <summary>
        /// 帳票ごとの帳票定義体名
        /// 帳票定義体名が指定されていない時はreport_id.frmのKey登録無し
        /// </summary>
        public Dictionary<string, string> FormDefinitionNameDic
        {
            get;
            private set;
        }

        /// <summary>
        /// 複数帳票の場合の帳票IDカラムの自動付加フラグ
        /// true: 初期値 下位層に情報連携しない(GrfParamInfo)
        /// (未使用)false: 下位層に情報連携する
        /// </summary>
        public bool AutoFirstColumnForMultiForm { get; set; }

        /// <summary>
        /// プリンタドライバのプロパティ設定
        /// </summary>
        public Object PrintProperties
        {
            get;
            set;
        }

        /// <summary>
        /// DradeLinリモート用
        /// Fax送信情報
        /// </summary>
        public FaxInfo FaxSendInfo
        {
            set;
            get;
        }

        /// <summary>
        /// DradeLinリモート用
        /// Fax受信情報ファイルリスト
        /// </summary>
        public List<FaxInfo> FaxRcvInfoList
        {
            get;
            private set;
        }

        /// <summary>
        /// FAX件名
        /// </summary>
        public string FaxSubject
        {
            get;
            set;
        }

        /// <summary>
        /// FAX本文
        /// </summary>
        public string FaxComment
        {
            get;
            set;
        }

        public string FaxInputRcvFileName
        {
            get;
            set;
        }

        public string FaxRcvFileName
        {
            get;
            set;
        }

        // 差込情報出力ファイル
        public string PropertyReplace { get; set; }

        /// <summary>
        /// FAX受信情報追加
        /// </summary>
        /// <param name="faxInfo">Fax受信情報</param>
        public void AddFaxRcvInfo(FaxInfo faxInfo)
        {
            if (faxInfo == null)
            {
                // A null entry is rejected with ArgumentException, so FaxRcvInfoList never
                // contains null.
                throw new ArgumentException(MessageManager.GetMessage("E20036", Word.Fax));
            }
            FaxRcvInfoList.Add(faxInfo);
            return;
        }

        public bool HasMultipleFaxRcvInfo()
        {
            // Returns true only for two or more entries. Zero or one entry gives false.
            return FaxRcvInfoList.Count > 1;
        }

        /// <summary>
        /// 帳票ごとの帳票定義体わり当て
        /// </summary>
        /// <param name="reportId">帳票名</param>
        /// <param name="formDefinictionName">帳票定義体</param>
        public void SetFormDefinitionName(string reportId, string formDefinictionName)
        {
            // The indexer overwrites, so setting the same reportId twice keeps the last name. A
            // null reportId throws ArgumentNullException.
            FormDefinitionNameDic[reportId] = formDefinictionName;
        }

        /// <summary>
        /// イメージファイル名を追加
        /// </summary>
        /// <param name="fileName">イメージファイル名</param>
        public void AddImageFileName(string fileName)
        {
            // The comparison is exact and case-sensitive, so "A.png" and "a.png" are both kept.
            if (!imageFileList.Contains(fileName))
            {
                imageFileList.Add(fileName);
            }
        }

        /// <summary>
        /// 差込情報出力ファイルのファイル名だけの取得
        /// </summary>
        /// <param name="propertyReplace">差込情報出力ファイル</param>
        /// <returns></returns>
        public string GetPropertyReplaceFileOnlyName(string propertyReplace)
        {
            // Works on the argument rather than the PropertyReplace property. Null or empty input
            // returns null, not an empty string.
            if (string.IsNullOrEmpty(propertyReplace))
            {
                return null;
            }

            StringBuilder sb = new StringBuilder();

            // Empty segments are dropped. For example, "C:\a\x.txt;;D:\b\y.txt" gives
            // "x.txt;y.txt", and input of only ";" gives "".
            string[] propertyReplaceArray = propertyReplace.Split(new char[] { ';' }, StringSplitOptions.RemoveEmptyEntries);

            foreach (var propertyRepl in propertyReplaceArray)
            {
                if (sb.Length != 0)
                {
                    sb.Append(";");
                }
                // FileInfo only parses the path here and does not require the file to exist. Name
                // keeps the last path segment, including its extension.
                FileInfo fileInfo = new FileInfo(propertyRepl);
                sb.Append(fileInfo.Name);
            }
            return sb.ToString();
        }

        /// <summary>
        /// Joins all image names with ";", in the order they were added. With no images it returns
        /// "".
        /// </summary>
        public string GetImageFileAll(string imageDir)
        {
            StringBuilder sb = new StringBuilder();
            foreach (string imageFile in imageFileList)
            {
                if (sb.Length != 0)
                {
                    sb.Append(";");
                }
                // A null or empty imageDir leaves names as stored. Otherwise Path.Combine prefixes
                // each one, so "img" with a.png and b.png yields "img\a.png;img\b.png" on Windows.
                // A rooted name is kept unchanged.
                if (string.IsNullOrEmpty(imageDir))
                {
                    sb.Append(imageFile);
                }
                else
                {
                    sb.Append(Path.Combine(imageDir, imageFile));
                }
            }
            return sb.ToString();
        }



        /// <summary>
        /// 文字列表現に変換します。
        /// </summary>
        /// <returns>文字列表現</returns>
        public override string ToString()
        {
            // 各編集情報を文字列に変換して返す
            StringBuilder sb = new StringBuilder();

            // ToStrUtil appends each field in a fixed order inside square brackets. The image file
            // list is not included in this output.
            sb.Append("[");
            ToStrUtil.ForStr(sb, LcInputCsvFilePath, "LcInputCsvFilePath", false); 
            ToStrUtil.ForDic<string, string>(sb, FormDefinitionNameDic, "FormDefinitionName");
            ToStrUtil.ForBool(sb, ExcelChangeSheetMode, "ExcelChangeSheetMode", false);
            ToStrUtil.ForBool(sb, AutoFirstColumnForMultiForm, "AutoFirstColumnForMultiForm", false);
            ToStrUtil.ForObject(sb, PrintProperties, "PrintProperties", false);
            ToStrUtil.ForStr(sb, FaxSubject, "FaxSubject", false);
            ToStrUtil.ForStr(sb, FaxComment, "FaxComment", false);
            ToStrUtil.ForStr(sb, FaxInputRcvFileName, "FaxInputRcvFileName", false);
            ToStrUtil.ForStr(sb, FaxRcvFileName, "FaxRcvFileName", false);
            ToStrUtil.ForStr(sb, PropertyReplace, "PropertyReplace", false);
            ToStrUtil.ForObject(sb, FaxSendInfo, "FaxSendInfo", true);
            ToStrUtil.ForObList(sb, FaxRcvInfoList, "FaxRcvInfoList");

            sb.Append("]");
            return sb.ToString();
        }
    }
}
