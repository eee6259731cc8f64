/*
 * Tests the log monitor at three levels: the LogMonitor class, the frmLogMonitor window, and the
 * launcher process. Append writes entries through ApplicationLogger and flushes them; NewLog puts
 * each log in a fresh folder so that tests never share a file. Class tests collect records from
 * LogsAdded. Window tests use the Monitor subclass, which opens the form on a given path and pumps
 * the message loop with Application.DoEvents, because the grid changes only as messages are
 * processed. WaitFor and Pump poll with short sleeps and end after a fixed time without failing,
 * which leaves the verdict to the assertion that follows. The launcher test finds the launcher
 * processes this test process started by scanning /proc.
 */
using System;
using System.Collections.Generic;
using System.Diagnostics;
using System.Drawing;
using System.IO;
using System.Linq;
using System.Threading;
using System.Windows.Forms;
using Lorrorio.Core;
using Lorrorio.Core.LogMonitor;
using Lorrorio.CoreUI;
using Lorrorio.Coreless.Log;
using Lorrorio.CoreUI.UserControls;
using Xunit;

namespace Lorrorio.Tests
{
    public class LogMonitorTests
    {
        // Writes entries the way the suite logs: a header row for a new file, then a tab-separated row
        // an entry; messages starting "Boom" are exceptions.
        internal static string Append(string path, params string[] messages)
        {
            // The remaining fields reach the file as written; the first monitor test expects the
            // record's Module to be "LogMonitorTests" and its Method to be "Append", cut from
            // "void Append()".
            var logger = new ApplicationLogger { Path = path };
            foreach (var message in messages)
                logger.AddEntry(message.StartsWith("Boom") ? DailyLogger.EntryType.Exception : DailyLogger.EntryType.Information,
                    "Tests", "Lorrorio.Tests", "LogMonitorTests", "void Append()", "15", message, "");
            // The flush makes the entries land in the file before Append returns, so a monitor can
            // see them at once.
            logger.TryFlushBuffer();
            return path;
        }

        internal static string NewLog(params string[] messages)
        {
            // A new GUID folder for each log keeps tests apart; the file name follows the dated
            // Log- pattern.
            var folder = Path.Combine(Path.GetTempPath(), "LogMonitorTests", Guid.NewGuid().ToString("N"));
            Directory.CreateDirectory(folder);
            return Append(Path.Combine(folder, "Log-2024-01-02.txt"), messages);
        }

        static void WaitFor(Func<bool> condition, bool pumping = false)
        {
            // Checks every 20 ms for up to 3 s and returns silently on timeout; pumping is needed
            // when the condition depends on UI updates.
            for (var end = Environment.TickCount + 3000; !condition() && Environment.TickCount < end; Thread.Sleep(20))
                if (pumping) Application.DoEvents();
        }

        [Fact]
        public void AppendExistingAndStartListening_RaisesTheLogThenEachAppendedLine()
        {
            var path = NewLog("first", "second", "Boom");
            using (var monitor = new LogMonitor(path))
            {
                var records = new List<LogRecord>();
                // The handler locks because lines appended later may be raised off the test
                // thread.
                monitor.LogsAdded += (s, e) => { lock (records) records.AddRange(e.Logs); };
                // Existing lines are raised before this call returns: the assertions that follow
                // do not wait.
                monitor.AppendExistingAndStartListening();

                Assert.Equal(new[] { "first", "second", "Boom" }, records.Select(r => r.Message));
                Assert.Equal("Exception", records[2].Type);
                Assert.Equal("LogMonitorTests", records[2].Module);
                Assert.Equal("Append", records[2].Method);

                Append(path, "third");
                WaitFor(() => records.Count > 3);
                // The extra 300 ms gives any duplicate raise a chance to arrive before the exact
                // list is asserted.
                Thread.Sleep(300);
                Assert.Equal(new[] { "first", "second", "Boom", "third" }, records.Select(r => r.Message));
            }
        }

        [Fact]
        public void AppendExisting_KeepsOnlyTheLastFiftyLines()
        {
            // From 60 entries only the last fifty, entries 11 to 60, may be raised.
            using (var monitor = new LogMonitor(NewLog(Enumerable.Range(1, 60).Select(i => "entry " + i).ToArray())))
            {
                var records = new List<LogRecord>();
                monitor.LogsAdded += (s, e) => records.AddRange(e.Logs);
                monitor.AppendExistingAndStartListening();
                Assert.Equal(Enumerable.Range(11, 50).Select(i => "entry " + i), records.Select(r => r.Message));
            }
        }

