using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using System.Runtime.CompilerServices;
using System.Text.RegularExpressions;
using DradeLin.Common.Configuration;
using DradeLin.Runtime.Cybelor.Controller;
using DradeLin.Runtime.Cybelor.Model.Output;

namespace DradeLin.Runtime.Cybelor.Tests.Generate
{
    /// <summary>
    /// What the generation tests share: the output history of a request, their data files (and
    /// gen_orders.csv's rows as written) and runs under changed server settings.
    /// </summary>
    internal static class GenerateTestUtil
    {
        /// <summary>The rows of gen_orders.csv as the sample server settings write them.</summary>
        public const string GEN_ORDERS = "\"1\",\"G001\",\"Note, \"\"A4\"\"\",\"120.50\"\r\n\"2\",\"G002\",\"Pencil\",\"80\"\r\n\"3\",\"G001\",\"Eraser\",\"\"\r\n";

        /// <summary>The output history rows of a request.</summary>
        public static List<ListOutputData> History(string requestId)
        {
            return new RepositoryAccessController().SearchListOutputData(requestId);
        }

        /// <summary>Full path of a data file of this folder.</summary>
        public static string DataFile(string name, [CallerFilePath] string source = "")
        {
            return Path.Combine(Path.GetDirectoryName(source), name);
        }

        /// <summary>
        /// Runs the action with the sample settings plus the given server setting lines, from a
        /// settings folder of its own.
        /// </summary>
        public static void WithServerSettings(Action action, params string[] lines)
        {
            string dir = Directory.CreateTempSubdirectory("gen").FullName;
            foreach (string name in new[] { "appsettings.txt", "GeneticList.config" })
            {
                // Relative paths are made full, since they are relative to the settings folder.
                IEnumerable<string> text = File.ReadAllLines(Path.Combine(TestSettings.SettingsDir, name))
                    .Select(l => Regex.Replace(l, @"=(\.\.?)(?=/|$)", m => "=" + Path.GetFullPath(Path.Combine(TestSettings.SettingsDir, m.Groups[1].Value))));
                File.WriteAllLines(Path.Combine(dir, name), name == "GeneticList.config" ? text.Concat(lines) : text);
            }
            Environment.SetEnvironmentVariable("DRADELIN_SETTINGS", dir);
            SettingsFolder.Reload();
            try
            {
                action();
            }
            finally
            {
                Environment.SetEnvironmentVariable("DRADELIN_SETTINGS", TestSettings.SettingsDir);
                SettingsFolder.Reload();
                Directory.Delete(dir, true);
            }
        }
    }
}
