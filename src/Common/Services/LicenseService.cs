/*
 * Stores, checks and reports product registration kept under a current-user registry key, and
 * opens product pages in Internet Explorer off the calling thread. ApplyLicense validates a name
 * and serial with IsRegistrationDataValid, writes them to the registry, raises LicenseApplied and
 * queues a browser visit to the registered-page URL. IsGlobaLicenseValid re-validates the stored
 * pair, or else looks for a cookie file matching a configured pattern (or registration.cookie
 * beside the executable), applies the first valid pair inside it and deletes the file it read. All
 * URLs come from SettingsService, whose URL builder calls back into IsGlobaLicenseValid.
 */
using System;
using System.Collections.Generic;
using System.Collections.Specialized;
using System.Windows.Forms;
using System.IO;
using System.Web;
using System.Diagnostics;
using Microsoft.Win32;
using System.Threading;
using System.Runtime.CompilerServices;

using PrivacyGuard.Services;
using PrivacyGuard.Configuration;
using PrivacyGuard.Common.Forms;

namespace PrivacyGuard.Common.Services
{
    /// <summary>
    /// Service handling license-related issues
    /// </summary>
    public abstract class LicenseService
    {
        /// <summary>
        /// Activates the product with the licensee and serial.
        /// </summary>
        /// <param name="name">Licensee name.</param>
        /// <param name="value">License serial.</param>
        /// <returns>true if success; otherwise false.</returns>
        public static LicensingResult ApplyLicense(string name, string value)
        {
            // Invalid data still raises LicenseApplied before failing, so subscribers are notified
            // on both outcomes; Error is an empty string on this path.
            if (!IsRegistrationDataValid(name, value))
            {
                OnLicenseApplied();
                return new LicensingResult(false, "");
            }

            RegistryKey key = null;
            try
            {
                // CreateSubKey opens the key or creates it. If it returns null, nothing is written
                // but the method still reports success.
                key = Registry.CurrentUser.CreateSubKey(RegistrySettings.REGISTRATIONKEYNAME);

                if (key != null)
                {
                    key.SetValue(RegistrySettings.REGISTRATIONNAMEVALUENAME, name);
                    key.SetValue(RegistrySettings.REGISTRATIONVALUEVALUENAME, value);
                }
            }
            finally
            {
                // The key is closed even when SetValue throws; such an exception reaches the
                // caller, and LicenseApplied is then not raised.
                if (key != null)
                {
                    key.Close();
                }
            }

            // The event fires before the web registration is queued, and the result of
            // RegisterThroughWeb is discarded.
            OnLicenseApplied();
            RegisterThroughWeb(name, value);

            // Error is null on success but "" on validation failure, so callers should test
            // Success rather than Error.
            return new LicensingResult(true, null);
        }

        /// <summary>
        /// Raises <see cref="LicenseApplied">LicenseApplied</see> event.
        /// </summary>
        private static void OnLicenseApplied()
        {
            // Subscribers are optional; with none attached, raising is skipped.
            if (LicenseApplied != null)
            {
                LicenseApplied();
            }
        }

        /// <summary>
        /// Occurs when product is licensed.
        /// </summary>
        public static event LicenseAppliedEventHandler LicenseApplied;

        /// <summary>
        /// Gets a value indicating whether this application software is currently licensed.
        /// </summary>
        /// <returns>true, if product is activated; otherwise false.</returns>
        public static bool IsLicensed()
        {
            RegistryKey key = null;

            try
            {
                // OpenSubKey returns null when the key is absent, which falls through to the final
                // false.
                key = Registry.CurrentUser.OpenSubKey(RegistrySettings.REGISTRATIONKEYNAME);
                if (key != null)
                {
                    StringCollection valueNames = new StringCollection();
                    valueNames.AddRange(key.GetValueNames());

                    // Only the presence of the name value counts here; the serial is neither read
                    // nor validated, unlike IsGlobaLicenseValid.
                    return valueNames.Contains(RegistrySettings.REGISTRATIONNAMEVALUENAME);
                }
            }
            finally
            {
                if (key != null)
                {
                    key.Close();
                }
            }

            return false;
        }

        /// <summary>
        /// Registers the last registration elsewhere.
        /// </summary>
        /// <param name="name">Registration name.</param>
        /// <param name="value">Regsitration code.</param>
        private static LicensingResult RegisterThroughWeb(string name, string value)
        {
            // Name and serial are inserted as given, without URL encoding. If GetRegisteredUrl
            // returns null, Format renders it as empty, giving "?name=...&value=...".
            string urlToRedirect = string.Format("{0}?name={1}&value={2}", SettingsService.GetRegisteredUrl(), name, value);
            try
            {
                // Queueing failures are swallowed, and the returned result reports success in
                // every case.
                ThreadPool.QueueUserWorkItem(LicenseService.RedirectWorkItem, urlToRedirect);
            }
            catch
            {
            }
            
            return new LicensingResult(true, "");
        }

