/*
 * Exercises SettingsService through its two copies: Cached, which tests edit, and Settings, the
 * applied copy that Apply replaces and that Reset restores Cached from. The tests cover the stock
 * file written on first read, a save-and-reload round trip of the cleanup tree, the applied and
 * reset events, the stats file a scan writes, and CryptoService round trips. Because each test
 * starts from Fresh, the first access to Settings finds no file.
 */
using System;
using System.IO;
using PrivacyGuard.Configuration;
using PrivacyGuard.Constants;
using PrivacyGuard.Properties;
using PrivacyGuard.Services;
using Xunit;

namespace PrivacyGuard.Tests
{
    public class SettingsTests
    {
        public SettingsTests()
        {
            TestEnvironment.Fresh();
        }

        [Fact]
        public void FirstRunWritesTheStockFileAndTheSchedulePresets()
        {
            // Reading Settings with no setup file present creates that file with the stock tree.
            ApplicationSettings settings = SettingsService.Settings;

            Assert.True(File.Exists(Path.Combine(TestEnvironment.AppData, Settings.Default.SetupFilename)));
            string[] sections = { SectionNames.Global, SectionNames.General, SectionNames.Windows, SectionNames.Browsers,
                SectionNames.Messengers, SectionNames.CustomFiles, SectionNames.Applications, SectionNames.TemporaryFiles };
            // The count must equal the list's length, so the stock tree holds exactly these eight
            // sections, each a CleanupGroup reachable by its ID.
            Assert.Equal(sections.Length, settings.Cleanup.Items.Count);
            foreach (string section in sections)
            {
                Assert.IsType<CleanupGroup>(settings.Cleanup.Items[section]);
            }
            // Cleanup items can be looked up both by ID and by position.
            Assert.IsType<AolCleanupGroup>(settings.Cleanup.Items[SectionNames.Messengers].Items[0]);
            Assert.Equal(Settings.Default.ScheduleName, settings.CleanupSchedule.TaskName);
            Assert.Equal(Settings.Default.DefaultSwitch, settings.CleanupSchedule.Args);
            Assert.EndsWith(Settings.Default.ExecutableFilename, settings.CleanupSchedule.FilePath);
            Assert.Equal(ScheduleType.HOURLY, settings.UpdatesSchedule.Schedule);
        }

        [Fact]
        public void SavedTreeReadsBackWithItsItemsInTheirPlaces()
        {
            // Adds to Browsers a nested group and, after it, a sibling with non-default flags, so
            // the reload can show that both nesting and order survive.
            ICleanupItem browsers = SettingsService.Cached.Cleanup.Items[SectionNames.Browsers];
            CleanupGroup nested = new CleanupGroup();
            nested.ID = "nested";
            nested.Name = "Nested";
            nested.Description = "Nested group";
            DirectoryCleanupItem inner = new DirectoryCleanupItem();
            inner.ID = "inner";
            inner.PathName = "/tmp/inner";
            nested.Items.Add(inner);
            DirectoryCleanupItem after = new DirectoryCleanupItem();
            after.ID = "after";
            after.Name = "After";
            after.Description = "Sibling after the group";
            after.PathName = "/tmp/after";
            after.Enabled = false;
            after.Remove = false;
            after.RemoveContent = true;
            browsers.Items.Add(nested);
            browsers.Items.Add(after);
            ((AolCleanupGroup)SettingsService.Cached.Cleanup.Items[SectionNames.Messengers].Items[0]).ProfileName = "buddy";
            SettingsService.Apply();
            SettingsService.Save();
            // Dropping both cached copies makes the next Settings read parse the saved file
            // instead of returning objects still in memory.
            TestEnvironment.ClearSettingsCache();

            CleanupSettings read = SettingsService.Settings.Cleanup;
            browsers = read.Items[SectionNames.Browsers];
            // A count of two means the stock Browsers group starts empty, and that the nested
            // group's child was not flattened into its parent.
            Assert.Equal(2, browsers.Items.Count);
            Assert.Equal("Nested group", browsers.Items["nested"].Description);
            Assert.Equal("/tmp/inner", ((DirectoryCleanupItem)browsers.Items["nested"].Items["inner"]).PathName);
            Assert.Single(browsers.Items["nested"].Items);
            DirectoryCleanupItem readAfter = (DirectoryCleanupItem)browsers.Items[1];
            Assert.Equal("after", readAfter.ID);
            Assert.Equal("After", readAfter.Name);
            Assert.Equal("/tmp/after", readAfter.PathName);
            Assert.False(readAfter.Enabled);
            Assert.False(readAfter.Remove);
            Assert.True(readAfter.RemoveContent);
            // Messengers and CustomFiles stay at positions four and five, so adding items did not
            // reorder the sections.
            Assert.Equal(SectionNames.Messengers, read.Items[4].ID);
            Assert.Equal(SectionNames.CustomFiles, read.Items[5].ID);
            Assert.Equal("buddy", ((AolCleanupGroup)read.Items[SectionNames.Messengers].Items[0]).ProfileName);

            // With the setup folder removed, Save does not recreate it and fails with
            // DirectoryNotFoundException.
            Directory.Delete(Path.Combine(TestEnvironment.AppData, Path.GetDirectoryName(Settings.Default.SetupFilename)), true);
            Assert.Throws<DirectoryNotFoundException>(delegate { SettingsService.Save(); });
        }

