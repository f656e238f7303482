using System;
using System.Threading;
using System.Runtime.CompilerServices;
using System.Security.Cryptography;

using PrivacyGuard.Services;
using PrivacyGuard.Configuration;
using PrivacyGuard.Common.Forms;

namespace PrivacyGuard.Services {
    /// <summary>
    /// Handles cleanup scanning and cleanup operations in applications registered with the service.
    /// </summary>
    public abstract class CleanupService {
    #region Thread support
        private static Thread thread;

        /// <summary>
        /// Stops the current operation.
        /// </summary>
        public static void Stop() {
            if (CleanupStatus == CleanupStatus.Scan) {
                StopScan();
            } else {
                StopClean();
            }
        }

        /// <summary>
        /// Stops the scanning thread.
        /// </summary>
        public static void StopScan() {
            if (thread != null) {
                try {
                    thread.Abort();
                } catch (ThreadAbortException) {
                }

                OnScanCompleted();
            }
        }

        /// <summary>
        /// Stops the current operation.
        /// </summary>
        public static void StopClean() {
            if (thread != null) {
                try {
                    thread.Abort();
                } catch (ThreadAbortException) {
                }

                OnCleanCompleted();
            }
        }
    #endregion
    #region Operations
        private static CleanupStatus cleanupStatus;
        private static CleanupSettings cleanupSettings;
        private static DateTime scanStartedTime;
        private static DateTime scanFinishedTime;

        /// <summary>
        /// Scans a specific section asynchronously.
        /// </summary>
        /// <param name="sectionName">Section name.</param>
        /// <exception cref="InvalidOperationException">Invalid operation.</exception>
        /// <exception cref="ArgumentException">Invalid argument.</exception>
        public static void Scan(string sectionName) {
            cleanupSettings = (CleanupSettings) SettingsService.Settings.Cleanup.Clone();

            if (sectionName != "All") {
                foreach (ICleanupItem item in cleanupSettings.Items) {
                    item.Enabled = false;
                }

                cleanupSettings.Items[sectionName].Enabled = true;
            }

            if (cleanupSettings != null) {
                // Always perform scan asynchronously
                Scan(true);
            }
        }

        /// <summary>
        /// Scans the registered applications asynchronously.
        /// </summary>
        /// <exception cref="InvalidOperationException">Invalid operation.</exception>
        /// <exception cref="ArgumentException">Invalid argument.</exception>
        public static void Scan(bool async) {
            if (cleanupSettings == null) {
                cleanupSettings = (CleanupSettings) SettingsService.Settings.Cleanup.Clone();
            }

            if (async) {
                thread = new Thread(new ThreadStart(RunScan));
                thread.Start();
            } else {
                RunScan();
            }
        }

        private static void RunScan() {
            try {
                if (cleanupSettings != null) {
                    cleanupSettings.Reset();

                    OnScanStarted();
                    cleanupSettings.Scan();
                    OnScanCompleted();
                }
            } catch (ThreadAbortException) {
            } catch {
                if (cleanupStatus == CleanupStatus.Scan) {
                    OnScanCompleted();
                }
            }
        }

        /// <summary>
        /// Erases traces of browsing in applications registered with the service.
        /// </summary>
        public static void Clean(bool async) {
            if (async) {
                thread = new Thread(new ThreadStart(RunClean));
                thread.Start();
            } else {
                RunClean();
            }
        }

        /// <summary>
        /// Thread method body.
        /// </summary>
        private static void RunClean() {
            try {
                bool licensed = PrivacyGuard.Common.Services.LicenseService.IsGlobaLicenseValid();
                if (licensed) {
                    if (cleanupSettings != null) {
                        OnCleanStarted();
                        cleanupSettings.Clean();
                        OnCleanCompleted();
                    }
                } else {
                    if (cleanupSettings.ScannedCount > 0) {
                        CleanupAlertForm.Show(cleanupSettings.ScannedCount);
                    }

                    PrivacyGuard.Common.Services.LicenseService.BuyNow();
                }
            } catch (ThreadAbortException) {
            } catch {
                if (cleanupStatus == CleanupStatus.Clean) {
                    OnCleanCompleted();
                }
            }
        }

        /// <summary>
        /// Gets the state of the current cleanup operation.
        /// </summary>
        public static CleanupStatus CleanupStatus {
            get {
                return cleanupStatus;
            }
        }

        /// <summary>
        /// Gets the status of cleanup items in registered applications according to their current settings.
        /// </summary>
        public static CleanupSettings CleanupSettings {
            get {
                return cleanupSettings;
            }
        }

        /// <summary>
        /// Gets the time that last cleanup scan was started.
        /// </summary>
        /// <value>Time that last cleanup scan was started.</value>
        public static DateTime ScanStartedTime {
            get {
                return scanStartedTime;
            }
        }

        /// <summary>
        /// Gets the time that last cleanup scan was finished.
        /// </summary>
        /// <returns>Time that last cleanup scan was finished.</returns>
        public static DateTime ScanFinishedTime {
            get {
                return scanFinishedTime;
            }
        }

        /// <summary>
        /// Occurs when a scanning operation has started.
        /// </summary>
        public static event EventHandler ScanStarted;

        /// <summary>
        /// Occurs when a scanning operation has been completed.
        /// </summary>
        public static event EventHandler ScanCompleted;

        /// <summary>
        /// Occurs when a cleanup operation has started.
        /// </summary>
        public static event EventHandler CleanStarted;

        /// <summary>
        /// Occurs when a cleaning operation has been completed.
        /// </summary>
        public static event EventHandler CleanCompleted;

        /// <summary>
        /// Occurs when a cleanup action item has changed.
        /// </summary>
        public static event CleanupItemDelegate ScanItemChanged;

        /// <summary>
        /// Occurs when a clean operation has changed status of a cleanup item.
        /// </summary>
        public static event CleanupItemDelegate CleanItemChanged;
        #endregion
    #region Event handlers
        private static void OnCleanStarted() {
            cleanupStatus = CleanupStatus.Clean;

            if (CleanStarted != null) {
                CleanStarted(null, EventArgs.Empty);
            }
        }

        private static void OnCleanCompleted() {
            cleanupStatus = CleanupStatus.None;

            if (CleanCompleted != null) {
                CleanCompleted(null, EventArgs.Empty);
            }
        }

        /// <summary>
        /// Triggers cleaning item changed event.
        /// </summary>
        public static void OnCleanItemChanged(ICleanupItem item) {
            if (CleanItemChanged != null) {
                CleanItemChanged(item);
            }
        }

        private static void OnScanStarted() {
            cleanupStatus = CleanupStatus.Scan;
            scanStartedTime = DateTime.Now;

            if (ScanStarted != null) {
                ScanStarted(null, EventArgs.Empty);
            }
        }

        private static void OnScanCompleted() {
            cleanupStatus = CleanupStatus.None;
            scanFinishedTime = DateTime.Now;

            if (ScanCompleted != null) {
                ScanCompleted(null, EventArgs.Empty);
            }
        }

        /// <summary>
        /// Raises the <see cref="CleanupService.ScanItemChanged">ScanItemChanged</see> event.
        /// </summary>
        public static void OnScanItemChanged(ICleanupItem item) {
            if (ScanItemChanged != null) {
                ScanItemChanged(item);
            }
        }
    #endregion
    }
}
