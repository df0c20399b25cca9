// Stand-in for UCX, the outside product that reads the UCX CSV: data rows with <start> ... <end>
// blocks of Vr* commands. It reads the commands it needs (form, printer, spool file name) and
// writes a plain output file at the spool file name; it prints nothing.
using System;
using System.Collections.Generic;
using System.IO;
using System.Text;
using Microsoft.VisualBasic.FileIO;
using Stubs;

namespace UcxApi
{
    /// <summary>
    /// An error of UCX, with its error code.
    /// </summary>
    public class UcxException : Exception
    {
        /// <summary>Error code.</summary>
        public string ErrorCode { get; private set; }

        public UcxException(string errorCode, string message) : base(message)
        {
            ErrorCode = errorCode;
        }
    }

    /// <summary>
    /// UCX's print call.
    /// </summary>
    public static class UcxPrinter
    {
        /// <summary>
        /// Reads the UCX CSV and writes, at the spool file name its commands give, the printer, then
        /// for each form its title (the form file's Title= line) and the form's columns (its
        /// Columns= line, 1-based) of the rows that follow, tab-separated.
        /// </summary>
        /// <returns>the file written, or null when the commands name no spool file</returns>
        public static string Print(string csvFile, Encoding encoding, string delimiter)
        {
            if (!File.Exists(csvFile))
            {
                throw new UcxException("UCX201", "CSV file not found: " + csvFile);
            }
            string spoolFile = null;
            StandInForm form = null;
            var lines = new List<string>();
            using (var parser = new TextFieldParser(csvFile, encoding) { Delimiters = new[] { delimiter } })
            {
                while (!parser.EndOfData)
                {
                    if (parser.PeekChars(7) == "<start>")
                    {
                        parser.ReadLine();
                        for (string line = parser.ReadLine(); line != "<end>"; line = parser.ReadLine())
                        {
                            string name = line.Substring(0, line.IndexOf('='));
                            string value = line.Substring(name.Length + 1).Trim('"');
                            if (name == "VrSetSpoolFileName2")
                            {
                                spoolFile = value;
                            }
                            else if (name == "VrSetPrinter")
                            {
                                lines.Add("Printer " + value.Trim(','));
                            }
                            else if (name == "VrSetForm")
                            {
                                string formFile = value.Substring(0, value.LastIndexOf(','));
                                if (!File.Exists(formFile))
                                {
                                    throw new UcxException("UCX202", "Form not found: " + formFile);
                                }
                                form = StandInForm.Read(formFile);
                                lines.Add(form.Title);
                            }
                        }
                        continue;
                    }
                    string[] fields = parser.ReadFields();
                    lines.Add(form == null ? "" : form.Line(fields));
                }
            }
            if (spoolFile != null)
            {
                File.WriteAllLines(spoolFile, lines);
            }
            return spoolFile;
        }
    }
}
