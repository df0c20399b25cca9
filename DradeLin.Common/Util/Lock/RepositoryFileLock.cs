using System;
using System.Diagnostics;
using System.IO;
using System.Threading;
using DradeLin.Common.Configuration;
using DradeLin.Common.Consts;

namespace DradeLin.Common.Util.Lock
{
    /// <summary>
    /// An exclusive lock on a project's repository (or on one report's customize key), held as an
    /// unshared open lock file in the projects' work folder until disposed (not in the project
    /// folder, which the user-report classes back up and restore while they hold the lock).
    /// </summary>
    public class RepositoryFileLock : IDisposable
    {
        private readonly string path;

        private readonly double waitMs;

        private FileStream stream;

        private RepositoryFileLock(string path, double waitMs)
        {
            this.path = path;
            this.waitMs = waitMs;
        }

        /// <summary>
        /// A lock of the project: of the whole repository when reportId is null, else of the
        /// report's customize key.
        /// </summary>
        /// <param name="projectId">project ID; null or empty for the current project</param>
        /// <param name="reportId">report ID, or null</param>
        /// <param name="customizeKey">customize key, or null</param>
        /// <param name="waitMs">how long GetLock waits, in milliseconds</param>
        public static RepositoryFileLock Create(string projectId, string reportId, string customizeKey, double waitMs)
        {
            string name = (string.IsNullOrEmpty(projectId) ? ProjectConfigManager.ProjectId : projectId) + "_repository" + (reportId == null ? "" : "_" + reportId) + (customizeKey == null ? "" : "_" + customizeKey) + ".lock";
            string dir = PathUtilWrapper.GetDirPath(AppSettingsKey.PROJECT_ROOT_PATH, PJPath.PROJECT_DIR);
            return new RepositoryFileLock(Path.Combine(dir, PJPath.PROJECT_ROOT_WORK_DIR, name), waitMs);
        }

        /// <summary>
        /// Takes the lock, waiting for another holder at most the wait time.
        /// </summary>
        /// <returns>false when the lock was not obtained in time</returns>
        public bool GetLock()
        {
            Directory.CreateDirectory(Path.GetDirectoryName(path));
            Stopwatch watch = Stopwatch.StartNew();
            while (true)
            {
                try
                {
                    stream = new FileStream(path, FileMode.OpenOrCreate, FileAccess.ReadWrite, FileShare.None);
                    return true;
                }
                catch (IOException)
                {
                    if (watch.ElapsedMilliseconds >= waitMs)
                    {
                        return false;
                    }
                    Thread.Sleep(100);
                }
            }
        }

        /// <summary>Releases the lock.</summary>
        public void Dispose()
        {
            if (stream != null)
            {
                stream.Dispose();
                stream = null;
            }
        }
    }
}
