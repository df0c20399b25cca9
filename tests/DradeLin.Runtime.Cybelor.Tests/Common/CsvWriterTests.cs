using System.Collections.Generic;
using System.IO;
using DradeLin.Common.Consts.Enums;
using DradeLin.Common.Util;
using Xunit;

namespace DradeLin.Runtime.Cybelor.Tests.Common
{
    /// <summary>
    /// CSV files as the CSV editing writes them.
    /// </summary>
    public class CsvWriterTests
    {
        [Fact]
        public void QuotesEveryValueAndDoublesInnerQuotes()
        {
            byte[] text = Write(Encoding.UTF8, Quotation.Double, "CAPTION", "F1@", "a\"b,c", null, 12);
            Assert.Equal("CAPTION\n\"F1@\",\"a\"\"b,c\",\"\",\"12\"\n", System.Text.Encoding.UTF8.GetString(text));
        }

        [Theory]
        [InlineData(Encoding.ShiftJIS, new byte[] { 0x82, 0xA0, 0x81, 0x60, 0x0A })]
        [InlineData(Encoding.UTF8, new byte[] { 0xE3, 0x81, 0x82, 0xEF, 0xBD, 0x9E, 0x0A })]
        public void WritesTheEncodingWithoutByteOrderMark(Encoding encoding, byte[] expected)
        {
            Assert.Equal(expected, Write(encoding, Quotation.None, null, null, StrUtil.ConvertWaveDash("あ\u301C")));
        }

        private static byte[] Write(Encoding encoding, Quotation quotation, string firstRow, string firstColumn, params object[] row)
        {
            string path = Path.GetTempFileName();
            File.Delete(path);
            var writer = new CsvWriter(encoding, Delimiter.Comma, quotation) { FirstRow = firstRow, NewLineChar = "LF" };
            writer.Open(path);
            writer.FirstColumn = firstColumn;
            writer.Write(new List<object>(row), false);
            writer.Close();
            byte[] bytes = File.ReadAllBytes(path);
            File.Delete(path);
            return bytes;
        }
    }
}
