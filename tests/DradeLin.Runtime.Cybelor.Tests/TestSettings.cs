using System;
using System.IO;
using System.Runtime.CompilerServices;
using Xunit;

// The tests share one process's settings, database rows and output folders: they run one at a time.
[assembly: CollectionBehavior(DisableTestParallelization = true)]

namespace DradeLin.Runtime.Cybelor.Tests
{
    /// <summary>
    /// Points the settings (DRADELIN_SETTINGS) at the repository's sample/settings folder before
    /// any test reads them.
    /// </summary>
    internal static class TestSettings
    {
        /// <summary>Full path of sample/settings.</summary>
        public static string SettingsDir { get; private set; }

        [ModuleInitializer]
        internal static void Init()
        {
            // The build output may be outside the repository, so the source folder is tried too.
            foreach (string start in new[] { AppContext.BaseDirectory, SourceDir() })
            {
                for (string dir = start; dir != null; dir = Path.GetDirectoryName(dir))
                {
                    string settings = Path.Combine(dir, "sample", "settings");
                    if (Directory.Exists(settings))
                    {
                        SettingsDir = settings;
                        Environment.SetEnvironmentVariable("DRADELIN_SETTINGS", settings);
                        return;
                    }
                }
            }
            throw new DirectoryNotFoundException("sample/settings");
        }

        private static string SourceDir([CallerFilePath] string path = "")
        {
            return Path.GetDirectoryName(path);
        }
    }
}
