// Stand-in for List Creator, the outside form-printing product that the runtime's ListCreator
// connector drives. It takes what the connector hands it (form definition, CSV data file, print
// settings) and writes one plain output file per print request; it prints nothing.
using System;
using System.Collections.Generic;
using System.IO;
using System.Text;
using Microsoft.VisualBasic.FileIO;
using Stubs;

namespace LcApi
{
    /// <summary>
    /// One print request handed to List Creator.
    /// </summary>
    public class LcRequest
    {
        /// <summary>Form definition file (.bip): Title= and Columns= (1-based CSV columns) lines.</summary>
        public string FormFile { get; set; }

        /// <summary>CSV data file.</summary>
        public string CsvFile { get; set; }

        /// <summary>Encoding of the CSV data file.</summary>
        public Encoding CsvEncoding { get; set; }

        /// <summary>Field separator of the CSV data file.</summary>
        public string CsvDelimiter { get; set; }

        /// <summary>Kind of output (PDF, printer, ...).</summary>
        public string PrintDiv { get; set; }

        /// <summary>Printer name.</summary>
        public string PrinterName { get; set; }

        /// <summary>Host of the printer.</summary>
        public string HostName { get; set; }

        /// <summary>File to write.</summary>
        public string OutputFile { get; set; }
    }

    /// <summary>
    /// An error of List Creator, with its error code.
    /// </summary>
    public class LcException : Exception
    {
        /// <summary>Error code.</summary>
        public string ErrorCode { get; private set; }

        public LcException(string errorCode, string message) : base(message)
        {
            ErrorCode = errorCode;
        }
    }

    /// <summary>
    /// List Creator's print call.
    /// </summary>
    public static class LcPrinter
    {
        /// <summary>
        /// Writes the output file: the form's title, the print settings, then the form's columns of
        /// each CSV row, tab-separated.
        /// </summary>
        public static void Print(LcRequest request)
        {
            if (!File.Exists(request.FormFile))
            {
                throw new LcException("LC101", "Form definition not found: " + request.FormFile);
            }
            if (!File.Exists(request.CsvFile))
            {
                throw new LcException("LC102", "CSV data file not found: " + request.CsvFile);
            }
            StandInForm form = StandInForm.Read(request.FormFile);

            var lines = new List<string> { form.Title, string.Format("{0} {1} {2}", request.PrintDiv, request.PrinterName, request.HostName).TrimEnd() };
            using (var parser = new TextFieldParser(request.CsvFile, request.CsvEncoding) { Delimiters = new[] { request.CsvDelimiter } })
            {
                while (!parser.EndOfData)
                {
                    string[] fields = parser.ReadFields();
                    lines.Add(form.Line(fields));
                }
            }
            File.WriteAllLines(request.OutputFile, lines);
        }
    }
}
