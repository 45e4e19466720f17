/*
 * Asks the LicensingCore licence manager whether a licence exists for the hashed DOT-Tool product
 * key, and reads its integer answer as a LicenseCheckStatus.
 */
using LicensingCore;

namespace DOT_Tool_Utils
{
    public enum LicenseCheckStatus
    {
        TrialValid = 0, Sucess = 3
    }

    public static class AccessibleData
    {
        private static readonly string ProductKey = DALTATRO_EData.GetDALTATROHashCode("DOT-Tool");

        public static LicenseCheckStatus CheckLicense()
        {
            return (LicenseCheckStatus)DALTATROLicenseManager.CheckLicenseExist(ProductKey);
        }
    }
}
