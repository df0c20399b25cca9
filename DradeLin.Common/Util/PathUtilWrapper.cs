using System.IO;

namespace DradeLin.Common.Util
{
    /// <summary>
    /// Folders named by the settings.
    /// </summary>
    public static class PathUtilWrapper
    {
        /// <summary>
        /// Returns the subfolder of the folder that an app setting names.
        /// </summary>
        public static string GetDirPath(string settingKey, string subDir)
        {
            return Path.Combine(AppSettingsUtil.GetValue(settingKey), subDir);
        }

        /// <summary>
        /// Returns a folder in Azure local storage: the folder that the app setting named by the
        /// local storage ID holds, then the relative path.
        /// </summary>
        public static string GetLocalStorageDirPath(string localStorageId, string relativePath)
        {
            return Path.Combine(AppSettingsUtil.GetValue(localStorageId), relativePath ?? string.Empty);
        }

        /// <summary>
        /// Returns the folder of temporary files.
        /// </summary>
        public static string GetTemporaryDir()
        {
            return Path.GetTempPath();
        }
    }
}
