/*
 * Holds a fax destination for the fax integration. The constructor requires a non-empty fax
 * number. GetFaxInfo joins the fax number, name, department, address and phone in that fixed order
 * with commas, leaving out null or empty fields. For example, FaxNo "F1", Name "N", Tel "T" with
 * the rest unset give "F1,N,T". ToString lists the same fields for logging.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Text;
using DradeLin.Common.Consts;
using DradeLin.Common.Util;
using DradeLin.Common.Resources;

namespace DradeLin.Runtime.Cybelor.Model.Input
{
    /// <summary>
    /// PCFax 連携用拡張情報の定義
    /// </summary>
    [Serializable]
    public class FaxInfo
    {
        private static readonly string DELIMITER = ",";
        /// <summary>Fax番号</summary>
        public string FaxNo { get; set; }

        /// <summary>相手先名</summary>
        public string Name { get; set; }

        /// <summary>所属</summary>
        public string Shozoku { get; set; }

        /// <summary>住所</summary>
        public string Address { get; set; }

        /// <summary>TEL番号</summary>
        public string Tel { get; set; }

        /// <summary>
        /// FAXへの送信引数を作成するのに必須のFAX番号を指定して初期化します
        /// </summary>
        /// <param name="faxNo">Fax番号</param>
        public FaxInfo(string faxNo)
        {
            // Rejects null or empty numbers with message E20036, so GetFaxInfo starts with at
            // least one field.
            if (string.IsNullOrEmpty(faxNo))
            {
                throw new ArgumentException(MessageManager.GetMessage("E20036", Word.FaxInfo));
            }

            this.FaxNo = faxNo;
        }

        /// <summary>
        /// FAXへの送信引数を作成します
        /// </summary>
        /// <returns>Fax情報</returns>
        public string GetFaxInfo()
        {
            // The fixed field order sets the position of each value in the argument string.
            List<string> list = new List<string>();
            list.Add(this.FaxNo);
            list.Add(this.Name);
            list.Add(this.Shozoku);
            list.Add(this.Address);
            list.Add(this.Tel);
            StringBuilder stb = new StringBuilder();

            foreach (string item in list)
            {
                // null or empty チェック
                if (string.IsNullOrEmpty(item) == false)
                {
                    // Every kept field gets a trailing comma; the last one is removed after the
                    // loop.
                    stb.Append(item).Append(DELIMITER);
                }
            }
            // 最後のデリミタを削除
            stb.Remove(stb.Length - 1, 1);

            return stb.ToString();
        }

        /// <summary>
        /// 文字列で表現します
        /// </summary>
        /// <returns>文字列表現</returns>
        public override string ToString()
        {
            // Formats all five fields through ToStrUtil inside square brackets.
            StringBuilder sb = new StringBuilder();
            sb.Append("[");
            ToStrUtil.ForObject(sb, this.FaxNo, "FaxNo", false);
            ToStrUtil.ForObject(sb, this.Name, "Name", false);
            ToStrUtil.ForObject(sb, this.Shozoku, "Shozoku", false);
            ToStrUtil.ForObject(sb, this.Address, "Address", false);
            ToStrUtil.ForObject(sb, this.Tel, "Tel", false);
            sb.Append("]");
            return sb.ToString();
        }
    }
}
