using System;
using System.Diagnostics;
using System.IO;
using System.Threading;
using DradeLin.Common.Configuration;

namespace DradeLin.Common.Util.Lock
{
    /// <summary>
    /// An exclusive lock on a project's repository (or on one report's customize key), held as an
    /// unshared open lock file in the project folder until disposed.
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
        /// A lock of the current project (the caller sets ThreadLocalStorage.PROJECT_ID to
        /// projectId when it gives one): of the whole repository when reportId is null, else of
        /// the report's customize key.
        /// </summary>
        /// <param name="projectId">project ID (already the current project)</param>
        /// <param name="reportId">report ID, or null</param>
        /// <param name="customizeKey">customize key, or null</param>
        /// <param name="waitMs">how long GetLock waits, in milliseconds</param>
        public static RepositoryFileLock Create(string projectId, string reportId, string customizeKey, double waitMs)
        {
            string name = "repository" + (reportId == null ? "" : "_" + reportId) + (customizeKey == null ? "" : "_" + customizeKey) + ".lock";
            return new RepositoryFileLock(Path.Combine(ProjectConfigManager.ProjectPath, name), waitMs);
        }

        /// <summary>
        /// Takes the lock, waiting for another holder at most the wait time.
        /// </summary>
        /// <returns>false when the lock was not obtained in time</returns>
        public bool GetLock()
        {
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
