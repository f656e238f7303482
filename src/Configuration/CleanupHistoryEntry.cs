/*
 * Records one cleanup run: when it happened, how many findings the scan reported and how many were
 * cleaned.
 */
using System;
namespace PrivacyGuard.Configuration {
	/// <summary>
	/// Summary description for CleanupHistoryEntry.
	/// </summary>
    public class CleanupHistoryEntry
    {
        public CleanupHistoryEntry() {}

        private int _scannedCount;
        public int ScannedCount
        {
            get { return _scannedCount; }
            set { _scannedCount = value; }
        }

        private int _cleanedCount;
        public int CleanedCount
        {
            get { return _cleanedCount; }
            set { _cleanedCount = value; }
        }
        private DateTime _date;
        public DateTime Date
        {
            get { return _date; }
            set { _date = value; }
        }

        public override string ToString()
        {
            // For example, 5 scanned and 3 cleaned yields "<date>: 5 found, 3 cleaned", with the
            // date in the current culture's default format.
            return string.Format("{0}: {1} found, {2} cleaned", _date, _scannedCount, _cleanedCount);
        }
    }
}