        // The monitor window as the launcher opens it, on Log.FilePath; keys go through the form's KeyDown.
        class Monitor : frmLogMonitor
        {
            /// <summary>
            /// Log.FilePath is changed only while the form is built, shown and pumped for 200 ms,
            /// then restored, so the form has to take the path during that time.
            /// </summary>
            public static Monitor Open(string path)
            {
                var previous = Core.Log.FilePath;
                Core.Log.FilePath = path;
                try
                {
                    var form = new Monitor();
                    form.Show();
                    Pump(200);
                    return form;
                }
                finally { Core.Log.FilePath = previous; }
            }

            /// <summary>
            /// Calls the form's OnKeyDown directly, so focus does not matter.
            /// </summary>
            public void Press(Keys keys) { OnKeyDown(new KeyEventArgs(keys)); }

            public T Get<T>(string name) where T : Control { return UiDriver.Find<T>(this, name); }

            public DataGridView Grid { get { return Get<StandardDataGridView>("dgvLog"); } }

            public string[] Messages
            {
                get { return Grid.Rows.Cast<DataGridViewRow>().Select(r => Convert.ToString(r.Cells["Message"].Value)).ToArray(); }
            }

            /// <summary>
            /// Returns "" when the grid has no current row, because of the null-conditional.
            /// </summary>
            public string Current { get { return Convert.ToString(Grid.CurrentRow?.Cells["Message"].Value); } }

            public void Click(string button) { Get<Button>(button).PerformClick(); Pump(50); }

            /// <summary>
            /// After the rows arrive, 300 ms more pumping lets the current row and styling settle.
            /// </summary>
            public void WaitForRows(int count) { WaitFor(() => Grid.Rows.Count >= count, true); Pump(300); }
        }

        static void Pump(int ms)
        {
            // Runs DoEvents every 10 ms until ms milliseconds have passed.
            for (var end = Environment.TickCount + ms; Environment.TickCount < end; Thread.Sleep(10)) Application.DoEvents();
        }

        [Fact]
        public void Monitor_ShowsTheLogColouredByType_AndFollowsLinesWrittenLater()
        {
            var path = NewLog("first", "second", "Boom");
            using (var form = Monitor.Open(path))
            {
                Assert.Equal(new[] { "first", "second", "Boom" }, form.Messages);
                // Type cells are coloured by entry type: red for an exception, green for
                // information.
                Assert.Equal(Color.Red, form.Grid.Rows[2].Cells["Type"].Style.BackColor);
                Assert.Equal(Color.Green, form.Grid.Rows[0].Cells["Type"].Style.BackColor);

                Append(path, "third");
                form.WaitForRows(4);
                Assert.Equal(new[] { "first", "second", "Boom", "third" }, form.Messages);
                // The current row follows new lines down to the last one.
                WaitFor(() => form.Current == "third", true);
                Assert.Equal("third", form.Current);
            }
        }

        [Fact]
        public void CtrlF_FindsNextAndPrevious()
        {
            using (var form = Monitor.Open(NewLog("apple pie", "bread", "apple tart", "cheese")))
            {
                var find = form.Get<FindScroller>("findScroller1");
                form.Press(Keys.Control | Keys.F);
                // The current row starts on "cheese"; the case-insensitive search jumps to "apple
                // tart". "<" then moves to "apple pie", and ">" moves back to "apple tart", then
                // wraps around to "apple pie".
                find.Text = "APPLE";
                Assert.Equal("apple tart", form.Current);
                var seekNext = find.Controls.OfType<Button>().Single(b => b.Text == ">");
                var seekPrevious = find.Controls.OfType<Button>().Single(b => b.Text == "<");
                seekPrevious.PerformClick();
                Assert.Equal("apple pie", form.Current);
                seekNext.PerformClick();
                Assert.Equal("apple tart", form.Current);
                seekNext.PerformClick();
                Assert.Equal("apple pie", form.Current);
            }
        }

