/*
 * Decides whether the current Windows user may run a product, using two values stored under
 * HKEY_CURRENT_USER. The product key is decrypted, and its first separator-delimited field is
 * taken as the product name. That name, with a prefix and the executing assembly's name, is
 * encrypted to give the value name in each registry key. When neither value exists, a seven-day
 * license is generated and activated through DALTATRO_EData. Once both exist, the first supplies
 * the product name and expiry and the second the last access time, which each passing check moves
 * forward. Times come from DALTATRO_EData.GetDateTime, and any exception inside the check yields
 * Invalid.
 */
using AssemblyLoading;
using Microsoft.Win32;
using Newtonsoft.Json;
using System;
using System.Reflection;

namespace LicensingCore
{
    public class DALTATROLicenseManager
    {
        /// <summary>
        /// Valid comes from a passing check of stored data, and Success only from a first
        /// activation passed through from ProcessActivation. No method here returns None.
        /// </summary>
        public enum ValidationStatus
        {
           Valid = 0,Invalid = 1, LicenseExpired = 2, Success = 3, None = -1
        }

        /// <summary>
        /// Check License Exist on the system based on Product Key
        /// </summary>
        /// <param name="productKey"></param>
        /// <returns></returns>
        public static ValidationStatus CheckLicenseExist(string productKey)
        {
            // Returns Valid, Success, Invalid or LicenseExpired. Exceptions are turned into
            // Invalid inside LicenseAccess, so this call does not throw.
            return LicenseAccess(productKey);
        }

        /// <summary>
        /// Update License Date
        /// </summary>
        /// <param name="productKey"></param>
        public static void GetAccessTime(string productKey)
        {
            // Despite the name it returns nothing. It rewrites the stored last access time to now
            // and swallows any failure, including a missing registry value.
            UpdateAccessTime(productKey);
        }

        private static string getSecretKey()
        {
            return Assembly.GetExecutingAssembly().FullName.Split(',')[0];
        }

