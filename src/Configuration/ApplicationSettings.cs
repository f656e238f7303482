/*
 * Holds the two schedules and the cleanup settings as one serializable unit, and copies them
 * deeply through each member's own Clone.
 */
using System;
namespace PrivacyGuard.Configuration {
    /// <summary>
    /// This class stores various serialized settings.
    /// </summary>
    [Serializable()]
    public class ApplicationSettings : System.ICloneable
    {
        public ScheduleSettings CleanupSchedule;
        public ScheduleSettings UpdatesSchedule;
        public CleanupSettings Cleanup;

        #region ICloneable Members

        public object Clone()
        {
            ApplicationSettings settings = new ApplicationSettings();
            // All three members must be set before cloning; a null one throws
            // NullReferenceException here.
            settings.Cleanup = (CleanupSettings)this.Cleanup.Clone();
            settings.CleanupSchedule = (ScheduleSettings)this.CleanupSchedule.Clone();
            settings.UpdatesSchedule = (ScheduleSettings)this.UpdatesSchedule.Clone();
            return settings;
        }

        #endregion
    }
}
