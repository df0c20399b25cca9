/*
 * Describes one print entry of a request: its sequence number, output mode, report kind, target
 * printer and host name, plus flags for showing the local printer dialog and for preview. The
 * class is marked Serializable, and ToString renders every property as one bracketed string.
 */
using System;
using System.Text;
using DradeLin.Common.Consts.Enums;
using DradeLin.Common.Util;

namespace DradeLin.Runtime.Cybelor.Model.Input
{
    /// <summary>
    /// 出力情報です。
    /// </summary>
    [Serializable()]
    public class PrintInfo
    {

        #region public

        /// <summary>
        /// 連番です。
        /// </summary>
        public int No { get; set; }

        /// <summary>
        /// 出力モードです。
        /// </summary>
        public RuntimeMode RuntimeMode { get; set; }

        /// <summary>
        /// 帳票区分です。
        /// </summary>
        public PrintDiv PrintDiv { get; set; }

        /// <summary>
        /// プリンターIDです。
        /// </summary>
        public string PrinterId { get; set; }

        /// <summary>
        /// プリンター名です。
        /// </summary>
        public string PrinterName { get; set; }

        /// <summary>
        /// ホスト名です。
        /// </summary>
        public string HostName { get; set; }

        /// <summary>
        /// ローカルプリンター指定のダイアログを表示するかを表す値です。
        /// </summary>
        public bool LocalPrintPrinterDialog { get; set; }
		
        /// <summary>
        /// プレビューを行うかどうかを表す値です。
        /// </summary>
        public bool OwfPreview { get; set; }

		/// <summary>
        /// 出力情報を文字列で返します。
        /// </summary>
        /// <returns>文字列</returns>
        public override string ToString()
        {
            // The properties appear inside square brackets in declaration order; ToStrUtil formats
            // each one, with separate helpers for string and bool values.
            StringBuilder buf = new StringBuilder();
            buf.Append("[");
            ToStrUtil.ForObject(buf, No, "No");
            ToStrUtil.ForObject(buf, RuntimeMode, "RuntimeMode");
            ToStrUtil.ForObject(buf, PrintDiv, "PrintDiv");
            ToStrUtil.ForStr(buf, PrinterId, "PrinterId");
            ToStrUtil.ForStr(buf, PrinterName, "PrinterName");
            ToStrUtil.ForStr(buf, HostName, "HostName");
            ToStrUtil.ForBool(buf, LocalPrintPrinterDialog, "LocalPrintPrinterDialog");
            ToStrUtil.ForBool(buf, OwfPreview, "OwfPreview");
            buf.Append("]");

            return buf.ToString();
        }

		#endregion public

    }
}