        /// <summary>
        /// Opens a 'buy now' web page in a default browser.
        /// </summary>
        public static void BuyNow()
        {
            // A dedicated thread is started rather than a pool item; BuyNowWork swallows every
            // exception, so nothing surfaces to the caller.
            Thread t = new Thread(new ThreadStart(BuyNowWork));
            t.Start();
        }

        /// <summary>
        /// Opens a 'buy now' web page in a default browser.
        /// </summary>
        private static void BuyNowWork()
        {
            try
            {
                CleanupSettings cleanupSettings = CleanupService.CleanupSettings;
                string userSpecific = "";
                if (cleanupSettings != null)
                {
                    // The suffix is "C" plus the scan count, appended directly to the URL; for
                    // ScannedCount 42 it is "C42". With no cleanup settings the URL is used bare.
                    userSpecific = "C" + cleanupSettings.ScannedCount.ToString();
                }

                Process.Start("iexplore.exe", SettingsService.GetBuyNowUrl() + userSpecific);
            }
            catch
            {
            }
        }

        /// <summary>
        /// Goes to the page with an overview of all the services and a link to licensing options
        /// </summary>
        public static void GoToHomeSite()
        {
            try
            {
                ThreadPool.QueueUserWorkItem(LicenseService.RedirectWorkItem, SettingsService.GetHomeSiteUrl());
            }
            catch
            {
            }
        }

        /// <summary>
        /// Opens the specified web page in the default browser. 
        /// </summary>
        /// <param name="o">Url to open.</param>
        private static void RedirectWorkItem(object o)
        {
            try
            {
                // A null argument throws inside the try and is swallowed like a failed launch.
                Process.Start("iexplore.exe", o.ToString());
            }
            catch
            {
            }
        }

        /// <summary>
        /// Opens a 'help' web page in a default browser.
        /// </summary>
        public static void GetHelp()
        {
            try
            {
                // Uses OpenUrlWorkItem, which behaves the same as RedirectWorkItem.
                ThreadPool.QueueUserWorkItem(LicenseService.OpenUrlWorkItem, SettingsService.GetHelpUrl());
            }
            catch
            {
            }
        }

        /// <summary>
        /// Opens the specified web page in the default browser. 
        /// </summary>
        /// <param name="o">Url to open.</param>
        private static void OpenUrlWorkItem(object o)
        {
            try
            {
                Process.Start("iexplore.exe", o.ToString());
            }
            catch
            {
            }
        }

        /// <summary>
        /// Queues the path for iexplore.exe, so the file is opened in the browser and not in its
        /// associated program.
        /// </summary>
        public static void OpenFile(string pathName)
        {
            try
            {
                ThreadPool.QueueUserWorkItem(LicenseService.OpenFileWorkItem, pathName);
            }
            catch
            {
            }
        }

        private static void OpenFileWorkItem(object o)
        {
            try
            {
                Process.Start("iexplore.exe", o.ToString());
            }
            catch
            {
            }
        }

        /// <summary>
        /// Names longer than 32 characters are treated as carrying a timestamp and are rejected
        /// when it is more than 10 days old. The name is then encrypted with a fixed key, and the
        /// result must equal the serial exactly, case included. Any exception, from a null
        /// argument, a Substring call or a failed parse, yields false.
        /// </summary>
        private static bool IsRegistrationDataValid(string registrationName, string registrationValue)
        {
            try
            {
                // Guid.Empty.ToString("N") is 32 hex digits with no dashes, so a 33-character name
                // takes this branch and a 32-character one does not.
                if (registrationName.Length >    Guid.Empty.ToString("N").Length)
                {
                    string timestampPart1 = "DS" + registrationName.Substring(0, 3);
                    string timestampPart2 = registrationName.Substring(registrationName.Length - 2);

                    // The null provider means the current culture; input not matching the format
                    // throws and is caught as false.
                    DateTime fdt = DateTime.ParseExact(timestampPart1 + timestampPart2, "yyMMddHHmmss", null);
                    // Local time is compared; a stamp in the future gives a negative difference
                    // and passes the 10-day check.
                    TimeSpan diff = DateTime.Now - fdt;

                    if (diff.TotalDays > 10)
                    {
                        return false;
                    }
                }

                string encrypted = CryptoService.Encrypt(registrationName, "LICENSE-KEY-PLACEHOLDER");

                return encrypted == registrationValue;
            }
            catch
            {
                return false;
            }
        }

