using System.ComponentModel;

namespace DradeLin.Common.License
{
    /// <summary>
    /// The runtime licence check. No licence key is installed with this library, so every check
    /// is refused with a LicenseException.
    /// </summary>
    public class LicenseChecker
    {
        private static readonly LicenseChecker instance = new LicenseChecker();

        private LicenseChecker()
        {
        }

        public static LicenseChecker GetInstance()
        {
            return instance;
        }

        /// <summary>
        /// Whether the licence type needs no check; no such licence is installed.
        /// </summary>
        public bool IsNoLicenseCheckType()
        {
            return false;
        }

        /// <summary>
        /// Checks the runtime licence; throws a LicenseException, as no valid licence is installed.
        /// </summary>
        /// <param name="design">true for a design-time check</param>
        public void CheckLicense(bool design)
        {
            throw new LicenseException(typeof(LicenseChecker), this, "No valid runtime licence is installed.");
        }
    }
}