        [Fact]
        public void CtrlE_GoesToThePreviousException_ThenOffersTheLastRow()
        {
            using (var form = Monitor.Open(NewLog("Boom one", "second", "Boom two", "third", "fourth")))
            {
                // Starts from the last row, so Ctrl+E searches backwards from "fourth".
                WaitFor(() => form.Current == "fourth", true);
                form.Press(Keys.Control | Keys.E);
                Assert.Equal("Boom two", form.Current);
                form.Press(Keys.Control | Keys.E);
                Assert.Equal("Boom one", form.Current);
                // No exception lies above "Boom one", so a NotificationBox appears; its OK button
                // is clicked, and the current row moves to the last row.
                using (new UiDriver(f => f.GetType().Name == "NotificationBox", f => UiDriver.Find<Button>(f, "cmdOK").PerformClick()))
                    form.Press(Keys.Control | Keys.E);
                Assert.Equal("fourth", form.Current);
            }
        }

        static void Pick(Monitor form, string path)
        {
            // Focus has to be in the box first; leaving it for the grid is what makes the form
            // load the file.
            var picker = form.Get<FileBrowserTextBox>("txtOpenLogFile");
            picker.Focus();
            Pump(50);
            picker.Text = path;
            form.Grid.Focus();  // the file is taken when the box is left
            Pump(50);
        }

        [Fact]
        public void PauseAndResume_StopAndRestartFollowingTheLog_AlsoForAFilePickedWhilePaused()
        {
            var path = NewLog("first");
            var other = NewLog("other");
            using (var form = Monitor.Open(path))
            {
                // Pausing relabels the button "&Resume", and lines appended while paused stay off
                // the grid.
                form.Click("btnPlayPause");
                Assert.Equal("&Resume", form.Get<Button>("btnPlayPause").Text);
                Append(path, "while paused");
                Pump(500);
                Assert.Equal(new[] { "first" }, form.Messages);

                // A file picked while paused is loaded with its existing lines but is not followed
                // until the form resumes.
                Pick(form, other);
                Append(other, "other while paused");
                Pump(500);
                Assert.Equal(new[] { "other" }, form.Messages);

                form.Click("btnPlayPause");
                Append(other, "after");
                form.WaitForRows(2);
                Assert.Equal(new[] { "other", "after" }, form.Messages);
            }
        }

        [Fact]
        public void Clear_EmptiesTheGrid_AndLaterLinesStillCome()
        {
            var path = NewLog("first", "second");
            using (var form = Monitor.Open(path))
            {
                form.Click("btnClearGrid");
                Assert.Empty(form.Messages);
                // An arrow key in the emptied grid does nothing.
                typeof(Control).GetMethod("OnKeyDown", System.Reflection.BindingFlags.NonPublic | System.Reflection.BindingFlags.Instance).Invoke(form.Grid, new object[] { new KeyEventArgs(Keys.Left) });
                Append(path, "third");
                form.WaitForRows(1);
                Assert.Equal(new[] { "third" }, form.Messages);
            }
        }

        [Fact]
        public void Autosize_WidensAColumnToItsText()
        {
            using (var form = Monitor.Open(NewLog("a rather long message that needs a wide column")))
            {
                var column = form.Grid.Columns["Message"];
                // Shrinking the column to its minimum first means the later increase comes only
                // from the autosize.
                column.Width = column.MinimumWidth;
                form.Click("btnAutosize");
                Assert.True(column.Width > column.MinimumWidth + 50, column.Width.ToString());
            }
        }

        [Fact]
        public void CopyAll_PutsHeadersAndEveryRowOnTheClipboard()
        {
            using (var form = Monitor.Open(NewLog("first", "Boom")))
            {
                form.Click("btnCopyAll");
                // A header line plus two rows gives exactly three pieces, so no line break may
                // follow the last row.
                var lines = Clipboard.GetText().Split(new[] { Environment.NewLine }, StringSplitOptions.None);
                Assert.Equal(3, lines.Length);
                Assert.Contains("Message", lines[0]);
                Assert.Contains("Boom", lines[2]);
            }
        }

        [Fact]
        public void TracingCheckBox_FollowsAndSetsTheTracingState()
        {
            // IsTracing is process-wide state, so the finally block restores it even when an
            // assertion fails.
            var before = Core.State.IsTracing;
            try
            {
                using (var form = Monitor.Open(NewLog("first")))
                {
                    var check = form.Get<CheckBox>("chkIsTracing");
                    // Ticking the box has to set the state at once; a state change made elsewhere
                    // reaches the box after pumping.
                    check.Checked = !before;
                    Assert.Equal(!before, Core.State.IsTracing);
                    Core.State.IsTracing = before;
                    Pump(50);
                    Assert.Equal(before, check.Checked);
                }
            }
            finally { Core.State.IsTracing = before; }
        }

