/*
 * Holds ListWorks integration settings: save directory, author, logical destination, an optional
 * output mode and note lines. The constructor creates an empty note list, so SetNote can append
 * right away. ToString writes every field, including the notes, for logging.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Text;
using DradeLin.Common.Consts;
using DradeLin.Common.Util;

namespace DradeLin.Runtime.Cybelor.Model.Input
{
    /// <summary>
    /// LISTWORKS 連携用拡張情報の定義
    /// </summary>
    [Serializable]
    public class ListWorksInfo
    {
        /// <summary>帳票ファイル保存ディレクトリ</summary>
        public string KeepDir { get; set; }

        /// <summary>
        /// 注記行コメントリスト
        /// </summary>
        public List<string> NoteList { get; set; }

        /// <summary>
        /// 作成者
        /// </summary>
        public string Maker { get; set; }

        /// <summary>
        /// 論理宛先
        /// </summary>
        public string LmLogicalDestination { get; set; }

        /// <summary>
        /// 出力モード
        /// </summary>
        public bool? LmOutMode { get; set; }


        /// <summary>
        /// コンストラクタ
        /// </summary>
        public ListWorksInfo()
        {
            // Starting with an empty list means ToString and SetNote work before any notes are
            // added.
            this.NoteList = new List<string>();
        }

        /// <summary>
        /// 注記行コメントリストを設定します
        /// </summary>
        /// <param name="NoteList">Noteリスト</param>
        public void SetNote(params string[] NoteList)
        {
            // Appends to the notes already there, so repeated calls add up instead of replacing
            // them.
            this.NoteList.AddRange(NoteList);
        }

        /// <summary>
        /// 文字列で表現します
        /// </summary>
        /// <returns>文字列表現</returns>
        public override string ToString()
        {
            StringBuilder sb = new StringBuilder();
            sb.Append("[");
            ToStrUtil.ForStr(sb, this.KeepDir, "KeepDir", false);
            ToStrUtil.ForStr(sb, this.Maker, "Maker", false);
            ToStrUtil.ForList(sb, this.NoteList, "NoteList", false);
            ToStrUtil.ForStr(sb, this.LmLogicalDestination, "LmLogicalDestination", false);
            // LmOutMode is nullable, so unset, true and false can all appear.
            ToStrUtil.ForBool(sb, this.LmOutMode, "LmOutMode", false);
            sb.Append("]");
            return sb.ToString();
        }

    }
}
