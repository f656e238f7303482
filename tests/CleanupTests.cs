/*
 * Exercises the cleanup service and items against real folders built under TestEnvironment.Root,
 * which the constructor resets before each test. Tests that go through CleanupService add
 * DirectoryCleanupItems to a section of SettingsService.Cached and call SettingsService.Apply
 * before scanning. They then subscribe to the service's static events and unsubscribe in finally,
 * because static handlers would otherwise stay attached for later tests. Other tests drive a
 * DirectoryCleanupItem or FileCleanupItem directly through Scan and then Clean, and check counts
 * and what is left on disk.
 */
using System;
using System.Collections.Generic;
using System.IO;
using System.Reflection;
using System.Threading;
using System.Windows.Forms;
using PrivacyGuard.Common.Forms;
using PrivacyGuard.Configuration;
using PrivacyGuard.Constants;
using PrivacyGuard.Services;
using Xunit;

namespace PrivacyGuard.Tests
{
    public class CleanupTests
    {
        /// <summary>
        /// Name of the folder, inside an AIM profile, that holds the test's log files.
        /// </summary>
        private const string LogsEnding = "((ke 's)m(cr 'po)r p m1!aolasoeae0- c s s - ( 0 0 g9)04,_ .$)";

        public CleanupTests()
        {
            // xUnit makes a new instance for each Fact, so every test starts from a freshly reset
            // environment.
            TestEnvironment.Fresh();
        }

        /// <summary>A folder with two files and a subfolder that holds one.</summary>
        private static string MakeFolder(string name)
        {
            // Five entries per folder: the folder itself, a.txt, b.txt, sub and sub/c.txt. Counts
            // asserted below follow from which entries an item includes: 5 with the folder, 4 with
            // only its contents, 3 with only the files.
            string folder = Directory.CreateDirectory(Path.Combine(TestEnvironment.Root, name)).FullName;
            File.WriteAllText(Path.Combine(folder, "a.txt"), "a");
            File.WriteAllText(Path.Combine(folder, "b.txt"), "b");
            string sub = Directory.CreateDirectory(Path.Combine(folder, "sub")).FullName;
            File.WriteAllText(Path.Combine(sub, "c.txt"), "c");
            return folder;
        }

        /// <summary>
        /// The folder's path doubles as the item's ID. Callers follow with SettingsService.Apply
        /// before scanning.
        /// </summary>
        private static void AddFolder(string section, string path)
        {
            DirectoryCleanupItem item = new DirectoryCleanupItem();
            item.ID = path;
            item.PathName = path;
            SettingsService.Cached.Cleanup.Items[section].Items.Add(item);
        }

        /// <summary>
        /// Casts back to DirectoryCleanupItem so the folder's own counts can be read.
        /// </summary>
        private static DirectoryCleanupItem ScannedFolder(CleanupSettings tree, string section, int index)
        {
            return (DirectoryCleanupItem)tree.Items[section].Items[index];
        }