        [Fact]
        public void ApplyPublishesTheCachedCopyAndResetDropsIt()
        {
            int applied = 0, reseted = 0;
            EventHandler onApplied = delegate { applied++; };
            EventHandler onReseted = delegate { reseted++; };
            // These events are static, so the handlers are removed in finally; otherwise they
            // would keep counting in later tests.
            SettingsService.SettingsApplied += onApplied;
            SettingsService.SettingsReseted += onReseted;
            try
            {
                SettingsService.Cached.Cleanup.Items[SectionNames.Windows].Name = "Applied";
                // Edits to Cached stay invisible through Settings until Apply is called.
                Assert.Equal("Windows", SettingsService.Settings.Cleanup.Items[SectionNames.Windows].Name);
                SettingsService.Apply();
                Assert.Equal(1, applied);
                Assert.Equal("Applied", SettingsService.Settings.Cleanup.Items[SectionNames.Windows].Name);

                SettingsService.Cached.Cleanup.Items[SectionNames.Windows].Name = "Dropped";
                // Reset discards the unapplied edit and brings Cached back to the applied value.
                SettingsService.Reset();
                Assert.Equal(1, reseted);
                Assert.Equal("Applied", SettingsService.Cached.Cleanup.Items[SectionNames.Windows].Name);
            }
            finally
            {
                SettingsService.SettingsApplied -= onApplied;
                SettingsService.SettingsReseted -= onReseted;
            }
        }

        [Fact]
        public void CompletedScanWritesTheScannedCountToTheStatsFile()
        {
            string folder = Directory.CreateDirectory(Path.Combine(TestEnvironment.Root, "stats")).FullName;
            File.WriteAllText(Path.Combine(folder, "a.txt"), "a");
            DirectoryCleanupItem item = new DirectoryCleanupItem();
            item.PathName = folder;
            // Apply publishes the added item from Cached to Settings before the scan runs.
            SettingsService.Cached.Cleanup.Items[SectionNames.General].Items.Add(item);
            SettingsService.Apply();

            CleanupService.Scan(false);

            string stats = File.ReadAllText(Path.Combine(TestEnvironment.AppData, Settings.Default.StatsFilename));
            // The stats file is stored encrypted, so it is decrypted before the count is compared.
            Assert.Equal("2", CryptoService.Decrypt(stats, String.Empty));
        }

        [Fact]
        public void EncryptionWithTheEmptyKeyRoundTripsEveryLength()
        {
            string text = "";
            // Checks lengths 0 to 40, adding the next letter from a to z each time; every output,
            // even for empty text, must be non-empty and use only capital letters and the digits 2
            // to 7, with no padding characters.
            for (int length = 0; length <= 40; length++)
            {
                string encrypted = CryptoService.Encrypt(text, String.Empty);
                Assert.Matches("^[A-Z2-7]+$", encrypted);
                Assert.Equal(text, CryptoService.Decrypt(encrypted, String.Empty));
                text += (char)('a' + length % 26);
            }
        }
    }
}
