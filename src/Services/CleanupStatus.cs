/*
 * Declares a per-item cleanup callback and the None, Scan and Clean statuses.
 */
namespace PrivacyGuard.Services
{
    public delegate void CleanupItemDelegate(PrivacyGuard.Configuration.ICleanupItem item);

   public enum CleanupStatus
    {
        None = 0,
        Scan,
        Clean
    }
}