        [Fact]
        public void ScanCountsWhatTheFoldersHoldAndReportsItsProgress()
        {
            AddFolder(SectionNames.Browsers, MakeFolder("found"));
            // A path that does not exist; it has to scan to zero.
            AddFolder(SectionNames.Browsers, Path.Combine(TestEnvironment.Root, "missing"));
            SettingsService.Apply();
            List<string> events = new List<string>();
            // The two status handlers record CleanupStatus as each event fires, and the item
            // handler records which item type changed.
            EventHandler started = delegate { events.Add("started " + CleanupService.CleanupStatus); };
            EventHandler completed = delegate { events.Add("completed " + CleanupService.CleanupStatus); };
            CleanupItemDelegate changed = delegate(ICleanupItem item) { events.Add(item.GetType().Name); };
            CleanupService.ScanStarted += started;
            CleanupService.ScanCompleted += completed;
            CleanupService.ScanItemChanged += changed;
            try
            {
                CleanupService.Scan(false);
            }
            finally
            {
                CleanupService.ScanStarted -= started;
                CleanupService.ScanCompleted -= completed;
                CleanupService.ScanItemChanged -= changed;
            }

            DirectoryCleanupItem found = ScannedFolder(CleanupService.CleanupSettings, SectionNames.Browsers, 0);
            // 5 scanned is the folder plus its four entries. ItemsCount 3 matches the three files.
            Assert.Equal(5, found.ScannedCount);
            Assert.Equal(3, found.ItemsCount);
            Assert.Equal(5, found.ItemsToCleanCount);
            Assert.Equal(0, ScannedFolder(CleanupService.CleanupSettings, SectionNames.Browsers, 1).ScannedCount);
            Assert.Equal(5, CleanupService.CleanupSettings.ScannedCount);
            // Status is Scan while ScanStarted fires and back to None by the time ScanCompleted
            // fires.
            Assert.Equal("started Scan", events[0]);
            Assert.Equal("completed None", events[events.Count - 1]);
            // These counts pin down how many change events a scan of these two items raises for
            // each item type.
            Assert.Equal(3, events.FindAll(delegate(string e) { return e == "FileCleanupItem"; }).Count);
            Assert.Equal(3, events.FindAll(delegate(string e) { return e == "DirectoryCleanupItem"; }).Count);
            Assert.Equal(CleanupStatus.None, CleanupService.CleanupStatus);
            // The scan's start time must not be after its finish time, and must be recent.
            Assert.True(CleanupService.ScanStartedTime <= CleanupService.ScanFinishedTime);
            Assert.True(CleanupService.ScanStartedTime > DateTime.Now.AddMinutes(-1));
        }

        [Fact]
        public void ScanThatFailsStillCompletes()
        {
            int completed = 0;
            // A ScanStarted handler that throws. The scan must still raise ScanCompleted exactly
            // once and reset the status to None.
            EventHandler failing = delegate { throw new InvalidOperationException(); };
            EventHandler onCompleted = delegate { completed++; };
            CleanupService.ScanStarted += failing;
            CleanupService.ScanCompleted += onCompleted;
            try
            {
                CleanupService.Scan(false);
            }
            finally
            {
                CleanupService.ScanStarted -= failing;
                CleanupService.ScanCompleted -= onCompleted;
            }

            Assert.Equal(1, completed);
            Assert.Equal(CleanupStatus.None, CleanupService.CleanupStatus);
        }

        [Fact]
        public void FolderOfMoreThan500EntriesIsScannedAsOneAndCleanedWhole()
        {
            string folder = Directory.CreateDirectory(Path.Combine(TestEnvironment.Root, "large")).FullName;
            // 501 empty files, one past the 500-entry limit the test name refers to, so the item
            // switches to fast scan.
            for (int i = 0; i < 501; i++)
            {
                File.WriteAllText(Path.Combine(folder, i + ".txt"), "");
            }
            DirectoryCleanupItem item = new DirectoryCleanupItem();
            item.PathName = folder;

            item.Scan();
            Assert.True(item.UseFastScan);
            // A fast-scanned folder counts as one scanned entry, while ItemsCount still reports
            // all 501 files.
            Assert.Equal(1, item.ScannedCount);
            Assert.Equal(501, item.ItemsCount);

            // A fast-scanned folder is cleaned by removing it as a whole.
            item.Clean();
            Assert.False(Directory.Exists(folder));
            Assert.True(item.Cleaned);
        }

