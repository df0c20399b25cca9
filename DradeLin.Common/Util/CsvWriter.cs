using System;
using System.Collections.Generic;
using System.Globalization;
using System.IO;
using DradeLin.Common.Consts.Enums;

namespace DradeLin.Common.Util
{
    /// <summary>
    /// Writes a CSV file: rows of values joined by the delimiter, each value in double quotes
    /// (inner quotes doubled) when quoting is on, lines ended by NewLineChar.
    /// </summary>
    public class CsvWriter
    {
        private readonly System.Text.Encoding encoding;

        private readonly string separator;

        private readonly bool quote;

        private StreamWriter writer;

        /// <summary>Line written first when the file is opened, if set.</summary>
        public string FirstRow { get; set; }

        /// <summary>Line end: CRLF, LF, CR or the characters themselves; CRLF when not set.</summary>
        public string NewLineChar { get; set; }

        /// <summary>Value written before the values of each row, if set.</summary>
        public string FirstColumn { get; set; }

        /// <param name="quotation">Double quotes every value; None or null quotes none</param>
        public CsvWriter(DradeLin.Common.Consts.Enums.Encoding encoding, Delimiter delimiter, Quotation? quotation)
        {
            this.encoding = StrUtil.GetEncoding(encoding);
            this.separator = EnumUtil.GetFileSeparater(delimiter);
            this.quote = quotation == Quotation.Double;
        }

        /// <summary>
        /// Creates the file and writes FirstRow.
        /// </summary>
        public void Open(string path)
        {
            writer = new StreamWriter(path, false, encoding);
            if (!string.IsNullOrEmpty(FirstRow))
            {
                Write(FirstRow);
            }
        }

        /// <summary>
        /// Writes a row: FirstColumn, if set, then the values (null as empty; others in the
        /// invariant culture).
        /// </summary>
        /// <param name="flush">write the row through to the file at once</param>
        public void Write(List<object> values, bool flush)
        {
            var fields = new List<string>();
            if (FirstColumn != null)
            {
                fields.Add(Field(FirstColumn));
            }
            foreach (object value in values)
            {
                fields.Add(Field(Convert.ToString(value, CultureInfo.InvariantCulture)));
            }
            Write(string.Join(separator, fields));
            if (flush)
            {
                writer.Flush();
            }
        }

        /// <summary>
        /// Writes a line as it is.
        /// </summary>
        public void Write(string line)
        {
            writer.Write(line);
            writer.Write(LineEnd());
        }

        /// <summary>
        /// Closes the file.
        /// </summary>
        public void Close()
        {
            if (writer != null)
            {
                writer.Dispose();
                writer = null;
            }
        }

        private string Field(string value)
        {
            return quote ? "\"" + value.Replace("\"", "\"\"") + "\"" : value;
        }

        private string LineEnd()
        {
            switch (NewLineChar)
            {
                case null:
                case "":
                case "CRLF": return "\r\n";
                case "LF": return "\n";
                case "CR": return "\r";
                default: return NewLineChar;
            }
        }
    }
}
