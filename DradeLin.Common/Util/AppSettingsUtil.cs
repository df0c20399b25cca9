using System;
using System.Collections.Generic;
using System.IO;
using DradeLin.Common.Configuration;
using DradeLin.Common.Consts;

namespace DradeLin.Common.Util
{
    /// <summary>
    /// App settings: the KEY=value lines of appsettings.txt in the settings folder (see
    /// SettingsFolder). A key that the file lacks is taken from the environment variable of the
    /// same name, as hosts such as Azure App Service hand app settings over.
    /// </summary>
    public static class AppSettingsUtil
    {
        private const string FILE_NAME = "appsettings.txt";

        /// <summary>
        /// Returns the value of an app setting, or null when it is not set.
        /// </summary>
        public static string GetValue(string key)
        {
            string value;
            return Settings.TryGetValue(key, out value) ? value : Environment.GetEnvironmentVariable(key);
        }

        /// <summary>
        /// Whether the runtime runs on Azure (the AZURE_PLATFORM app setting is true).
        /// </summary>
        public static bool IsAzurePlatfrom()
        {
            return SettingsFolder.Convert<bool>(GetValue(AppSettingsKey.AZURE_PLATFORM));
        }

        private static Dictionary<string, string> Settings
        {
            get { return SettingsFolder.Cached(FILE_NAME, Load); }
        }

        private static Dictionary<string, string> Load()
        {
            Dictionary<string, string> settings = SettingsFolder.ReadKeyValues(FILE_NAME);
            string logFile;
            // The log is appended to, so its folder must be there.
            if (settings.TryGetValue(AppSettingsKey.LOG_FILE, out logFile) && logFile.Length > 0)
            {
                Directory.CreateDirectory(Path.GetDirectoryName(Path.GetFullPath(logFile)));
            }
            return settings;
        }
    }
}
