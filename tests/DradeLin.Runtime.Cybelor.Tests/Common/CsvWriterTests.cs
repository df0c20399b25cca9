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
            string text = Write(Encoding.UTF8, Quotation.Double, "F1@", new List<object> { "a\"b,c", null, 12 });
            Assert.Equal("CAPTION\n\"F1@\",\"a\"\"b,c\",\"\",\"12\"\n", text);
        }

        [Theory]
        [InlineData(Encoding.ShiftJIS, new byte[] { 0x82, 0xA0, 0x81, 0x60, 0x0A })]
        [InlineData(Encoding.UTF8, new byte[] { 0xE3, 0x81, 0x82, 0xEF, 0xBD, 0x9E, 0x0A })]
        public void WritesTheEncodingWithoutByteOrderMark(Encoding encoding, byte[] expected)
        {
            string path = Path.GetTempFileName();
            File.Delete(path);
            var writer = new CsvWriter(encoding, Delimiter.Comma, Quotation.None) { NewLineChar = "LF" };
            writer.Open(path);
            writer.Write(new List<object> { StrUtil.ConvertWaveDash("あ\u301C") }, false);
            writer.Close();
            Assert.Equal(expected, File.ReadAllBytes(path));
            File.Delete(path);
        }

        private static string Write(Encoding encoding, Quotation quotation, string firstColumn, List<object> row)
        {
            string path = Path.GetTempFileName();
            File.Delete(path);
            var writer = new CsvWriter(encoding, Delimiter.Comma, quotation) { FirstRow = "CAPTION", NewLineChar = "LF" };
            writer.Open(path);
            writer.FirstColumn = firstColumn;
            writer.Write(row, false);
            writer.Close();
            string text = File.ReadAllText(path);
            File.Delete(path);
            return text;
        }
    }
}
