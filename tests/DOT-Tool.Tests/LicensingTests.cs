/*
 * Exercises the licence code against the current user's registry. It checks that a failed licence
 * check writes no stored values, that the product-name hash turns back into the name, and that one
 * subkey on its own is judged Invalid. It also checks that the info window shows N/A when no
 * licence is stored. The product key is computed once and shared by every test.
 */
using System;
using System.IO;
using System.Linq;
using DOT_Tool_Utils;
using LicensingCore;
using Microsoft.Win32;
using Xunit;

namespace DOT_Tool.Tests
{
    public class LicensingTests
    {
        static readonly string ProductKey = DALTATRO_EData.GetDALTATROHashCode("DOT-Tool");

        // Mono keeps HKCU as folders under ~/.mono/registry, each key's values in a values.xml.
        static string[] StoredRegistryValues()
        {
            string dir = Path.Combine(Environment.GetFolderPath(Environment.SpecialFolder.Personal), ".mono", "registry");
            // Each entry is a file path joined to its content, so comparing two snapshots catches
            // any values file that was added, removed or changed. A missing folder gives an empty
            // array.
            return Directory.Exists(dir) ? Directory.GetFiles(dir, "values.xml", SearchOption.AllDirectories).Select(f => f + File.ReadAllText(f)).ToArray() : new string[0];
        }

        [Fact]
        public void CheckLicense_WithoutWmi_RefusesAndStoresNoLicence()
        {
            string[] before = StoredRegistryValues();
            LicenseCheckStatus status = AccessibleData.CheckLicense();
            // The two enums are compared through a cast of the Invalid value.
            Assert.Equal((LicenseCheckStatus)DALTATROLicenseManager.ValidationStatus.Invalid, status);
            // An equal snapshot shows that the refused check stored nothing.
            Assert.Equal(before, StoredRegistryValues());
        }

        [Fact]
        public void HashCode_UnhashesToTheSameText()
        {
            Assert.Equal("DOT-Tool", DALTATRO_DData.GetDALTATROUnhashCode(ProductKey));
        }

        [Fact]
        public void CheckLicenseExist_WithOnlyOneOfTheTwoKeys_IsInvalidAndLeftHalf()
        {
            // The key must be absent beforehand, so the cleanup in finally deletes only what this
            // test created.
            Assert.Null(Registry.CurrentUser.OpenSubKey(@"Software\DALTATRO"));
            try
            {
                // Only LicenseAccess is created, and its handle is closed at once.
                Registry.CurrentUser.CreateSubKey(@"Software\DALTATRO\LicenseAccess").Close();
                Assert.Equal(DALTATROLicenseManager.ValidationStatus.Invalid, DALTATROLicenseManager.CheckLicenseExist(ProductKey));
                // The check leaves the missing License key uncreated.
                Assert.Null(Registry.CurrentUser.OpenSubKey(@"Software\DALTATRO\License"));
            }
            finally
            {
                Registry.CurrentUser.DeleteSubKeyTree(@"Software\DALTATRO");
            }
        }

        [Fact]
        public void LicenseInfoWindow_WithNoLicenceStored_ShowsNoDays()
        {
            using (LicenseInfoWindow window = new LicenseInfoWindow(ProductKey, "support@example.com"))
            {
                window.Show();
                // Find with true searches nested controls, and [0] throws if the box is absent.
                Assert.Equal("N/A", window.Controls.Find("txtTotalDays", true)[0].Text);
                Assert.Equal("N/A", window.Controls.Find("txtRemainingDays", true)[0].Text);
                window.Close();
            }
        }
    }
}
