/*
 * Serializable set of CSV output settings. The enum settings are nullable, so an unset value can
 * be told apart from any enum member, and ToString renders all six values as a bracketed trace
 * string.
 */
using System;
using System.Text;
using DradeLin.Common.Consts.Enums;

namespace DradeLin.Runtime.Cybelor.Model.Input
{
    /// <summary>CSV情報</summary>
    [Serializable]
    public class CsvInfo
    {
        /// <summary>出力時の文字エンコード</summary>
        public DradeLin.Common.Consts.Enums.Encoding? Encoding { get; set; }

        /// <summary>出力形式</summary>
        public Delimiter? Delimiter { get; set; }

        /// <summary>クォーテーション有無</summary>
        public Quotation? Quotation { get; set; }

        /// <summary>ヘルプ機能の表示文字列</summary>
        public string Caption { get; set; }

        /// <summary>改行コード</summary>
        public string NewLineChar { get; set; }

        /// <summary>出力ファイル名</summary>
        public string OutputFileName { get; set; }

        /// <summary>出力文字列</summary>
        /// <returns>オブジェクトのトレース情報</returns>
        public override string ToString()
        {
            // The enum values go through ToStrUtil.ForObject and the strings through ForStr, in
            // declaration order, between square brackets.
            var ret = new StringBuilder();
            ret.Append("[");
            DradeLin.Common.Util.ToStrUtil.ForObject(ret, this.Encoding, "Encoding", false);
            DradeLin.Common.Util.ToStrUtil.ForObject(ret, this.Delimiter, "Delimiter", false);
            DradeLin.Common.Util.ToStrUtil.ForObject(ret, this.Quotation, "Quotation", false);
            DradeLin.Common.Util.ToStrUtil.ForStr(ret, this.Caption, "Caption", false);
            DradeLin.Common.Util.ToStrUtil.ForStr(ret, this.NewLineChar, "NewLineChar", false);
            DradeLin.Common.Util.ToStrUtil.ForStr(ret, this.OutputFileName, "OutputFileName", false);
            ret.Append("]");
            return ret.ToString();
        }
    }
}
