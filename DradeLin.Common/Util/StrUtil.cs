using System;
using System.Collections.Generic;
using System.Text;

namespace DradeLin.Common.Util
{
    /// <summary>
    /// String helpers.
    /// </summary>
    public static class StrUtil
    {
        static StrUtil()
        {
            // Shift_JIS is a code page encoding.
            System.Text.Encoding.RegisterProvider(CodePagesEncodingProvider.Instance);
        }

        /// <summary>
        /// Returns the .NET encoding of an encoding setting; UTF-8 is written without a byte order mark.
        /// </summary>
        public static System.Text.Encoding GetEncoding(DradeLin.Common.Consts.Enums.Encoding encoding)
        {
            return encoding == DradeLin.Common.Consts.Enums.Encoding.ShiftJIS
                ? System.Text.Encoding.GetEncoding("shift_jis")
                : new UTF8Encoding(false);
        }

        /// <summary>
        /// Replaces the wave dash (U+301C), which Shift_JIS cannot write, with the full-width
        /// tilde (U+FF5E) that Shift_JIS writes as its wave dash.
        /// </summary>
        public static string ConvertWaveDash(string value)
        {
            return value.Replace('\u301C', '\uFF5E');
        }

        /// <summary>
        /// Joins the lines with new lines.
        /// </summary>
        public static string ToNewLineString(List<string> lines)
        {
            return string.Join(Environment.NewLine, lines);
        }
    }
}