        public static bool IsGlobaLicenseValid()
        {
            RegistryKey key = null;
            
            try
            {
                key = Registry.CurrentUser.OpenSubKey(RegistrySettings.REGISTRATIONKEYNAME);
                // Once a name value exists, the registry pair alone decides the result; a stored
                // invalid pair does not fall back to cookie files.
                if (key != null && key.GetValue(RegistrySettings.REGISTRATIONNAMEVALUENAME) != null)
                {
                    // A missing serial value is passed on as null.
                    return IsRegistrationDataValid((string) key.GetValue(RegistrySettings.REGISTRATIONNAMEVALUENAME), (string) key.GetValue(RegistrySettings.REGISTRATIONVALUEVALUENAME));
                }

                else
                {
                    // Despite its name, this variable holds the current user's Cookies folder.
                    string windowsPath = Environment.GetFolderPath(Environment.SpecialFolder.Cookies);
                    string licensingFilesPattern = SettingsService.GetCookieFilesPattern();
                    // With no configured pattern, neither the cookie folder nor
                    // registration.cookie is searched.
                    if (licensingFilesPattern != null && licensingFilesPattern != "")
                    {
                        FileInfo[] fileInfos = new DirectoryInfo(windowsPath).GetFiles(licensingFilesPattern);
                        // The first existing match decides the result, valid or not; later
                        // matching files are never tried.
                        foreach (FileInfo fileInfo in fileInfos)
                        {
                            if (File.Exists(fileInfo.FullName))
                            {
                                return IsGlobalLicenseFileValid(fileInfo.FullName);
                            }
                        }

                        // Checked only when no pattern match exists in the Cookies folder.
                        string currentPath = Path.Combine(Application.StartupPath, "registration.cookie");
                        if (File.Exists(currentPath))
                        {
                            return IsGlobalLicenseFileValid(currentPath);
                        }
                    }

                    return false;
                }
            }
            catch
            {
                // Errors such as a missing cookie folder or an unreadable registry value count as
                // unlicensed.
                return false;
            }
            finally
            {
                if (key != null)
                {
                    key.Close();
                }
            }
        }

        /// <summary>
        /// Reads the whole file, URL-decodes it, splits it on ';' and tries each neighbouring pair
        /// as name and serial. For "a;b;c" it tries (a,b), then (b,c), then (c,""). The first valid
        /// pair is applied, which writes it to the registry, so later checks take the registry
        /// branch.
        /// </summary>
        private static bool IsGlobalLicenseFileValid(string path)
        {
            StreamReader sr = null;

            try
            {
                sr = new StreamReader(path);
                string prefix = sr.ReadToEnd(); // contents of file

                string cookieContents = HttpUtility.UrlDecode(prefix);

                // Get last cookies
                string[] cookiesSplit = cookieContents.Split(';');

                for (int i = 0; i < cookiesSplit.Length; i = i + 1)
                {
                    string registrationName = cookiesSplit[i];
                    string registrationValue = "";
                    if (i < cookiesSplit.Length - 1)
                    {
                        registrationValue = cookiesSplit[i + 1];
                    }

                    if (IsRegistrationDataValid(registrationName, registrationValue))
                    {
                        // ApplyLicense validates the pair again, stores it, raises LicenseApplied
                        // and queues web registration before this method returns true.
                        ApplyLicense(registrationName, registrationValue);
                        return true;
                    }
                }

                // No cookie contains valid registration data
                return false;
            }
            catch
            {
                return false;
            }
            finally
            {
                if (sr != null)
                {
                    sr.Close();

                    // Runs after the return value is chosen. Any file that was opened is deleted
                    // whether or not it held a valid pair; one that failed to open is left in
                    // place.
                    CleanupHelper.SecureDelete(path, 1);
                }
            }
        }

        /// <summary>
        /// Gets the registered user name.
        /// </summary>
        /// <returns>The registered user name.</returns>
        public static string GetRegiteredUserName()
        {
            RegistryKey key = null;

            try
            {
                // Opened read-only.
                key = Registry.CurrentUser.OpenSubKey(RegistrySettings.REGISTRATIONKEYNAME, false);
                if (key != null)
                {
                    // A missing value yields string.Empty; a stored value that is not a string
                    // makes the cast throw, and the exception reaches the caller.
                    return (string) key.GetValue(RegistrySettings.REGISTRATIONNAMEVALUENAME, string.Empty);
                }
            }
            finally
            {
                if (key != null)
                {
                    key.Close();
                }
            }

            return string.Empty;
        }

        /// <summary>
        /// Gets the registered user company.
        /// </summary>
        /// <returns>The registered user company.</returns>
        public static string GetRegiteredUserCompany()
        {
            RegistryKey key = null;

            try
            {
                key = Registry.CurrentUser.OpenSubKey(RegistrySettings.REGISTRATIONKEYNAME, false);
                if (key != null)
                {
                    // ApplyLicense never writes this value, so it stays empty unless it is set
                    // outside this class.
                    return (string) key.GetValue(RegistrySettings.REGISTRATIONCOMPANYVALUENAME, string.Empty);
                }
            }
            finally
            {
                if (key != null)
                {
                    key.Close();
                }
            }

            return string.Empty;
        }
    }

    /// <summary>
    /// Licesing result
    /// </summary>
    public class LicensingResult
    {
        /// <summary>
        /// True if success; otherwise false.
        /// </summary>
        public bool Success;

        /// <summary>
        /// Error message.
        /// </summary>
        public string Error;

        /// <summary>
        /// Initializes a new instance of the LicensingResult class with the specified state.
        /// </summary>
        /// <param name="success">True if licensing is ok; otherwise false.</param>
        /// <param name="error">Error information.</param>
        public LicensingResult(bool success, string error)
        {
            // The fields are public and writable, so a result can be changed after construction.
            this.Success = success;
            this.Error = error;
        }
    }
}
