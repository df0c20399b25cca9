using System.Globalization;
using System.Threading;

namespace DradeLin.Common.Culture
{
    /// <summary>
    /// Cultures of the runtime: the process's default culture and the culture of the current
    /// thread (which a web host may set per request).
    /// </summary>
    public static class LbCultureInfo
    {
        /// <summary>Name of the process's default culture.</summary>
        public static string DefaultCulture
        {
            get { return (CultureInfo.DefaultThreadCurrentCulture ?? CultureInfo.InstalledUICulture).Name; }
        }

        /// <summary>Name of the current thread's culture.</summary>
        public static string RuntimeCulture
        {
            get { return CultureInfo.CurrentCulture.Name; }
        }

        /// <summary>
        /// Whether the culture is set per thread: the current thread's culture differs from the
        /// process's default. A new thread must then be given it (SetThreadCulture).
        /// </summary>
        public static bool IsThread
        {
            get { return RuntimeCulture != DefaultCulture; }
        }

        /// <summary>
        /// Sets the current thread's culture and UI culture; null or empty leaves them.
        /// </summary>
        public static void SetThreadCulture(string cultureName)
        {
            if (string.IsNullOrEmpty(cultureName))
            {
                return;
            }
            CultureInfo culture = CultureInfo.GetCultureInfo(cultureName);
            Thread.CurrentThread.CurrentCulture = culture;
            Thread.CurrentThread.CurrentUICulture = culture;
        }
    }
}
