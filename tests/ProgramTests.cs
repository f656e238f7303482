/*
 * Runs the built program as a separate mono process with the default switch. It checks for exit
 * code zero, the setup and stats files in the fresh application-data folder, and exactly one
 * logged browser URL.
 */
using System;
using System.Diagnostics;
using System.IO;
using PrivacyGuard.Properties;
using Xunit;

namespace PrivacyGuard.Tests
{
    public class ProgramTests
    {
        [Fact]
        public void StartReadsTheSettingsScansAndOpensTheBuyNowPageWhenNothingWasFound()
        {
            TestEnvironment.Fresh();
            ProcessStartInfo start = new ProcessStartInfo("mono",
                "\"" + Path.Combine(AppDomain.CurrentDomain.BaseDirectory, "PrivacyGuard.exe") + "\" " + Settings.Default.DefaultSwitch);
            // Without the shell, the child process inherits the environment variables and PATH
            // that Fresh set in this process.
            start.UseShellExecute = false;

            using (Process process = Process.Start(start))
            {
                Assert.True(process.WaitForExit(60000));
                Assert.Equal(0, process.ExitCode);
            }

            Assert.True(File.Exists(Path.Combine(TestEnvironment.AppData, Settings.Default.SetupFilename)));
            Assert.True(File.Exists(Path.Combine(TestEnvironment.AppData, Settings.Default.StatsFilename)));
            Assert.Equal(new string[] { "C0" }, TestEnvironment.BrowserUrls());
        }
    }
}
