/*
 * Checks how applied schedule settings become scheduled tasks, read back from the task folder that
 * Fresh sets up. Each task there is a file named after the task, holding one argument per line.
 * Task loads such a file, and Option finds the value that follows an option such as /sc. Each test
 * edits SettingsService.Cached and then calls Apply before any task file is checked.
 */
using System;
using System.IO;
using PrivacyGuard.Configuration;
using PrivacyGuard.Properties;
using PrivacyGuard.Services;
using Xunit;

namespace PrivacyGuard.Tests
{
    public class ScheduleTests
    {
        /// <summary>
        /// xUnit builds a new instance for each test, so every test starts from an empty
        /// environment.
        /// </summary>
        public ScheduleTests()
        {
            TestEnvironment.Fresh();
        }

        /// <summary>The arguments the stand-in stored for the task, or null where there is none.</summary>
        private static string[] Task(string name)
        {
            string path = Path.Combine(TestEnvironment.TasksDir, name);
            return File.Exists(path) ? File.ReadAllLines(path) : null;
        }

        /// <summary>
        /// Returns the element after the option, or null when the option is absent; an option on
        /// the last line would index past the end and throw.
        /// </summary>
        private static string Option(string[] task, string option)
        {
            int index = Array.IndexOf(task, option);
            return index < 0 ? null : task[index + 1];
        }

        [Fact]
        public void CleanupScheduleBecomesATaskAndGoesWhenDisabled()
        {
            ScheduleSettings schedule = SettingsService.Cached.CleanupSchedule;
            schedule.Enabled = true;
            schedule.Schedule = ScheduleType.WEEKLY;
            schedule.Modifier = 2;
            schedule.StartTime = new DateTime(2026, 12, 18, 7, 5, 0);
            SettingsService.Apply();

            // The /tr value is the schedule's FilePath, a space, then the default switch; /ST
            // holds only hours and minutes, zero-padded.
            string[] task = Task(Settings.Default.ScheduleName);
            Assert.Equal(schedule.FilePath + " " + Settings.Default.DefaultSwitch, Option(task, "/tr"));
            Assert.EndsWith(Settings.Default.ExecutableFilename, schedule.FilePath);
            Assert.Equal("WEEKLY", Option(task, "/sc"));
            Assert.Equal("2", Option(task, "/MO"));
            Assert.Equal("07:05", Option(task, "/ST"));

            // Disabling the schedule and applying again deletes the task file rather than leaving
            // a disabled task behind.
            schedule.Enabled = false;
            SettingsService.Apply();
            Assert.Null(Task(Settings.Default.ScheduleName));
        }

        [Fact]
        public void CleanupAndUpdatesSchedulesKeepTasksOfTheirOwn()
        {
            SettingsService.Cached.CleanupSchedule.Enabled = true;
            SettingsService.Apply();
            Assert.NotNull(Task(Settings.Default.ScheduleName));

            // The updates schedule gets a task file under its own name, with HOURLY as its
            // default, while the cleanup task keeps its DAILY default.
            SettingsService.Cached.UpdatesSchedule.Enabled = true;
            SettingsService.Apply();
            string[] updates = Task(SettingsService.Settings.UpdatesSchedule.TaskName);
            Assert.Equal("HOURLY", Option(updates, "/sc"));
            Assert.Equal("DAILY", Option(Task(Settings.Default.ScheduleName), "/sc"));
        }

        [Fact]
        public void ModifierAndStartTimeArePassedOnlyWhereTheScheduleTakesThem()
        {
            Assert.Equal(1439, ScheduleModifierRange.GetRange(ScheduleType.MINUTE).Maximum);
            Assert.Equal(23, ScheduleModifierRange.GetRange(ScheduleType.HOURLY).Maximum);
            Assert.Equal(365, ScheduleModifierRange.GetRange(ScheduleType.DAILY).Maximum);
            Assert.Equal(52, ScheduleModifierRange.GetRange(ScheduleType.WEEKLY).Maximum);
            Assert.Equal(12, ScheduleModifierRange.GetRange(ScheduleType.MONTHLY).Maximum);
            Assert.Equal(1, ScheduleModifierRange.GetRange(ScheduleType.MINUTE).Minimum);
            // ONCE, ONSTART and ONLOGON take no modifier, which is why no /MO is expected for them
            // below.
            foreach (ScheduleType type in new ScheduleType[] { ScheduleType.ONCE, ScheduleType.ONSTART, ScheduleType.ONLOGON })
            {
                Assert.False(ScheduleModifierRange.GetRange(type).IsValid);
            }

            ScheduleSettings cleanup = SettingsService.Cached.CleanupSchedule;
            cleanup.Enabled = true;
            // A name with spaces and quotes must come through unchanged as the task file name.
            cleanup.TaskName = "Clean \"at logon\"";
            cleanup.Schedule = ScheduleType.ONLOGON;
            ScheduleSettings updates = SettingsService.Cached.UpdatesSchedule;
            updates.Enabled = true;
            updates.Schedule = ScheduleType.ONCE;
            updates.StartTime = new DateTime(2026, 12, 18, 23, 59, 0);
            SettingsService.Apply();

            string[] logon = Task("Clean \"at logon\"");
            Assert.Equal("ONLOGON", Option(logon, "/sc"));
            Assert.Null(Option(logon, "/MO"));
            Assert.Null(Option(logon, "/ST"));
            // ONCE keeps its start time but drops the modifier, whereas ONLOGON drops both.
            string[] once = Task(updates.TaskName);
            Assert.Null(Option(once, "/MO"));
            Assert.Equal("23:59", Option(once, "/ST"));
        }
    }
}
