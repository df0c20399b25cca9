using DradeLin.Common.Consts;
using DradeLin.Common.Util;

namespace DradeLin.Common.Configuration
{
    /// <summary>
    /// System settings, taken from the app settings.
    /// </summary>
    public static class SystemConfig
    {
        /// <summary>
        /// Log settings.
        /// </summary>
        public static class LogConfig
        {
            /// <summary>Write debug lines (DEFAULT_LOGGER_DEBUG_TRACE app setting).</summary>
            public static bool DefaultLoggerDebugTrace
            {
                get { return SettingsFolder.Convert<bool>(AppSettingsUtil.GetValue(AppSettingsKey.DEFAULT_LOGGER_DEBUG_TRACE)); }
            }
        }
    }
}
