using System;
using System.Collections.Generic;
using System.Diagnostics;
using System.IO;
using System.Linq;
using System.Reflection;
using System.Security.Cryptography;
using System.Threading;
using Lorrorio.Core;
using Lorrorio.Core.Collections;
using Lorrorio.Core.Folders;
using Lorrorio.Core.Reporting;
using Lorrorio.Core.Utility;
using Lorrorio.Core.Utility.Encryption;
using Microsoft.Win32;
using Xunit;

namespace Lorrorio.Tests
{
    public class CoreTests
    {
        // Under mono CommonApplicationData is /usr/share: the log lives in /usr/share/Event 1/Common.
        static readonly string LogFolder = Path.Combine(Environment.GetFolderPath(Environment.SpecialFolder.CommonApplicationData), "Event 1", "Common");

        /// <summary>
        /// The day is written as yyyy-MM-dd; for example, 14 March 2022 gives Log-2022-03-14.txt in
        /// LogFolder.
        /// </summary>
        static string LogFile(DateTime day) => Path.Combine(LogFolder, "Log-" + day.ToString("yyyy-MM-dd") + ".txt");

        static void InitializeApp()
        {
            // The runner gives the tests no entry assembly, as a COM host does; App then looks for
            // the framework under %windir%, which mono does not set.
            if (Environment.GetEnvironmentVariable("windir") == null) Environment.SetEnvironmentVariable("windir", @"C:\Windows");
            // The third name is what the logging test expects in the log's Application column.
            App.Initialize("Lorrorio Tests", "Core Tests", "CoreTests");
        }

        /// <summary>Today's log lines holding the marker, once the 800 ms buffer has reached the file.</summary>
        static List<string[]> LogLines(string marker, int expected)
        {
            // The method polls up to 50 times, sleeping 100 ms between tries, so it waits about
            // five seconds at most. If fewer lines than expected appear, it returns what it found
            // and the caller's assertions fail.
            var lines = new List<string[]>();
            for (var tries = 0; tries < 50 && lines.Count < expected; tries++)
            {
                Log.Flush(); // the first flush of a new machine only creates the folder
                if (File.Exists(LogFile(DateTime.Today)))
                    lines = File.ReadAllLines(LogFile(DateTime.Today)).Where(l => l.Contains(marker)).Select(l => l.Split('\t')).ToList();
                if (lines.Count < expected) Thread.Sleep(100);
            }
            return lines;
        }

        [Fact]
        public void DailyLog_WritesTabSeparatedEntriesAndTracesOnlyWhileTracing()
        {
            InitializeApp();
            // State.IsTracing is process-wide, so it is restored in the finally block for the
            // other tests.
            var wasTracing = State.IsTracing;
            // A 32-digit hex marker with no hyphens picks out this test's lines from the shared
            // daily file.
            var marker = Guid.NewGuid().ToString("N");
            try
            {
                // With tracing off, Hidden is not written; Information is written either way.
                State.IsTracing = false;
                Log.Trace("Hidden", "marker", marker);
                Log.Information("Shown", "marker", marker);
                State.IsTracing = true;
                Log.Trace("Traced", "marker", marker);
                // Refresh is called after writing the exclusion so that the filter holds it before
                // TraceFromExcludedMethod logs.
                Settings.SetCommon(ExclusionsKey, "Methods", nameof(TraceFromExcludedMethod));
                Core.Config.TraceFilters.Refresh();
                TraceFromExcludedMethod(marker);

                // Two lines are expected: Shown and Traced. Hidden and Excluded must both be
                // absent.
                var lines = LogLines(marker, 2);
                // The file's first line is the 12-column header, and every entry line must have
                // the same 12 fields.
                Assert.Equal("Time\tDomain\tMachine\tUser\tType\tApplication\tAssembly\tClass\tMethod\tLine\tMessage\tState", File.ReadLines(LogFile(DateTime.Today)).First());
                Assert.Equal(new[] { "Information", "Trace" }, lines.Select(l => l[4]));
                Assert.All(lines, l => Assert.Equal(12, l.Length));
                Assert.All(lines, l => Assert.Equal("CoreTests", l[5]));
                Assert.Equal(new[] { "Shown", "Traced" }, lines.Select(l => l[10]));
                // The State column holds the name/value pairs, each value in double quotes.
                Assert.Equal("marker=\"" + marker + "\"", lines[0][11]);
                // Class and line come from the symbol files (mono reads them when run with --debug).
                Assert.Equal(new[] { "CoreTests", "CoreTests" }, lines.Select(l => l[7]));
                Assert.All(lines, l => Assert.NotEqual("0", l[9]));
                // An array of numbers among the values is written out with them.
                Log.Information("Ids", "marker", marker, "ids", new[] { 4, 2 });
                // Three lines are now awaited; the last one in file order is the new Ids entry.
                Assert.Equal("Ids", LogLines(marker, 3).Last()[10]);
            }
            finally
            {
                State.IsTracing = wasTracing;
                // Clearing the exclusion list and refreshing again undoes the filter set above.
                Settings.SetCommon(ExclusionsKey, "Methods", "");
                Core.Config.TraceFilters.Refresh();
            }
        }

