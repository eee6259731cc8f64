/*
 * Drives the COM core late-bound through its ProgId, the way a VB6 client would, and checks
 * titles, logging, message boxes, mail and the log monitor. Each test gets a fresh instance, and
 * the constructor creates and initialises the core first. Log checks tag their lines with a new
 * GUID marker and then poll the daily log file until the expected lines appear. Dialogs are
 * answered by a UiDriver handler. Mail goes to an aiosmtpd process on a free loopback port, and
 * the monitor's launcher processes are found by scanning /proc. Settings a test changes
 * (IsTracing, SuppressUI, CoreFolder) are restored in finally blocks.
 */
using System;
using System.Collections.Generic;
using System.Diagnostics;
using System.IO;
using System.Linq;
using System.Net;
using System.Net.Sockets;
using System.Threading;
using System.Windows.Forms;
using E1CoreCOM;
using Lorrorio.Core;
using Microsoft.VisualBasic;
using Xunit;

namespace Lorrorio.Tests
{
    /// <summary>
    /// E1CoreCOM as a VB6 client uses it: NetIntrinzk created by its ProgId, mail sent through
    /// the SMTP stand-in (python3-aiosmtpd) on 127.0.0.1.
    /// </summary>
    public class E1CoreComTests
    {
        /// <summary>
        /// Used as the short title, in the long title, and as the source column expected in the
        /// log.
        /// </summary>
        const string Title = "Test Client";
        readonly ICore mCore;

        public E1CoreComTests()
        {
            // The runner gives no entry assembly, as a VB6 host does; App then looks for %windir%, which mono does not set.
            if (Environment.GetEnvironmentVariable("windir") == null) Environment.SetEnvironmentVariable("windir", @"C:\Windows");
            // Creation by ProgId goes through COM registration, so a missing registration fails
            // here, before any test body runs.
            mCore = (ICore)Interaction.CreateObject("E1CoreCOM.NetIntrinzk");
            // The arguments are family, long title and short title, in the order the title test
            // prints them back.
            mCore.Initialize("Event 1", "Event 1 " + Title, Title);
        }

        /// <summary>Today's log lines holding the marker, split into columns, once written.</summary>
        static List<string[]> LogLines(string marker, int expected)
        {
            var lines = new List<string[]>();
            // Up to 50 reads, 100 ms apart, for about five seconds. The result may be shorter than
            // expected, and the caller's assertions then report the shortfall.
            for (int i = 0; i < 50 && lines.Count < expected; i++)
            {
                Log.Flush();
                // Shared read/write access lets the file be read while the logger still has it
                // open.
                using (var reader = new StreamReader(new FileStream(Log.FilePath, FileMode.Open, FileAccess.Read, FileShare.ReadWrite)))
                    lines = reader.ReadToEnd().Split('\n').Where(l => l.Contains(marker)).Select(l => l.Split('\t')).ToList();
                if (lines.Count < expected) Thread.Sleep(100);
            }
            return lines;
        }

        /// <summary>
        /// Binding port 0 lets the system pick a free loopback port, which is released again so the
        /// SMTP server can bind it.
        /// </summary>
        static int FreePort()
        {
            var listener = new TcpListener(IPAddress.Loopback, 0);
            listener.Start();
            int port = ((IPEndPoint)listener.LocalEndpoint).Port;
            listener.Stop();
            return port;
        }

        [Fact]
        public void Initialize_SetsTheClientsTitles()
        {
            // App keeps the first titles a process gives it, so a new process is the client here.
            var bin = Path.GetDirectoryName(typeof(NetIntrinzk).Assembly.Location);
            // A unique file name keeps parallel or repeated runs from sharing a script.
            var script = Path.Combine(Path.GetTempPath(), "e1client-" + Guid.NewGuid().ToString("N") + ".cs");
            // The script prints "Family|LongTitle|ShortTitle|bool", where the last field says
            // whether the core's LogFile is the log path.
            File.WriteAllText(script, "var core = (E1CoreCOM.ICore)new E1CoreCOM.NetIntrinzk(); core.Initialize(\"Event 1\", \"Event 1 " + Title + "\", \"" + Title + "\");\n" +
                "print(Lorrorio.Core.App.Family + \"|\" + Lorrorio.Core.App.LongTitle + \"|\" + Lorrorio.Core.App.ShortTitle + \"|\" + (core.LogFile == Lorrorio.Core.Log.FilePath));\n");
            var info = new ProcessStartInfo("csharp", "-r:" + Path.Combine(bin, "E1CoreCOM.dll") + " -r:" + Path.Combine(bin, "Lorrorio.Core.dll") + " " + script) { UseShellExecute = false, RedirectStandardOutput = true };
            // The child process lacks windir as well, so it gets the same value the constructor
            // sets.
            info.EnvironmentVariables["windir"] = @"C:\Windows";
            using (var p = Process.Start(info))
            {
                // Output is read to the end before waiting, so a full pipe cannot block the child
                // from exiting.
                var output = p.StandardOutput.ReadToEnd();
                Assert.True(p.WaitForExit(60000));
                File.Delete(script);
                Assert.Contains("Event 1|Event 1 " + Title + "|" + Title + "|True", output);
            }
        }

