/*
 * Represents one file to clean. Scan marks an enabled item for cleaning and counts one violation
 * when the file exists, and notifies listeners even when it does not. Clean deletes the file only
 * when Scan marked it.
 */
using System;
using System.IO;
using PrivacyGuard.Services;
namespace PrivacyGuard.Configuration {
	/// <summary>
    /// One file found by a DirectoryCleanupItem.
	/// </summary>
    [Serializable()]
    public class FileCleanupItem : CleanupItem
    {
        private string _pathName;
        public string PathName
        {
            get { return this._pathName; }
            set { this._pathName = value; }
        }
        public override void Scan()
        {
            if (!Enabled)
            {
                return;
            }

            if (File.Exists(_pathName))
            {
                InstanceViolations = 1;
                Cleanup = true;
            }
            // Notify listeners about this being scanned.
            CleanupService.OnScanItemChanged(this);
        }
        public override void Clean()
        {
            if (Cleanup)
            {
                // Notify listeners about this being cleaned.
                CleanupService.OnCleanItemChanged(this);

                try
                {
                    File.Delete(_pathName);
                }
                catch
                {
                }
                // Delete failures are swallowed above, so success is judged by whether the file is
                // still there, not by an exception.
                InstanceCleaned = !File.Exists(_pathName);
            }
        }

        public override string ToString()
        {
            return this.PathName;
        }
    }
}