        [Fact]
        public void ScanOfOneSectionLeavesTheOthersOutAndRunsOnItsOwnThread()
        {
            // Folders in two sections, but only Browsers is scanned. TemporaryFiles must end up
            // disabled, and the tree's total must equal the Browsers section's five.
            AddFolder(SectionNames.Browsers, MakeFolder("browsers"));
            AddFolder(SectionNames.TemporaryFiles, MakeFolder("temporary"));
            SettingsService.Apply();
            Thread scanThread = null;
            ManualResetEvent done = new ManualResetEvent(false);
            // Records the thread that raises ScanStarted, to compare with the test's own thread.
            EventHandler started = delegate { scanThread = Thread.CurrentThread; };
            EventHandler completed = delegate { done.Set(); };
            CleanupService.ScanStarted += started;
            CleanupService.ScanCompleted += completed;
            try
            {
                // Scan with a section name returns before the scan ends, so the test waits up to
                // 30 seconds for ScanCompleted.
                CleanupService.Scan(SectionNames.Browsers);
                Assert.True(done.WaitOne(30000));
            }
            finally
            {
                CleanupService.ScanStarted -= started;
                CleanupService.ScanCompleted -= completed;
            }

            Assert.NotSame(Thread.CurrentThread, scanThread);
            CleanupSettings tree = CleanupService.CleanupSettings;
            Assert.Equal(5, tree.ScannedCount);
            Assert.Equal(5, tree.Items[SectionNames.Browsers].ScannedCount);
            Assert.False(tree.Items[SectionNames.TemporaryFiles].Enabled);
        }

        [Fact]
        public void MessengerGroupFindsTheLogsOfEachProfile()
        {
            // An AIM profile "buddy" with two log files, plus an empty profile "other". One
            // profile is listed per AIM subfolder, so the messenger group gets two items.
            string logs = Directory.CreateDirectory(Path.Combine(TestEnvironment.AppData, "AIM", "buddy", LogsEnding)).FullName;
            File.WriteAllText(Path.Combine(logs, "1.html"), "");
            File.WriteAllText(Path.Combine(logs, "2.html"), "");
            Directory.CreateDirectory(Path.Combine(TestEnvironment.AppData, "AIM", "other"));

            CleanupService.Scan(false);

            ICleanupItem group = CleanupService.CleanupSettings.Items[SectionNames.Messengers].Items[0];
            Assert.Equal(2, group.Items.Count);
            // The order of the profiles is not asserted, so the buddy item is picked by its text.
            ICleanupItem buddy = group.Items[0].ToString().Contains("buddy") ? group.Items[0] : group.Items[1];
            Assert.Equal("[AIM Logs] (buddy)", buddy.ToString());
            // 3 is the logs folder plus its two files. The group's total is also 3, so the empty
            // "other" profile adds nothing.
            Assert.Equal(3, buddy.ScannedCount);
            Assert.Equal(3, group.ScannedCount);
        }

        [Fact]
        public void StopEndsTheScanThreadAndCompletesTheScan()
        {
            AddFolder(SectionNames.Browsers, MakeFolder("stop"));
            SettingsService.Apply();
            ManualResetEvent entered = new ManualResetEvent(false);
            ManualResetEvent never = new ManualResetEvent(false);
            int completed = 0;
            // Blocks the scan thread inside its first item event forever, so the scan is still
            // running when Stop is called.
            CleanupItemDelegate block = delegate { entered.Set(); never.WaitOne(); };
            EventHandler onCompleted = delegate { completed++; };
            CleanupService.ScanItemChanged += block;
            CleanupService.ScanCompleted += onCompleted;
            try
            {
                CleanupService.Scan("All");
                // Waits until the scan has reached its first item, so Stop is sure to land
                // mid-scan.
                Assert.True(entered.WaitOne(30000));
                Assert.Equal(CleanupStatus.Scan, CleanupService.CleanupStatus);
                CleanupService.Stop();
            }
            finally
            {
                CleanupService.ScanItemChanged -= block;
                CleanupService.ScanCompleted -= onCompleted;
            }

            // Reads the service's private static thread field so the test can wait until the
            // stopped thread has really ended. Only then does it check that ScanCompleted fired
            // once.
            Thread thread = (Thread)TestEnvironment.GetStatic(typeof(CleanupService), "thread");
            TestEnvironment.WaitFor(delegate { return !thread.IsAlive; });
            Assert.Equal(1, completed);
            Assert.Equal(CleanupStatus.None, CleanupService.CleanupStatus);
        }