        static readonly string ExclusionsKey = Coreless.iRegKey.Make("Config", "Trace Exclusions");

        /// <summary>
        /// Stopping inlining keeps the method as its own frame, so the logged method name is the
        /// one the exclusion lists.
        /// </summary>
        [System.Runtime.CompilerServices.MethodImpl(System.Runtime.CompilerServices.MethodImplOptions.NoInlining)]
        static void TraceFromExcludedMethod(string marker) { Log.Trace("Excluded", "marker", marker); }

        [Fact]
        public void Settings_ValueSetIsReadBackInANewProcess()
        {
            // A fresh GUID in the value stops a value left by an earlier run from passing the
            // test.
            var value = "Read back " + Guid.NewGuid().ToString("N");
            new Settings("Lorrorio Tests", "CoreTests").Set("Greeting", value);
            try
            {
                // mono's C# shell is a second process; MONO_REGISTRY_PATH is inherited.
                var start = new ProcessStartInfo("csharp", "-r:\"" + typeof(Settings).Assembly.Location + "\" -e " +
                    "\"Console.Write(new Lorrorio.Core.Settings(\\\"Lorrorio Tests\\\", \\\"CoreTests\\\").Get(\\\"Greeting\\\"))\"")
                { UseShellExecute = false, RedirectStandardOutput = true };
                using (var child = Process.Start(start))
                {
                    // Standard output is read to the end before WaitForExit, which avoids blocking
                    // on a full pipe.
                    var output = child.StandardOutput.ReadToEnd();
                    child.WaitForExit();
                    Assert.Equal(value, output);
                }
            }
            finally
            {
                // Passing false means a key that is already gone does not throw.
                Registry.CurrentUser.DeleteSubKeyTree(@"SOFTWARE\Event 1\Lorrorio Tests", false);
            }
        }

        [Fact]
        public void Encryption_RoundTripsAndRefusesAWrongPassword()
        {
            var secret = Encrypt.RijndaelBase64("Timesheet 42", "right");
            Assert.NotEqual("Timesheet 42", secret);
            Assert.Equal("Timesheet 42", Decrypt.RijndaelBase64(secret, "right"));
            Assert.Equal("Café № 42", Decrypt.RijndaelBase64(Encrypt.RijndaelBase64("Café № 42", "right"), "right"));
            // A wrong key almost always breaks the padding; when it happens not to, the text is garbage.
            string wrong = null;
            // If decryption happens to succeed, wrong holds garbage text. If it throws, wrong
            // stays null. Both cases pass the check below.
            try { wrong = Decrypt.RijndaelBase64(secret, "wrong"); } catch (CryptographicException) { }
            Assert.NotEqual("Timesheet 42", wrong);
        }

