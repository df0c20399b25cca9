namespace DradeLin.Common.Consts
{
    /// <summary>
    /// Names of the app settings (KEY=value lines of appsettings.txt in the settings folder).
    /// </summary>
    public static class AppSettingsKey
    {
        /// <summary>Folder of the reflection-loaded assemblies and user plug-ins.</summary>
        public const string LIBRARY_PATH = "LIBRARY_PATH";

        /// <summary>Root folder that holds the projects folder.</summary>
        public const string PROJECT_ROOT_PATH = "PROJECT_ROOT_PATH";

        /// <summary>Project used when the caller sets none.</summary>
        public const string DEFAULT_PROJECT_ID = "DEFAULT_PROJECT_ID";

        /// <summary>Log file; its folder is created when the settings are read.</summary>
        public const string LOG_FILE = "LOG_FILE";

        /// <summary>true when the runtime runs on Azure.</summary>
        public const string AZURE_PLATFORM = "AZURE_PLATFORM";

        /// <summary>true to write debug log lines.</summary>
        public const string DEFAULT_LOGGER_DEBUG_TRACE = "DEFAULT_LOGGER_DEBUG_TRACE";
    }
}
