using System;

namespace DradeLin.Common.Util
{
    /// <summary>
    /// Values kept per thread.
    /// </summary>
    public static class ThreadLocalStorage
    {
        [ThreadStatic]
        private static string projectId;

        /// <summary>Project of the current thread's request; null uses the default project.</summary>
        public static string PROJECT_ID
        {
            get { return projectId; }
            set { projectId = value; }
        }
    }
}