        [Fact]
        public void Files_TextSavedIsReadBackWithItsAccents()
        {
            string file = Path.Combine(Path.GetTempPath(), "CoreTests-" + Guid.NewGuid().ToString("N") + ".txt");
            Files.SaveTextToFile(file, "Café Zürich", true);
            // The test expects a line ending after the saved text.
            try { Assert.Equal("Café Zürich" + Environment.NewLine, Files.GetStringFromFile(file)); }
            finally { File.Delete(file); }
        }

        [Fact]
        public void Cast_ReadsAPackedDigitDateDayFirst()
        {
            // The six digits are read as day 14, month 03, year 22, giving 14 March 2022.
            Assert.Equal(new DateTime(2022, 3, 14), Core.Utility.Cast.ToDbDate("140322"));
        }

        [Fact]
        public void Maintenance_RemovesLogsPastRetentionAndTempFilesAndRecordsTheVersion()
        {
            var daysToRetain = Settings.GetCommon<string>("Log", "DaysToRetain", null);
            Settings.SetCommon("Log", "DaysToRetain", "400");
            // Deleting LastVersion first shows that building MaintenanceTasks writes it (checked
            // below).
            DeleteCommonValue("MaintenanceTasks", "LastVersion");
            // With 400 days retained, the log from 401 days ago is past retention and the one from
            // exactly 400 days ago is kept: this tests the boundary.
            var expired = LogFile(DateTime.Today.AddDays(-401));
            var retained = LogFile(DateTime.Today.AddDays(-400));
            var temp = Path.Combine(AppData.Temp, "Leftover.tmp");
            try
            {
                Directory.CreateDirectory(LogFolder);
                foreach (var file in new[] { expired, retained, temp }) File.WriteAllText(file, "x");

                // Initialize builds one MaintenanceTasks per process, whose timer runs the cleanup at
                // most every few hours; the test builds one the same way and runs what the timer runs.
                var tasks = Activator.CreateInstance(typeof(App).GetNestedType("MaintenanceTasks", BindingFlags.NonPublic));
                Assert.Equal(typeof(App).Assembly.GetName().Version.ToString(), Settings.GetCommon("MaintenanceTasks", "LastVersion", ""));
                // The cleanup the timer would run is invoked directly, so the test does not wait
                // on the timer.
                tasks.GetType().GetMethod("PerformMaintenanceTasks", BindingFlags.NonPublic | BindingFlags.Instance).Invoke(tasks, null);

                Assert.False(File.Exists(expired));
                Assert.True(File.Exists(retained));
                Assert.False(File.Exists(temp));
            }
            finally
            {
                // Only the retained file is deleted here; the other two are the ones maintenance
                // is asserted to remove.
                File.Delete(retained);
                if (daysToRetain != null) Settings.SetCommon("Log", "DaysToRetain", daysToRetain);
                else DeleteCommonValue("Log", "DaysToRetain");
            }
        }

