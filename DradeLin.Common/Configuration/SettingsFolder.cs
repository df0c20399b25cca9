using System;
using System.Collections.Concurrent;
using System.Collections.Generic;
using System.Globalization;
using System.IO;

namespace DradeLin.Common.Configuration
{
    /// <summary>
    /// The one folder that holds the settings files: appsettings.txt (app settings, see
    /// AppSettingsKey) and GeneticList.config (server settings, see ServerLibConfig). Project
    /// settings are in each project folder (see ProjectConfigManager). The folder is the
    /// DRADELIN_SETTINGS environment variable, else "settings" under the application's base
    /// directory. What is read is kept until Reload.
    /// </summary>
    public static class SettingsFolder
    {
        private const string ENVIRONMENT_VARIABLE = "DRADELIN_SETTINGS";

        private static readonly ConcurrentDictionary<string, object> cache = new ConcurrentDictionary<string, object>();

        /// <summary>
        /// Forgets everything read, so that the next read takes the variable and the files anew
        /// (for tests that change the settings).
        /// </summary>
        public static void Reload()
        {
            cache.Clear();
        }

        /// <summary>Full path of the settings folder.</summary>
        internal static string FolderPath
        {
            get
            {
                return Cached("?folder", () => Path.GetFullPath(Environment.GetEnvironmentVariable(ENVIRONMENT_VARIABLE)
                    ?? Path.Combine(AppContext.BaseDirectory, "settings")));
            }
        }

        /// <summary>Returns what is kept under the key, loading it first when it is not.</summary>
        internal static T Cached<T>(string key, Func<T> load)
        {
            return (T)cache.GetOrAdd(key, k => load());
        }

        /// <summary>
        /// Reads the KEY=value lines of a file in the settings folder (see ParseKeyValues). A value
        /// that is . or .. or starts with ./ or ../ is a path relative to the settings folder and is
        /// returned as a full path.
        /// </summary>
        internal static Dictionary<string, string> ReadKeyValues(string fileName)
        {
            return ParseKeyValues(File.ReadAllLines(Path.Combine(FolderPath, fileName)), value =>
                (value + "/").StartsWith("./") || (value + "/").StartsWith("../") ? Path.GetFullPath(Path.Combine(FolderPath, value)) : value);
        }

        /// <summary>
        /// Reads KEY=value lines; lines starting with # are comments. Keys and values are trimmed,
        /// and each value is passed through toValue.
        /// </summary>
        internal static Dictionary<string, string> ParseKeyValues(IEnumerable<string> lines, Func<string, string> toValue)
        {
            var dic = new Dictionary<string, string>();
            foreach (string line in lines)
            {
                int eq = line.IndexOf('=');
                if (line.TrimStart().StartsWith("#") || eq < 0) continue;
                dic[line.Substring(0, eq).Trim()] = toValue(line.Substring(eq + 1).Trim());
            }
            return dic;
        }

        /// <summary>
        /// Converts a setting's text to T: enums by member name, lists of strings from
        /// comma-separated text; an empty or missing value gives T's default.
        /// </summary>
        internal static T Convert<T>(string value)
        {
            if (string.IsNullOrEmpty(value))
            {
                return default(T);
            }
            Type type = Nullable.GetUnderlyingType(typeof(T)) ?? typeof(T);
            if (type == typeof(List<string>))
            {
                return (T)(object)new List<string>(value.Split(new[] { ',' }, StringSplitOptions.TrimEntries));
            }
            return (T)(type.IsEnum ? Enum.Parse(type, value) : System.Convert.ChangeType(value, type, CultureInfo.InvariantCulture));
        }
    }
}