        [Fact]
        public void LogEntries_OfEachType_LandInTheDailyLog()
        {
            var marker = Guid.NewGuid().ToString("N");
            // The previous tracing state is saved so the finally block can put it back.
            bool tracing = mCore.IsTracing;
            mCore.IsTracing = true;
            try
            {
                // LogError hands back the error number it was given.
                Assert.Equal(53, mCore.LogError(Title, "Client", "modFiles", "SaveReport", "File not found " + marker, 53, "file=a.xls"));
                mCore.LogActivity(Title, "Client", "modMain", "Main", "Started " + marker);
                mCore.Trace(Title, "Client", "modMain", "Main", "Tracing " + marker);
            }
            finally { mCore.IsTracing = tracing; }
            // Tracing is off again at this point, so this entry must not be written; that is why
            // exactly three lines are expected.
            mCore.Trace(Title, "Client", "modMain", "Main", "Not traced " + marker);

            var lines = LogLines(marker, 3);
            // Column 4 holds the entry type, in the order the entries were written.
            Assert.Equal(new[] { "Exception", "Action", "Information" }, lines.Select(l => l[4]));
            // Columns 5 to 8 hold the title, source, module and procedure.
            Assert.Equal(new[] { Title, "Client", "modFiles", "SaveReport" }, lines[0].Skip(5).Take(4));
            // The number and state go to the state column.
            Assert.Equal(new[] { "File not found " + marker, "Err=53, file=a.xls" }, lines[0].Skip(10).Take(2));
        }

        [Fact]
        public void AuditMessage_ShowsTheBoxTheFlagsAsk_AndReturnsTheAnswer()
        {
            var marker = Guid.NewGuid().ToString("N");
            string shown = null;
            int result;
            // vbQuestion + vbYesNo + vbDefaultButton2
            using (new UiDriver(f => true, f =>
            {
                // Collects the form's caption and every private string field by reflection, so the
                // message and help text can be found, then clicks Yes, ignoring the accelerator
                // ampersand.
                shown = f.Text + "|" + string.Join("|", f.GetType().GetFields(System.Reflection.BindingFlags.Instance | System.Reflection.BindingFlags.NonPublic)
                                                              .Where(x => x.FieldType == typeof(string)).Select(x => x.GetValue(f)));
                f.Controls.OfType<Button>().Single(b => b.Text.Replace("&", "") == "Yes").PerformClick();
            }))
                result = mCore.AuditMessage("Replace the report? " + marker, 0x20 | 4 | 0x100, "Reports", "It was changed today.");
            Assert.Equal(6, result); // vbYes
            // The caption comes first in the collected text and must be the title that was passed
            // in.
            Assert.StartsWith("Reports|", shown);
            Assert.Contains("Replace the report? " + marker, shown);
            Assert.Contains("It was changed today.", shown);
            // Showing the box is itself logged, with the entry type Prompt.
            Assert.Equal("Prompt", LogLines(marker, 1).Single()[4]);
        }

