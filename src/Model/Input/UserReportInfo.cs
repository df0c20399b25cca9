/*
 * Holds a user's report registration input: a project ID, a report ID, an output directory, a
 * customize key, a list of culture names and a map from keys to uploaded template paths. The
 * constructor creates both collections, so Cultures and UploadTemplatePath are never null. Their
 * getters return the live collections, so later additions show through any reference a caller
 * already holds. AddCulture and AddUploadTemplatePath reject a null or empty culture or key with
 * an ArgumentException before changing anything.
 */
using System.Collections.Generic;

namespace DradeLin.Runtime.Cybelor.Model.Input
{


    /// <summary>
    /// Mason管理-ユーザー的情報登録画面用の入力情報クラス。
    /// </summary>
    /// <remarks></remarks>
    /// <history>
    /// Ver1.0.0:2015/09/03
    /// </history>
    public class UserReportInfo
    {

        /// <summary>プロジェクトID。</summary>
        public string ProjectId { get; set; }

        /// <summary>帳票ID。</summary>
        public string ReportId { get; set; }

        /// <summary>出力先ディレクトリー。</summary>
        public string OutputDir { get; set; }

        /// <summary>カスタマイズキー。</summary>
        public string CustomizeKey { get; set; }

        /// <summary>カスタマイズキー</summary>
        public static readonly string ALL = "ALL";

        /// <summary>カスタマイズキー</summary>
        public static readonly string TEMPLATE = "TEMPLATE";

        /// <summary>カスタマイズキー</summary>
        public static readonly string CONFIG = "CONFIG";

        private List<string> cultures;

        /// <summary>
        /// 文化情報一覧
        /// </summary>
        /// <returns></returns>
        /// <history>Ver1.0.0:2015/09/03</history>
        public List<string> Cultures {
            get { return this.cultures; }
        }

        private Dictionary<string, string> uploadTemplatePath;

        /// <summary>
        /// アップロードされたテンプレート格納情報
        /// </summary>
        /// <returns></returns>
        /// <history>Ver1.0.0:2015/09/03</history>
        public Dictionary<string, string> UploadTemplatePath {
            get { return this.uploadTemplatePath; }
        }

        /// <summary>
        /// コンストラクタ。
        /// </summary>
        /// <returns></returns>
        /// <history>Ver1.0.0:2015/09/03</history>
        public UserReportInfo()
        {
            this.cultures = new List<string>();
            this.uploadTemplatePath = new Dictionary<string, string>();
        }

        /// <summary>
        /// 文化情報一覧追加
        /// </summary>
        /// <returns></returns>
        /// <history>Ver1.0.0:2015/09/03</history>
        public void AddCulture(string culture)
        {
            if (string.IsNullOrEmpty(culture)) {
                throw new System.ArgumentException("culture cannot be null or empty");
            }
            // No duplicate check is made, so adding the same culture twice stores it twice.
            this.cultures.Add(culture);
        }

        /// <summary>
        /// アップロードされたテンプレートのファイルパス追加
        /// </summary>
        /// <returns></returns>
        /// <history>Ver1.0.0:2015/09/03</history>
        public void AddUploadTemplatePath(string key, string path)
        {
            if (string.IsNullOrEmpty(key)) {
            throw new System.ArgumentException("key cannot be null or empty");
            }
            // The path itself is not checked and may be null or empty. Dictionary.Add throws
            // ArgumentException if the key is already present, so registering the same key twice
            // fails.
            this.uploadTemplatePath.Add(key, path);
        }
    }
}
