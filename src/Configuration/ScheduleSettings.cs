/*
 * Holds one scheduled task's settings in public fields. Clone makes a shallow member-wise copy,
 * and IsModifierApplicable asks ScheduleModifierRange whether the current Schedule has a valid
 * modifier range.
 */
using System;
using PrivacyGuard.Services;
namespace PrivacyGuard.Configuration {
	/// <summary>
	/// A task to schedule in the Task Scheduler.
	/// </summary>
    [Serializable()]
    public class ScheduleSettings : System.ICloneable
    {
        public bool Enabled;
        public string TaskName;
        public string FilePath;
        public string Args;
        public string Password;
        public ScheduleType Schedule;
        public int Modifier;
        public DateTime StartTime;

        public bool IsModifierApplicable
        {
            get { return ScheduleModifierRange.GetRange(Schedule).IsValid; }
        }

        public object Clone()
        {
            return this.MemberwiseClone();
        }
    }
}
