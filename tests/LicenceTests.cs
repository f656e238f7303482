/*
 * Checks licensing and affiliate addresses, with the environment reset before each test. It covers
 * registration values in the RegistrySettings key under HKEY_CURRENT_USER, the check of a
 * registration cookie, addresses built from installer data files, and pages passed to the browser.
 * Installer files are laid with TestEnvironment.LayInstallerFile, and browser launches are read
 * back with TestEnvironment.BrowserUrls.
 */
using System;
using System.IO;
using System.Reflection;
using Microsoft.Win32;
using PrivacyGuard.Common.Services;
using PrivacyGuard.Properties;
using PrivacyGuard.Services;
using Xunit;

namespace PrivacyGuard.Tests
{
    public class LicenceTests
    {
        public LicenceTests()
        {
            // Each test gets a fresh environment, so no registration or installer file carries
            // over.
            TestEnvironment.Fresh();
        }

        [Fact]
        public void RegistrationWithASerialThatDoesNotMatchIsRefusedAndNotStored()
        {
            int applied = 0;
            // Counts LicenseApplied raises. Both attempts raise it even though both fail.
            LicenseAppliedEventHandler onApplied = delegate { applied++; };
            LicenseService.LicenseApplied += onApplied;
            try
            {
                Assert.False(LicenseService.ApplyLicense("someone", "NOTASERIAL").Success);
                // An empty name is refused as well.
                Assert.False(LicenseService.ApplyLicense("", "NOTASERIAL").Success);
            }
            finally
            {
                LicenseService.LicenseApplied -= onApplied;
            }

            Assert.Equal(2, applied);
            // A refused registration must not create the registry key.
            Assert.Null(Registry.CurrentUser.OpenSubKey(RegistrySettings.REGISTRATIONKEYNAME));
            Assert.False(LicenseService.IsLicensed());
        }

        [Fact]
        public void LicenceStateIsReadFromTheRegistry()
        {
            Assert.False(LicenseService.IsLicensed());
            Assert.False(LicenseService.IsGlobaLicenseValid());
            // With no key, the name and company come back as empty strings, not null.
            Assert.Equal("", LicenseService.GetRegiteredUserName());
            Assert.Equal("", LicenseService.GetRegiteredUserCompany());

            // Values are written straight to the registry. IsLicensed then turns true even with
            // the serial that ApplyLicense refused, while the global licence check stays false.
            using (RegistryKey key = Registry.CurrentUser.CreateSubKey(RegistrySettings.REGISTRATIONKEYNAME))
            {
                key.SetValue(RegistrySettings.REGISTRATIONNAMEVALUENAME, "someone");
                key.SetValue(RegistrySettings.REGISTRATIONVALUEVALUENAME, "NOTASERIAL");
                key.SetValue(RegistrySettings.REGISTRATIONCOMPANYVALUENAME, "Acme");
            }

            Assert.True(LicenseService.IsLicensed());
            Assert.False(LicenseService.IsGlobaLicenseValid());
            Assert.Equal("someone", LicenseService.GetRegiteredUserName());
            Assert.Equal("Acme", LicenseService.GetRegiteredUserCompany());
        }

        [Fact]
        public void InvalidRegistrationCookieIsRefusedAndSecurelyDeleted()
        {
            // Laying only the cookie pattern is not enough for the global licence check to pass.
            TestEnvironment.LayInstallerFile(Settings.Default.CookiesPatternFile, "*.cookie");
            Assert.False(LicenseService.IsGlobaLicenseValid());

            // Mono gives no cookies folder, so IsGlobaLicenseValid never reaches the file: read it as it would.
            string cookie = Path.Combine(TestEnvironment.Root, "registration.cookie");
            // Cookie content pairs a name with a serial that does not match.
            File.WriteAllText(cookie, "someone%3BNOTASERIAL");
            // The private check is called by reflection. For an invalid cookie it returns false
            // and deletes the file, and no licence results.
            Assert.False((bool)typeof(LicenseService).GetMethod("IsGlobalLicenseFileValid", BindingFlags.Static | BindingFlags.NonPublic)
                .Invoke(null, new object[] { cookie }));
            Assert.False(File.Exists(cookie));
            Assert.False(LicenseService.IsLicensed());
        }