        [Fact]
        public void SendEmail_GoesThroughTheClientsSmtpServer_AndAFailureIsReturned()
        {
            int port = FreePort();
            // A unique maildir per run; the attachment is a sibling file, not inside it.
            var mailbox = Path.Combine(Path.GetTempPath(), "E1CoreComTests", Guid.NewGuid().ToString("N"));
            var attachment = Path.Combine(mailbox + ".txt");
            Directory.CreateDirectory(Path.GetDirectoryName(mailbox));
            File.WriteAllText(attachment, "Report lines");
            // The SMTP settings object is also created by ProgId and is handed to SendEmail.
            var smtp = (ISmtpClientConfiguration)Interaction.CreateObject("E1CoreCOM.SmtpClientConfiguration");
            smtp.Server = "127.0.0.1";
            smtp.Port = port;

            // The Mailbox handler stores each received message as a file under the mailbox
            // folder's "new" subfolder.
            using (var server = Process.Start(new ProcessStartInfo("/usr/bin/python3", "-m aiosmtpd -n -l 127.0.0.1:" + port + " -c aiosmtpd.handlers.Mailbox \"" + mailbox + "\"") { UseShellExecute = false }))
            {
                try
                {
                    int result = -1;
                    // Retries for up to about five seconds until the server accepts connections; 0
                    // means the mail was sent.
                    for (int i = 0; i < 50 && (result = Send(smtp, attachment)) != 0; i++) Thread.Sleep(100);
                    Assert.Equal(0, result);
                }
                finally { server.Kill(); server.WaitForExit(); }
            }
            // Exactly one message must have arrived.
            var mail = File.ReadAllText(Directory.GetFiles(Path.Combine(mailbox, "new")).Single());
            Assert.Contains("Subject: Nightly report", mail);
            Assert.Contains("To: office@example.com", mail);
            Assert.Contains("Cc: boss@example.com", mail);
            // The attachment body is expected base64-encoded from its UTF-8 bytes.
            Assert.Contains(Convert.ToBase64String(System.Text.Encoding.UTF8.GetBytes("Report lines")), mail);

            // With the server gone the error is reported (no box while the UI is suppressed) and returned.
            Assert.NotEqual(0, Send(smtp, attachment));
        }

        /// <summary>
        /// SuppressUI is turned on only for the call, so a failed send returns its code without
        /// showing a box, and the old value is restored afterwards.
        /// </summary>
        int Send(ISmtpClientConfiguration smtp, string attachment)
        {
            bool suppress = mCore.SuppressUI;
            mCore.SuppressUI = true;
            try { return mCore.SendEmail("client@example.com", "office@example.com", "boss@example.com", "Nightly report", "The nightly report ran.", attachment, smtp); }
            finally { mCore.SuppressUI = suppress; }
        }

        [Fact]
        public void RealtimeLog_StartsAndClosesTheLogMonitor()
        {
            // The monitor is looked for in the core folder the common setting names (the runner's own folder is App.Path).
            string box = null, coreFolder = CommonConfig.Get("CoreFolder", "");
            // Points CoreFolder at the folder holding E1CoreCOM, where the monitor is looked for,
            // and the finally block restores it.
            CommonConfig.Set("CoreFolder", Path.GetDirectoryName(typeof(NetIntrinzk).Assembly.Location));
            try
            {
                // Any form shown is recorded and closed. Box staying null means turning on
                // RealtimeLog showed no dialog.
                using (new UiDriver(f => true, f => { box = f.Text; f.Close(); }))
                    mCore.RealtimeLog = true;
                Assert.Null(box);
                zzCloseTheMonitorItStarted();
            }
            finally { CommonConfig.Set("CoreFolder", coreFolder); }
        }

        /// <summary>
        /// Waits for a launcher started by this process, then repeatedly turns RealtimeLog off
        /// until every such launcher has exited.
        /// </summary>
        void zzCloseTheMonitorItStarted()
        {
            // The launchers this process started that are still running (an exited one has no command line).
            Func<List<int>> launchers = () =>
            {
                var found = new List<int>();
                // Only numeric /proc entries are processes.
                foreach (var dir in Directory.GetDirectories("/proc").Where(d => char.IsDigit(Path.GetFileName(d)[0])))
                    try
                    {
                        // Field 3 of stat is the parent process id, so only launchers started by
                        // this test process are counted.
                        if (File.ReadAllText(Path.Combine(dir, "cmdline")).Contains("Lorrorio.Core.LogMonitor.Launcher.exe")
                            && File.ReadAllText(Path.Combine(dir, "stat")).Split(' ')[3] == Process.GetCurrentProcess().Id.ToString())
                            found.Add(int.Parse(Path.GetFileName(dir)));
                    }
                    catch (IOException) { }
                return found;
            };
            var started = launchers();
            // Waits up to about five seconds for the launcher to appear.
            for (int i = 0; i < 50 && started.Count == 0; i++) { Thread.Sleep(100); started = launchers(); }
            Assert.NotEmpty(started);
            Assert.True(mCore.RealtimeLog);
            // Until its window is up the monitor cannot be asked to close, so the request is repeated.
            for (int tries = 0; tries < 15 && launchers().Count > 0; tries++)
            {
                mCore.RealtimeLog = false;
                for (int i = 0; i < 10 && launchers().Count > 0; i++) Thread.Sleep(100);
            }
            var left = launchers();
            // Leftover launchers are killed before the assertion, so a failure does not leave them
            // running.
            foreach (var id in left) Process.GetProcessById(id).Kill();
            Assert.Empty(left);
            Assert.False(mCore.RealtimeLog);
        }
    }
}