        [Fact]
        public void AlertDialogLoadsItsImageAndItsLinkClosesItWithOk()
        {
            using (CleanupAlertForm alert = new CleanupAlertForm())
            {
                // Building the form must already have loaded its image. Its first control is the
                // link label.
                Assert.NotNull(alert.BackgroundImage);
                alert.Violations = 5;
                LinkLabel link = (LinkLabel)alert.Controls[0];
                // OnLinkClicked is not public, so reflection raises the click the way a user
                // would. The link must close the dialog with OK.
                typeof(LinkLabel).GetMethod("OnLinkClicked", BindingFlags.Instance | BindingFlags.NonPublic)
                    .Invoke(link, new object[] { new LinkLabelLinkClickedEventArgs(null) });
                Assert.Equal(DialogResult.OK, alert.DialogResult);
            }
        }

        [Fact]
        public void CleaningWithoutLicenceShowsTheAlertWhenNoWindowIsActive()
        {
            AddFolder(SectionNames.Browsers, MakeFolder("alert"));
            SettingsService.Apply();
            CleanupService.Scan(false);

            // Without a licence and with no active window, cleaning shows the alert, and the clean
            // thread blocks on it.
            CleanupService.Clean(true);
            Thread thread = (Thread)TestEnvironment.GetStatic(typeof(CleanupService), "thread");
            Assert.False(thread.Join(2000)); // the alert waits for its link
            // Stop must release the thread that is blocked on the alert; the 30-second join checks
            // this.
            CleanupService.Stop();
            Assert.True(thread.Join(30000));
        }

        [Fact]
        public void CleaningDeletesWhatTheScanFound()
        {
            string removed = MakeFolder("removed");
            // By default the item removes the folder itself: five cleaned entries.
            DirectoryCleanupItem whole = new DirectoryCleanupItem();
            whole.PathName = removed;
            whole.Scan();
            whole.Clean();
            Assert.False(Directory.Exists(removed));
            Assert.True(whole.Cleaned);
            Assert.Equal(5, whole.CleanedCount);

            string kept = MakeFolder("kept");
            DirectoryCleanupItem content = new DirectoryCleanupItem();
            content.PathName = kept;
            // With Remove off, the folder stays and its four entries are deleted.
            content.Remove = false;
            content.Scan();
            Assert.Equal(4, content.ScannedCount);
            content.Clean();
            Assert.Empty(Directory.GetFileSystemEntries(kept));
            Assert.True(content.Cleaned);
            Assert.Equal(4, content.CleanedCount);

            string subfolders = MakeFolder("subfolders");
            DirectoryCleanupItem files = new DirectoryCleanupItem();
            files.PathName = subfolders;
            files.Remove = false;
            // With RemoveContent also off, subfolders stay and only the three files go, which
            // leaves sub empty.
            files.RemoveContent = false;
            files.Scan();
            Assert.Equal(3, files.ScannedCount);
            files.Clean();
            Assert.Equal(new string[] { Path.Combine(subfolders, "sub") }, Directory.GetFileSystemEntries(subfolders));
            Assert.Empty(Directory.GetFileSystemEntries(Path.Combine(subfolders, "sub")));

            string path = Path.Combine(TestEnvironment.Root, "single.txt");
            File.WriteAllText(path, "x");
            // A single file scans as one entry, and its text is its path.
            FileCleanupItem file = new FileCleanupItem();
            file.PathName = path;
            file.Scan();
            Assert.Equal(1, file.ScannedCount);
            Assert.Equal(path, file.ToString());
            file.Clean();
            Assert.False(File.Exists(path));
            Assert.True(file.Cleaned);
        }
    }
}