        static void DeleteCommonValue(string section, string name)
        {
            // The key is opened writable. A missing key gives null and is skipped, and a missing
            // value does not throw.
            using (var key = Registry.CurrentUser.OpenSubKey(@"SOFTWARE\Event 1\Common\" + section, true)) key?.DeleteValue(name, false);
        }

        [Fact]
        public void EnvironmentReport_IsMadeOnlyThroughTheHostsHookAsAnHtmlFileOfItsSections()
        {
            InitializeApp();
            Directory.CreateDirectory(LogFolder); // the report's system folder, made by the first log flush

            // No host of the suite sets the hook: diagnostics are the registered files alone.
            Assert.Null(App.CreateEnvironmentReportFile());
            Assert.Contains(Log.FilePath, App.DiagnosticFiles);
            // The expected file path uses a backslash separator even on Linux.
            Assert.Contains(App.DiagnosticFiles, f => f.EndsWith(@"\e1ErrLog.txt"));

            // With the hook set, the report is written as HTML; the operating system's type comes from
            // WMI (stubs/wmi answers it from this machine), the .NET version from the registry.
            App.GenerateEnvironmentReport = () => new EnvironmentReport();
            try
            {
                var html = File.ReadAllText(App.CreateEnvironmentReportFile());
                foreach (var section in new[] { "Application", Company.ShortName, "Operating System" })
                    Assert.Contains("<h2>" + section + "</h2>", html);
                // The OS version is expected to be followed by a comma in the report.
                foreach (var text in new[] { Environment.OSVersion.Version + ",", Environment.MachineName, "Latest .Net version:" })
                    Assert.Contains(text, html);
            }
            finally
            {
                App.GenerateEnvironmentReport = null;
            }
        }

        [Fact]
        public void StandardFileWatcher_CreatesTheFolderAndRaisesChangedForItsFileOnly()
        {
            // A unique parent holds a Watched folder that does not exist yet; the watcher must
            // create it. The finally block deletes the parent with everything inside.
            var folder = Path.Combine(Path.GetTempPath(), "CoreTests-" + Guid.NewGuid().ToString("N"), "Watched");
            var file = Path.Combine(folder, "Watched.txt");
            var events = new List<string>();
            var changed = new ManualResetEventSlim();
            try
            {
                using (var watcher = new StandardFileWatcher(file))
                {
                    Assert.True(Directory.Exists(folder));
                    // The handler may run on another thread, so the list is locked. Each entry
                    // records whether the sender was the watcher, and the file name.
                    watcher.Changed += (sender, e) => { lock (events) events.Add((sender == watcher) + " " + e.Name); changed.Set(); };
                    // This is a file beside the watched one; any Changed event recorded for it
                    // would fail the check below.
                    File.WriteAllText(Path.Combine(folder, "Other.txt"), "x");
                    File.WriteAllText(file, "x");
                    // The test waits up to five seconds for the first event on the watched file.
                    Assert.True(changed.Wait(5000));
                    lock (events) Assert.All(events, n => Assert.Equal("True Watched.txt", n));
                }
            }
            finally
            {
                Directory.Delete(Path.GetDirectoryName(folder), true);
            }
        }

        [Fact]
        public void UNC_RecognizesShareAndDrivePathsAndExtractsTheShare()
        {
            Assert.True(UNC.IsUNCPathFormat(@"\\server\share\dir"));
            Assert.True(UNC.IsUNCPathFormat(@"\\127.0.0.1\share"));
            Assert.False(UNC.IsUNCPathFormat(@"C:\share\dir"));
            // A bare drive letter counts as a logical path. A digit or two letters before the
            // colon do not.
            Assert.True(UNC.IsLogicalPathFormat("C"));
            Assert.True(UNC.IsLogicalPathFormat(@"C:\dir"));
            Assert.False(UNC.IsLogicalPathFormat(@"1:\dir"));
            Assert.False(UNC.IsLogicalPathFormat(@"CD\dir"));
            Assert.Equal(@"\\server\share", UNC.ExtractUNCShare(@"\\server\share\dir\file.txt"));
            // A path that is not UNC yields an empty share.
            Assert.Equal("", UNC.ExtractUNCShare(@"C:\dir"));
            Assert.Equal(UNC.epdPathType.UNCPath, UNC.PathType(@"\\server\share"));
            Assert.Equal(UNC.epdPathType.InvalidPath, UNC.PathType(@"1:\dir"));

            var path = @"\\server\share\dir";
            // A path that is already UNC succeeds and is left unchanged.
            Assert.Equal(ReturnCode.Success, UNC.CnvPathToUNC(ref path));
            Assert.Equal(@"\\server\share\dir", path);
            path = "";
            Assert.Equal(ReturnCode.Fail, UNC.CnvPathToUNC(ref path));

            // No drive letters here: WMI finds no such logical disk and the API route finds none either.
            path = @"C:\dir";
            Assert.Equal(ReturnCode.Fail, UNC.CnvPathToUNC(ref path));
            Assert.Equal(@"C:\dir", path);
        }

        [Fact]
        public void GetChildProcesses_ListsTheProcessesThisOneStarted()
        {
            // The sleep process is a direct child of this test process and lasts long enough to be
            // listed.
            using (var child = Process.Start(new ProcessStartInfo("sleep", "10") { UseShellExecute = false }))
            {
                try
                {
                    Assert.Contains(child.Id, Lorrorio.Core.Utility.OS.GetChildProcesses(Process.GetCurrentProcess().Id).Select(p => p.Id));
                }
                finally
                {
                    // The child is killed even when the assertion fails, so it does not outlive
                    // the test.
                    child.Kill();
                }
            }
        }

        class Step : LinkedDictionaryItem
        {
            public Step() { }
            public Step(string key) { Key = key; }
        }

        static string Order(LinkedDictionary<Step> steps)
        {
            var keys = new List<string>();
            // The walk follows Next from First until null. Next is cast back to Step to read the
            // key.
            for (var s = steps.First; s != null; s = (Step)s.Next) keys.Add(s.Key);
            return string.Join(",", keys);
        }

        [Fact]
        public void LinkedDictionary_KeepsTheLinkedOrderThroughInsertsAndRemoves()
        {
            var steps = new LinkedDictionary<Step>();
            Step a = new Step("A"), b = new Step("B"), c = new Step("C"), d = new Step("D");
            // After adding B and D, A goes in before B and C after B, giving A,B,C,D.
            steps.Add(b);
            steps.Add(d);
            steps.InsertBefore(a, b);
            steps.InsertAfter(c, b);
            Assert.Equal("A,B,C,D", Order(steps));
            Assert.Same(a, steps.First);
            Assert.Same(d, steps.Last);
            Assert.True(b.IsAfter(a));
            Assert.True(b.IsBefore(d));
            Assert.False(d.IsBefore(a));

            steps.Remove(a);
            steps.Remove(c);
            steps.Remove(d);
            Assert.Equal("B", Order(steps));
            Assert.Same(b, steps.Last);
            Assert.Equal(1, steps.Count);
            // A was already removed, so removing it again throws.
            Assert.Throws<InvalidOperationException>(() => steps.Remove(a));
        }

        [Fact]
        public void HierarchicalCollection_FindsNestedPathsAndWritesSectionsAsHtml()
        {
            var report = new BasicReport("Environment Report");
            var application = report.Add("Application");
            application.Add("Title:", "Core Tests");
            application.Add("Version:", "1.2");
            report.Add("Operating System").Add("Computer Name:", "host");

            // Adding a second section with an existing name throws ArgumentException.
            Assert.Throws<ArgumentException>(() => report.Add("Application"));
            Assert.False(report.Exists(" "));
            // A nested value is addressed as section and item separated by a backslash. A missing
            // item gives the default passed in.
            Assert.Equal("Core Tests", report.GetValue(@"Application\Title:"));
            Assert.Equal("none", report.GetValue(@"Application\Missing", defaultValue: "none"));

            var html = report.ToHTML();
            Assert.Contains("<title>Environment Report</title>", html);
            Assert.Contains("<h1>Environment Report</h1><h2>Application</h2><table>", html);
            // The label is bold and followed by two non-breaking spaces; the value cell is aligned
            // to the top. Each table row ends with a line break.
            Assert.Contains("<b>Title:&nbsp;&nbsp;</b></td><td valign=top>Core Tests</td></tr>" + Environment.NewLine + "<tr>", html);
            Assert.Contains("</table>" + Environment.NewLine + "<h2>Operating System</h2>", html);
        }
    }
}
