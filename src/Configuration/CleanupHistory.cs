/*
 * Keeps the list of past cleanup runs; Entries is created on first access, so callers never see
 * null.
 */
namespace PrivacyGuard.Configuration {
	/// <summary>
	/// Summary description for CleanupHistory.
	/// </summary>
    public class CleanupHistory
    {
        public CleanupHistory() {}

        private CleanupHistoryEntryCollection _entries;
        public CleanupHistoryEntryCollection Entries
        {
            get
            {
                if (_entries == null)
                {
                    _entries = new CleanupHistoryEntryCollection();
                }
                return _entries;
            }
        }
    }
}