        [Fact]
        public void AffiliateAddressesAreBuiltFromTheInstallerFiles()
        {
            // Without installer files, the buy-now and mail-to lookups return null.
            Assert.Null(SettingsService.GetBuyNowUrl());
            Assert.Null(SettingsService.GetMailToAddress());
            string version = typeof(SettingsService).Assembly.GetName().Version.ToString();
            TestEnvironment.LayInstallerFile(Settings.Default.HomeSiteFile, "http://home.example/");
            // With only the home file laid, defaults fill the pattern: aff is PrivacyGuard, id is
            // 6, ver is the assembly version. The trailing slash of the laid address is dropped
            // before the query.
            Assert.Equal("http://home.example?aff=PrivacyGuard&id=6&ver=" + version, SettingsService.GetHomeSiteUrl());

            // Only the first word of each file counts: "Acme partner" gives aff=Acme and "42
            // serial" gives id=42.
            TestEnvironment.LayInstallerFile(Settings.Default.AffliateIdFile, "Acme partner");
            TestEnvironment.LayInstallerFile(Settings.Default.SerialIdFile, "42 serial");
            // The trailing "?" of the buy-now address is dropped before the pattern's own "?".
            TestEnvironment.LayInstallerFile(Settings.Default.BuyNowUriFile, "http://buy.example/order?");
            TestEnvironment.LayInstallerFile(Settings.Default.HelpSiteFile, "http://help.example");
            TestEnvironment.LayInstallerFile(Settings.Default.ReportInstallFile, "http://install.example");
            TestEnvironment.LayInstallerFile(Settings.Default.UninstallUrlFile, "http://uninstall.example");
            TestEnvironment.LayInstallerFile(Settings.Default.RegisteredPagePath, "http://registered.example");
            TestEnvironment.LayInstallerFile(Settings.Default.UpdateUrlFile, "http://update.example");
            TestEnvironment.LayInstallerFile(Settings.Default.MailToFile, "help@example.com");
            TestEnvironment.LayInstallerFile(Settings.Default.CookiesPatternFile, "*.cookie");

            string tail = "?aff=Acme&id=42&ver=" + version;
            Assert.Equal("http://buy.example/order" + tail, SettingsService.GetBuyNowUrl());
            Assert.Equal("http://home.example" + tail, SettingsService.GetHomeSiteUrl());
            Assert.Equal("http://help.example" + tail, SettingsService.GetHelpUrl());
            Assert.Equal("http://install.example" + tail, SettingsService.GetReportInstallUrl());
            Assert.Equal("http://uninstall.example" + tail, SettingsService.GetUninstallUrl());
            Assert.Equal("http://registered.example" + tail, SettingsService.GetRegisteredUrl());
            Assert.Equal("http://update.example" + tail, SettingsService.GetUpdateUrl());
            // The mail-to address and the cookie pattern come back as laid, without the affiliate
            // query.
            Assert.Equal("help@example.com", SettingsService.GetMailToAddress());
            Assert.Equal("*.cookie", SettingsService.GetCookieFilesPattern());
        }

        [Fact]
        public void PagesAreHandedToTheBrowser()
        {
            TestEnvironment.LayInstallerFile(Settings.Default.BuyNowUriFile, "http://buy.example");
            TestEnvironment.LayInstallerFile(Settings.Default.HomeSiteFile, "http://home.example");
            TestEnvironment.LayInstallerFile(Settings.Default.HelpSiteFile, "http://help.example");
            // The page file is never created; its path is expected back unchanged.
            string page = Path.Combine(TestEnvironment.Root, "page.html");

            LicenseService.BuyNow();
            LicenseService.GoToHomeSite();
            LicenseService.GetHelp();
            LicenseService.OpenFile(page);

            // Waits until four launches are recorded, then sorts both lists, because the launch
            // order is not asserted.
            TestEnvironment.WaitFor(delegate { return TestEnvironment.BrowserUrls().Length == 4; });
            string[] urls = TestEnvironment.BrowserUrls();
            Array.Sort(urls);
            string[] expected = { SettingsService.GetBuyNowUrl(), SettingsService.GetHelpUrl(), SettingsService.GetHomeSiteUrl(), page };
            Array.Sort(expected);
            Assert.Equal(expected, urls);
        }
    }
}
