/*
 * Isolates tests that share static services and process environment variables. Fresh swaps in a
 * new temp root, points environment variables at its folders, prefixes PATH with the nearest stubs
 * folder and clears private static caches by reflection. Test constructors call Fresh before
 * anything else touches SettingsService.
 */
using System;
using System.IO;
using System.Reflection;
using System.Threading;
using Microsoft.Win32;
using PrivacyGuard.Common.Services;
using PrivacyGuard.Services;
using Xunit;

[assembly: CollectionBehavior(DisableTestParallelization = true)]

namespace PrivacyGuard.Tests
{
    /// <summary>
    /// Gives each test an empty application-data folder, browser log, task folder and
    /// registration, puts stubs/ first on PATH and forgets what the services cached.
    /// </summary>
    public static class TestEnvironment
    {
        /// <summary>
        /// These hold the current test's paths and stay null until the first Fresh call.
        /// </summary>
        public static string Root, AppData, BrowserLog, TasksDir;

        public static void Fresh()
        {
            // Deletes the previous test's root before making a new one; the GUID in N format gives
            // a fresh name of 32 hex digits.
            if (Root != null && Directory.Exists(Root))
            {
                Directory.Delete(Root, true);
            }
            Root = Path.Combine(Path.GetTempPath(), "privacyguard-" + Guid.NewGuid().ToString("N"));
            AppData = Directory.CreateDirectory(Path.Combine(Root, "appdata")).FullName;
            BrowserLog = Path.Combine(Root, "browser.log");
            TasksDir = Path.Combine(Root, "tasks");
            // These are set on this process, so child processes started later inherit them.
            Environment.SetEnvironmentVariable("XDG_CONFIG_HOME", AppData);
            Environment.SetEnvironmentVariable("IEXPLORE_LOG", BrowserLog);
            Environment.SetEnvironmentVariable("SCHTASKS_DIR", TasksDir);

            string stubs = AppDomain.CurrentDomain.BaseDirectory;
            // Walks up from the build output until a parent folder contains stubs; at the
            // file-system root GetDirectoryName returns null, and Path.Combine then throws.
            while (!Directory.Exists(Path.Combine(stubs, "stubs")))
            {
                stubs = Path.GetDirectoryName(stubs);
            }
            stubs = Path.Combine(stubs, "stubs");
            string path = Environment.GetEnvironmentVariable("PATH");
            // The prefix check keeps repeated Fresh calls from stacking stubs onto PATH again.
            if (!path.StartsWith(stubs))
            {
                Environment.SetEnvironmentVariable("PATH", stubs + Path.PathSeparator + path);
            }

            ClearSettingsCache();
            SetStatic(typeof(CleanupService), "cleanupSettings", null);
            // Passing false means a missing registration key is not an error.
            Registry.CurrentUser.DeleteSubKeyTree(RegistrySettings.REGISTRATIONKEYNAME, false);
        }

        /// <summary>Makes SettingsService read its file again, as a new process would.</summary>
        public static void ClearSettingsCache()
        {
            SetStatic(typeof(SettingsService), "_appliedSettings", null);
            SetStatic(typeof(SettingsService), "_cachedSettings", null);
        }

        public static void SetStatic(Type type, string name, object value)
        {
            // GetField returns null for an unknown name, so renaming one of these private fields
            // makes the tests fail with NullReferenceException.
            type.GetField(name, BindingFlags.Static | BindingFlags.NonPublic).SetValue(null, value);
        }

        public static object GetStatic(Type type, string name)
        {
            return type.GetField(name, BindingFlags.Static | BindingFlags.NonPublic).GetValue(null);
        }

        public static void WaitFor(Func<bool> condition)
        {
            // Polls every 50 ms for up to 30 s, then asserts once more, so a condition that turns
            // true at the deadline still passes.
            DateTime deadline = DateTime.Now.AddSeconds(30);
            while (!condition() && DateTime.Now < deadline)
            {
                Thread.Sleep(50);
            }
            Assert.True(condition());
        }

        public static string[] BrowserUrls()
        {
            // A missing log means no URL was opened, so an empty array is returned.
            return File.Exists(BrowserLog) ? File.ReadAllLines(BrowserLog) : new string[0];
        }

        /// <summary>Lays an installer file in the setup folder, encrypted as SettingsService reads it.</summary>
        public static void LayInstallerFile(string shortFileName, string text)
        {
            string fileName = SettingsService.GetPathName(shortFileName);
            // The parent folder is created first, since Fresh leaves only AppData in place.
            Directory.CreateDirectory(Path.GetDirectoryName(fileName));
            File.WriteAllText(fileName, CryptoService.Encrypt(text, String.Empty));
        }
    }
}