        /// <summary>
        /// Check Valid License on the Desktop
        /// </summary>
        /// <param name="productKey"></param>
        /// <returns></returns>
        private static ValidationStatus LicenseAccess(string productKey)
        {
            try
            {
                // The key decrypts to fields joined by the separator from GetString(1), and only
                // the first field is used as the product name. If the separator is absent, the
                // whole decrypted text becomes the name.
                string DALTATROUnhashCode = DALTATRO_DData.GetDALTATROUnhashCode(productKey).Split(new[] {StringDecryptor.GetString(1)}, StringSplitOptions.None)[0];
                // The cipher uses a fixed key and IV, so the same prefix, name and assembly name
                // always encrypt to the same base64 text, which can therefore serve as a stable
                // registry value name. These must match keyA and keyB built in
                // DALTATRO_EData.GetActivationStatus.
                string hash1 = DALTATRO_EData.GetDALTATROHashCode(StringDecryptor.GetString(10) + DALTATROUnhashCode + getSecretKey());
                string hash2 = DALTATRO_EData.GetDALTATROHashCode(StringDecryptor.GetString(31) + DALTATROUnhashCode + getSecretKey());
                object obj = null; object obj2 = null;
                // Keys are opened writable. OpenSubKey returns null for a missing key, which the
                // branches below use to tell a first run from an inconsistent state.
                RegistryKey registryKey = Registry.CurrentUser.OpenSubKey(StringDecryptor.GetString(64), true);
                RegistryKey registryKey1 = Registry.CurrentUser.OpenSubKey(StringDecryptor.GetString(196), true);
                // With no stored state at all, a 7-day license for this machine is generated and
                // activated at once, returning Success when activation stores the record.
                if (registryKey == null && registryKey1 == null)
                {
                    return DALTATRO_EData.ProcessActivation(
                     DALTATRO_EData.GenerateLicenseKey(DALTATRO_EData.GetDALTATROMachineCode(), 7, DALTATROUnhashCode, getSecretKey()));
                }
                else
                if(registryKey != null && registryKey1 == null || registryKey==null && registryKey1 != null)
                {
                    // Exactly one of the two keys exists, so the stored pair is inconsistent and
                    // the license is rejected.
                    return ValidationStatus.Invalid;
                }
                else
                if (registryKey != null && registryKey1 != null)
                {
                    obj = registryKey.GetValue(hash1);
                    obj2 = registryKey1.GetValue(hash2);

                    // The same rule applies to the values: one present without the other means
                    // Invalid.
                    if (obj != null && obj2 == null || obj == null && obj2 != null)
                    {
                        return ValidationStatus.Invalid;
                    }

                    else
                    if (obj == null && obj2 == null)
                    {                       
                        // Both keys exist but neither holds a value for this product, so this
                        // product gets its first 7-day activation.
                        return
                        DALTATRO_EData.ProcessActivation(
                        DALTATRO_EData.GenerateLicenseKey(DALTATRO_EData.GetDALTATROMachineCode(), 7, DALTATROUnhashCode, getSecretKey())
                        );
                    }
                    else
                    if (obj != null && obj2 != null)
                    {
                        registryKey.Close();
                        registryKey1.Close();
                        
                        // The first value holds the activation record. Its ProductName must equal
                        // the name from the product key, so a record stored for another product is
                        // refused.
                        LicenseModelData registryLicenseModel = JsonConvert.DeserializeObject<LicenseModelData>(DALTATRO_DData.GetDALTATROUnhashCode(obj.ToString()));
                        if (registryLicenseModel.ProductName != DALTATROUnhashCode)
                        {
                            return ValidationStatus.Invalid;
                        }

                        // The second value is rewritten on each passing check and supplies
                        // LastAccessDate.
                        LicenseModelData registryAccessLicenseModel = JsonConvert.DeserializeObject<LicenseModelData>(DALTATRO_DData.GetDALTATROUnhashCode(obj2.ToString()));

                        // If the online time lookup failed, this is DateTime.MinValue, which is
                        // never after LastAccessDate, so the check below returns Invalid.
                        DateTime cTime = DALTATRO_EData.GetDateTime();

                    
                        int comP = cTime.CompareTo(registryAccessLicenseModel.LastAccessDate);
                        // The current time must be strictly later than the last recorded access;
                        // an equal or earlier time gives Invalid. Example: last access at 12:00
                        // and now 11:59 on the same day gives Invalid.
                        if (comP != 1)
                        {
                            return DALTATROLicenseManager.ValidationStatus.Invalid;
                        }

                        // Expiry is inclusive: at or before ExpiryDateTime the license is Valid
                        // and the access time is advanced, and after it the result is
                        // LicenseExpired. Example: activated at 12:00 with 7 days, 12:00 seven
                        // days later is still Valid and 12:01 is expired.
                        int comD = cTime.CompareTo(registryLicenseModel.ExpiryDateTime);
                        if (comD == (-1) || comD == 0 )
                        {
                            // Advances the second value's LastAccessDate, so the next check again
                            // needs a later time.
                            UpdateAccessTime(productKey);
                            return ValidationStatus.Valid;
                        }
                        else
                        if (comD == (1))
                        {
                            return ValidationStatus.LicenseExpired;
                        }
                    }
                }
            }
            catch (Exception)
            {
                // Any failure, such as bad base64, a decryption or JSON error, or a null record,
                // maps to Invalid.
                return ValidationStatus.Invalid;
            }
            // Fallback when no branch above returned.
            return ValidationStatus.Invalid;
        }

        /// <summary>
        /// Update Last System Access Date
        /// </summary>
        /// <param name="productKey"></param>
        private static void UpdateAccessTime(string productKey)
        {
            try
            {
                // Extracts the product name the same way as LicenseAccess, since the value name
                // must be computed identically to find the record.
                string productName = DALTATRO_DData.GetDALTATROUnhashCode(productKey).Split(new[] { StringDecryptor.GetString(1) }, StringSplitOptions.None)[0];
                string hash = DALTATRO_EData.GetDALTATROHashCode(StringDecryptor.GetString(31) + productName + getSecretKey());
                // Only the second key is updated; the first keeps the activation record unchanged.
                // If the key or value is missing, the resulting NullReferenceException is
                // swallowed and nothing is written.
                RegistryKey registryKey1 = Registry.CurrentUser.OpenSubKey(StringDecryptor.GetString(196), true);
                object obj = registryKey1.GetValue(hash);
                registryKey1.Close();

                LicenseModelData registryAccessLicenseModel = JsonConvert.DeserializeObject<LicenseModelData>(DALTATRO_DData.GetDALTATROUnhashCode(obj.ToString()));
                DateTime currentDate = DALTATRO_EData.GetDateTime();
                // Every other field of the record is kept; only LastAccessDate changes before
                // re-encrypting.
                registryAccessLicenseModel.LastAccessDate = currentDate;
                string hashCode = DALTATRO_EData.GetDALTATROHashCode(JsonConvert.SerializeObject(registryAccessLicenseModel));
                // The key is reopened because its handle was closed after reading. SetValue
                // replaces the value under the same name.
                registryKey1 = Registry.CurrentUser.OpenSubKey(StringDecryptor.GetString(196), true);
                registryKey1.SetValue(hash, hashCode);
                registryKey1.Close();
            }
            catch (System.Exception)
            {
            }
        }
    }
}
