// The form file of the List Creator and UCX stand-ins; each stand-in compiles this file in.
using System.Collections.Generic;
using System.IO;
using System.Linq;

namespace Stubs
{
    /// <summary>
    /// A stand-in form file: its Title= line and its Columns= line (1-based CSV columns); lines
    /// starting with # are comments.
    /// </summary>
    internal class StandInForm
    {
        /// <summary>Title of the form.</summary>
        public string Title;

        /// <summary>CSV columns (1-based) that the form shows.</summary>
        public int[] Columns;

        /// <summary>Reads a form file.</summary>
        public static StandInForm Read(string path)
        {
            Dictionary<string, string> form = File.ReadAllLines(path)
                .Where(l => l.Contains("=") && !l.StartsWith("#"))
                .ToDictionary(l => l.Substring(0, l.IndexOf('=')), l => l.Substring(l.IndexOf('=') + 1));
            return new StandInForm { Title = form["Title"], Columns = form["Columns"].Split(',').Select(int.Parse).ToArray() };
        }

        /// <summary>The form's columns of a CSV row, tab-separated; a column the row lacks is empty.</summary>
        public string Line(string[] fields)
        {
            return string.Join("\t", Columns.Select(c => c <= fields.Length ? fields[c - 1] : ""));
        }
    }
}
