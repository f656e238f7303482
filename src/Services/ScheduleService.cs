/*
 * Keeps Windows scheduled tasks in step with the application's settings by running schtasks.exe.
 * Each time settings are applied, the cleanup and update schedules are each passed to Schedule,
 * which deletes any task with the same name and then recreates it only if the schedule is enabled.
 * ScheduleModifierRange gives the allowed modifier bounds for each schedule type. Values placed
 * inside quoted command-line arguments go through EscapeArgument first.
 */
using System;
using System.Threading;
using System.Diagnostics;
using System.Text.RegularExpressions;

using PrivacyGuard.Configuration;

namespace PrivacyGuard.Services
{
    /// <summary>
    /// Represents range of schedule modifier - minimum and maximum value
    /// </summary>
    public class ScheduleModifierRange
    {
        private int minimum = 0;
        private int maximum = 0;
        private bool isValid = false;

        /// <summary>
        /// Creates new instance of modifier range.
        /// </summary>
        public ScheduleModifierRange(int rangeMin, int rangeMax, bool isValid)
        {
            this.minimum = rangeMin;
            this.maximum = rangeMax;
            this.isValid = isValid;
        }

        /// <summary>
        /// Get value indicating minimum value.
        /// </summary>
        public int Minimum
        {
            get { return minimum; }
        }

        /// <summary>
        /// Gets value indicating maximum value.
        /// </summary>
        public int Maximum
        {
            get { return maximum; }
        }

        /// <summary>
        /// Gets value indicating whether this range is valid. Invalid range is when schedule type is startup or logon.
        /// </summary>
        public bool IsValid
        {
            get { return isValid; }
        }

        /// <summary>
        /// Return the schedule modifier range corresponding with schedule type.
        /// </summary>
        public static ScheduleModifierRange GetRange(ScheduleType scheduleType)
        {
            // Any type not listed here, such as ONSTART or ONLOGON, gets a (0, 0) range with
            // IsValid false.
            switch (scheduleType)
            {
                case ScheduleType.MINUTE:
                    return new ScheduleModifierRange(1, 1439, true);
                case ScheduleType.HOURLY:
                    return new ScheduleModifierRange(1, 23, true);
                case ScheduleType.DAILY:
                    return new ScheduleModifierRange(1, 365, true);
                case ScheduleType.WEEKLY:
                    return new ScheduleModifierRange(1, 52, true);
                case ScheduleType.MONTHLY:
                    return new ScheduleModifierRange(1, 12, true);
                default:
                    return new ScheduleModifierRange(0, 0, false);
            }
        }
    }

    /// <summary>
    /// Service used to schedule tasks in Window's task scheduler.
    /// </summary>
    public class ScheduleService
    {
        static ScheduleService()
        {
            // A static constructor runs only once, on first use of ScheduleService, so settings
            // changes are followed only after some code has touched this class.
            SettingsService.SettingsApplied += new EventHandler(SettingsService_SettingsApplied);
        }

        private static void SettingsService_SettingsApplied(object sender, EventArgs e)
        {
            ApplicationSettings settings = SettingsService.Settings;
            if (settings != null)
            {
                Schedule(settings.CleanupSchedule);
                Schedule(settings.UpdatesSchedule);
            }
        }

        /// <summary>
        /// Schedules a task with specified settings.
        /// </summary>
        public static void Schedule(ScheduleSettings settings)
        {
            if (settings == null)
            {
                return;
            }

            // Deleting first lets a changed schedule replace the old task, and it leaves a
            // disabled schedule with no task at all.
            DeleteScheduledTask(settings);

            if (settings.Enabled)
            {
                AddScheduledTask(settings);
            }
        }

        private static void DeleteScheduledTask(ScheduleSettings scheduleSettings)
        {
            // Exceptions from starting or polling the process are swallowed, and schtasks' exit
            // code is never read, so a task that did not exist still leads on to the add step.
            try
            {
                Process process = new Process();
                process.StartInfo.CreateNoWindow = true;
                process.StartInfo.UseShellExecute = false;
                process.StartInfo.FileName = "schtasks.exe";
                process.StartInfo.Arguments = string.Format("/delete /TN \"{0}\" /F ", EscapeArgument(scheduleSettings.TaskName));
                process.Start();

                // Polls every 100 ms, so Schedule does not reach AddScheduledTask until the delete
                // command has exited.
                while (!process.HasExited)
                {
                    Thread.Sleep(100);
                }
                process.Close();
            }
            catch
            {
            }
        }

        /// <summary>
        /// Unlike the delete step, this method catches nothing, so a failure to start schtasks.exe
        /// reaches the caller of Schedule.
        /// </summary>
        private static void AddScheduledTask(ScheduleSettings scheduleSettings)
        {
            Process process = new Process();
            process.StartInfo.CreateNoWindow = true;
            process.StartInfo.UseShellExecute = false;
            process.StartInfo.FileName = "schtasks.exe";
            
            string modifier = "";
            // For example, a Modifier of 3 yields " /MO 3", which is appended straight after the
            // /sc type.
            if (scheduleSettings.IsModifierApplicable)
            {
                modifier = " /MO " + scheduleSettings.Modifier.ToString();
            }

            // A start time of 14:05 gives "/ST 14:05"; logon and startup tasks take no start time,
            // so it is cleared.
            string beginTime = string.Format("/ST {0:HH:mm}", scheduleSettings.StartTime);
            if (scheduleSettings.Schedule == ScheduleType.ONLOGON || scheduleSettings.Schedule == ScheduleType.ONSTART)
            {
                beginTime = "";
            }

            process.StartInfo.Arguments = string.Format("/create /TN \"{0}\" /tr \"{1} {2}\" /sc {3}{4} /SD 2009/01/01 {6} /RU {7}\\{8} /RP \"{9}\" /F",
                EscapeArgument(scheduleSettings.TaskName),  // 0 
                EscapeArgument(scheduleSettings.FilePath),  // 1
                EscapeArgument(scheduleSettings.Args),  // 2
                scheduleSettings.Schedule.ToString(),  // 3
                modifier,  // 4
                scheduleSettings.StartTime, // 5
                beginTime, // 6
                Environment.UserDomainName, // 7
                Environment.UserName,   // 8
                EscapeArgument(scheduleSettings.Password) // 9
                );

            process.Start();
            process.WaitForExit();
            process.Close();
        }

        private static string EscapeArgument(object value)
        {
            string text = value == null ? "" : value.ToString();
            // Doubles any backslashes that come before a quote and escapes the quote itself, so
            // a\"b becomes a\\\"b.
            text = Regex.Replace(text, @"(\\*)""", "$1$1\\\"");
            // Doubles trailing backslashes so they cannot escape the caller's closing quote:
            // C:\dir\ becomes C:\dir\\.
            return Regex.Replace(text, @"(\\+)$", "$1$1");
        }
    }
}
