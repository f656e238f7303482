/*
 * Lists schedule kinds; SettingsService presets use DAILY for cleanup and HOURLY for updates.
 */
namespace PrivacyGuard.Services
{
    public enum ScheduleType
    {
        MINUTE,
        HOURLY, 
        DAILY,
        WEEKLY,
        MONTHLY,
        ONCE,   
        ONSTART,
        ONLOGON
    }
}