        [Fact]
        public void PickingAnotherLogFile_ShowsAndFollowsThatFile()
        {
            var first = NewLog("first");
            var other = NewLog("other one", "other two");
            using (var form = Monitor.Open(first))
            {
                Pick(form, other);
                Assert.Equal(new[] { "other one", "other two" }, form.Messages);
                // After a switch only the picked file is followed; lines added to the first log
                // must not appear.
                Append(first, "not shown");
                Append(other, "other three");
                form.WaitForRows(3);
                Assert.Equal(new[] { "other one", "other two", "other three" }, form.Messages);

                // A file that is no log is refused with a Yes/No question: No keeps it in the box,
                // Yes goes back to the log being watched.
                var picker = form.Get<FileBrowserTextBox>("txtOpenLogFile");
                // No is tried first, then Yes, each with a plain-text file named after the answer.
                foreach (var answer in new[] { "No", "Yes" })
                {
                    var notALog = Path.Combine(Path.GetDirectoryName(other), answer + ".txt");
                    File.WriteAllText(notALog, "just text" + Environment.NewLine);
                    // Matches any form with buttons and clicks the one whose text, without '&',
                    // equals the answer; the ordering puts that button first.
                    using (new UiDriver(f => f.Controls.OfType<Button>().Any(),
                                        f => f.Controls.OfType<Button>().OrderBy(b => b.Text.Replace("&", "") == answer ? 0 : 1).First().PerformClick()))
                        Pick(form, notALog);
                    // No keeps the refused path in the box; Yes brings back the log being
                    // followed.
                    Assert.Equal(answer == "No" ? notALog : other, picker.Text);
                }
                // Neither refused file may change the grid.
                Assert.Equal(new[] { "other one", "other two", "other three" }, form.Messages);
            }
        }

        // Launchers this test process started, by their command line and parent.
        static int[] Launchers()
        {
            // A /proc entry counts when its cmdline contains the launcher name and the fourth
            // field of stat, the parent process id, is this process's id; an IOException from a
            // process that exits mid-read counts as no match.
            var mine = Process.GetCurrentProcess().Id.ToString();
            return Directory.GetDirectories("/proc").Where(d => char.IsDigit(Path.GetFileName(d)[0])).Where(d =>
            {
                try { return File.ReadAllText(Path.Combine(d, "cmdline")).Contains(LauncherExe) && File.ReadAllText(Path.Combine(d, "stat")).Split(' ')[3] == mine; }
                catch (IOException) { return false; }
            }).Select(d => int.Parse(Path.GetFileName(d))).ToArray();
        }

        const string LauncherExe = "Lorrorio.Core.LogMonitor.Launcher.exe";

        static int RunLauncher(string arguments)
        {
            // Starts the launcher from the folder of the frmLogMonitor assembly, waits 5 s, and on
            // timeout kills it and returns -1.
            using (var launcher = Process.Start(Path.Combine(Path.GetDirectoryName(typeof(frmLogMonitor).Assembly.Location), LauncherExe), arguments))
            {
                if (launcher.WaitForExit(5000)) return launcher.ExitCode;
                launcher.Kill();
                return -1;
            }
        }

        [Fact]
        public void Launcher_StartedByApplicationMonitor_StaysSingle_AndClosesOnRequest()
        {
            // ApplicationMonitor looks for the launcher in the core folder the common setting names.
            var coreFolder = CommonConfig.Get("CoreFolder", "");
            // CoreFolder is changed only while IsVisible starts the launcher, then restored.
            CommonConfig.Set("CoreFolder", Path.GetDirectoryName(typeof(frmLogMonitor).Assembly.Location));
            try { ApplicationMonitor.IsVisible = true; }
            finally { CommonConfig.Set("CoreFolder", coreFolder); }
            // Exactly one launcher must appear as this process's child.
            WaitFor(() => Launchers().Length == 1);
            var monitor = Launchers().Single();
            try
            {
                // A second launcher run with no arguments exits 0 without leaving a second
                // launcher behind.
                Assert.Equal(0, RunLauncher(""));
                Assert.Equal(new[] { monitor }, Launchers());
                // Sends close every 200 ms for up to 10 s, and each call must exit 0.
                for (var end = Environment.TickCount + 10000; Launchers().Length > 0 && Environment.TickCount < end; Thread.Sleep(200))
                    Assert.Equal(0, RunLauncher("close"));  // until its window is up to be closed
                Assert.Empty(Launchers());
            }
            finally { foreach (var id in Launchers()) Process.GetProcessById(id).Kill(); }
        }
    }
}
