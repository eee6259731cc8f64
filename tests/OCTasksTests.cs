/*
 * Starts the task registration program under mono as a separate process, then checks two things:
 * what it reports to the recording desktop, and what it writes to the shared task file. A class
 * fixture starts one Xvfb server that every test shares. Each test instance builds a fresh work
 * folder holding a private mono registry, whose machine System Folder value points at work/system,
 * where starter templates are laid down. Start launches mono with DISPLAY, MONO_REGISTRY_PATH,
 * MONO_PATH and the record path set. Answer presses Enter in dialogs through xdotool, and Finish
 * waits up to a minute for the process. Dispose puts back the task file, which lies outside the
 * work folder, and deletes the work folder.
 */
using System;
using System.Diagnostics;
using System.IO;
using System.Linq;
using System.Xml;
using Xunit;

namespace Lorrorio.Tests
{
    /// <summary>
    /// Runs SageDesktopOCTasks as its own process on a private X display, with a system folder of its
    /// own (HKLM System Folder in a private mono registry) holding starter templates; the host's
    /// registrar stand-in (stubs/SageDesktop) records in the work folder.
    /// </summary>
    public class OCTasksTests : IClassFixture<OCTasksTests.Display>, IDisposable
    {
        /// <summary>
        /// Shared through IClassFixture, so one X server serves every test of the class and is
        /// killed after the last one.
        /// </summary>
        public class Display : IDisposable
        {
            readonly Process mXvfb;
            public readonly string Name;

            public Display()
            {
                // With -displayfd 1, Xvfb picks a free display number and prints it on standard
                // output once it is ready. Reading that line therefore both waits for the server
                // and yields the number; a printed 5 becomes the name ":5".
                mXvfb = Process.Start(new ProcessStartInfo("Xvfb", "-displayfd 1 -screen 0 1024x768x24 -nolisten tcp") { UseShellExecute = false, RedirectStandardOutput = true, RedirectStandardError = true });
                Name = ":" + mXvfb.StandardOutput.ReadLine();
            }

            public void Dispose() { mXvfb.Kill(); mXvfb.Dispose(); }
        }

        /// <summary>
        /// Folder of the test assembly, where the program is started from. It is also handed to
        /// mono as MONO_PATH.
        /// </summary>
        static readonly string Bin = Path.GetDirectoryName(typeof(OCTasksTests).Assembly.Location);
        /// <summary>
        /// The program writes this file under the common application data folder, not the work
        /// folder. Its prior bytes are kept in mTaskFileBefore and restored in Dispose.
        /// </summary>
        static readonly string TaskFile = Path.Combine(Environment.GetFolderPath(Environment.SpecialFolder.CommonApplicationData), "Event 1", "OC2", "OCTasks.xml");
        const string Group = "Excel-Based Reporting - Office Connector";
        /// <summary>
        /// xUnit makes a new instance for each test, so every test gets its own registry, templates
        /// and record file.
        /// </summary>
        readonly string mWork = Path.Combine(Path.GetTempPath(), "octasks-" + Guid.NewGuid().ToString("N"));
        readonly string mStarter;
        /// <summary>
        /// Read when the instance is made, before any program runs. Null means there was no file,
        /// and Dispose then deletes the one the test produced.
        /// </summary>
        readonly byte[] mTaskFileBefore = File.Exists(TaskFile) ? File.ReadAllBytes(TaskFile) : null;
        readonly Display mDisplay;

        public OCTasksTests(Display display)
        {
            mDisplay = display;
            // Mono's file-based registry keeps each key as a folder under MONO_REGISTRY_PATH, with
            // the key's values in values.xml. This builds the machine key software/event 1 holding
            // a string System Folder that points at work/system.
            var machine = Directory.CreateDirectory(Path.Combine(mWork, "registry", "LocalMachine", "software", "event 1")).FullName;
            File.WriteAllText(Path.Combine(machine, "values.xml"), "<values><value name=\"System Folder\" type=\"string\">" + Path.Combine(mWork, "system") + "</value></values>");
            mStarter = Path.Combine(mWork, "system", "OC2", "Reports", "Starter");
            Directory.CreateDirectory(Path.Combine(mStarter, "Payroll"));
            // Three templates, one of them in the Payroll subfolder, plus a Readme.txt. The tests
            // expect the three templates as items and no Readme. The files stay empty because only
            // their names and paths are checked.
            foreach (var file in new[] { "Budget.xlt", "P&L.xlt", "Payroll/Job Cost.xltx", "Readme.txt" }) File.WriteAllText(Path.Combine(mStarter, file), "");
        }

        public void Dispose()
        {
            // Restores the exact bytes; when there was no file before, the one written during the
            // test is removed instead.
            if (mTaskFileBefore != null) File.WriteAllBytes(TaskFile, mTaskFileBefore);
            else File.Delete(TaskFile);
            Directory.Delete(mWork, true);
        }

        /// <summary>
        /// Lines the recording desktop appended to tasks.txt. An empty array when nothing was
        /// recorded, so assertions compare arrays instead of throwing on a missing file.
        /// </summary>
        string[] Record()
        {
            var file = Path.Combine(mWork, "desktop", "tasks.txt");
            return File.Exists(file) ? File.ReadAllLines(file) : new string[0];
        }

        /// <summary>
        /// The registered task file's items: name, then the file or address (the program joins
        /// paths with backslashes, which mono reads as slashes).
        /// </summary>
        string[] Registered()
        {
            // Loads the copy the recording desktop kept under work/desktop, named after the group.
            // Each child of TaskSource/All becomes Name=File or Name=Url; GetAttribute gives an
            // empty string for an absent attribute, so the concatenation yields whichever one the
            // item has.
            var doc = new XmlDocument();
            doc.Load(Path.Combine(mWork, "desktop", Group + ".xml"));
            return doc.SelectNodes("/TaskSource/All/*").Cast<XmlElement>().Select(e => e.GetAttribute("Name") + "=" + (e.GetAttribute("File") + e.GetAttribute("Url")).Replace('\\', '/')).ToArray();
        }

        Process Start(string exe, string args)
        {
            // The program path is quoted so a folder with spaces stays one argument; args follow
            // unquoted, so "-u -s" arrives as two arguments.
            var info = new ProcessStartInfo("mono", "\"" + exe + "\" " + args) { UseShellExecute = false };
            info.EnvironmentVariables["DISPLAY"] = mDisplay.Name;
            info.EnvironmentVariables["MONO_REGISTRY_PATH"] = Path.Combine(mWork, "registry");
            info.EnvironmentVariables["MONO_PATH"] = Bin;
            // Where the recording desktop appends its calls; Record reads the same path.
            info.EnvironmentVariables["SAGEDESKTOP_RECORD"] = Path.Combine(mWork, "desktop", "tasks.txt");
            return Process.Start(info);
        }

        /// <summary>
        /// Presses Enter in the window of that title once it shows; false when none showed.
        /// </summary>
        bool Answer(string title)
        {
            // --sync waits until a visible window whose whole name matches the anchored title
            // exists. sleep 1 gives it time to take input, then Return is sent to the first match
            // (%1).
            var info = new ProcessStartInfo("xdotool", "search --sync --onlyvisible --name \"^" + title + "$\" sleep 1 key --window %1 Return") { UseShellExecute = false };
            info.EnvironmentVariables["DISPLAY"] = mDisplay.Name;
            using (var p = Process.Start(info))
            {
                // A zero exit code counts as answered. After 60 s xdotool is killed and the dialog
                // counts as not shown.
                if (p.WaitForExit(60000)) return p.ExitCode == 0;
                p.Kill();
                return false;
            }
        }

        static void Finish(Process p)
        {
            // The assertion fails when the program still runs after 60 s. finally kills it in that
            // case and disposes the handle either way, so no process outlives the test.
            try { Assert.True(p.WaitForExit(60000)); }
            finally { if (!p.HasExited) p.Kill(); p.Dispose(); }
        }

        [Fact]
        public void Register_ConfirmedInTheDialog_WritesTheTaskFileAndRegistersIt()
        {
            // With no arguments the program shows two dialogs in turn; the second can only be
            // answered after the first has been.
            var p = Start(Path.Combine(Bin, "SageDesktopOCTasks.exe"), "");
            try
            {
                Assert.True(Answer("Sage Office Connector"));
                Assert.True(Answer("Office Connector"));
            }
            finally { Finish(p); }

            // Exactly one recorded call: RegisterTasks, then the group, the task file path and a
            // final field, separated by tabs and equal to this fixed text.
            Assert.Equal(new[] { "RegisterTasks\t" + Group + "\t" + TaskFile + "\tXXXXXXXX-XXXX-XXXX-XXXX-XXXXXXXXXXXX" }, Record());
            var items = Registered();
            // Five items: the About link, Launch Pad and the three templates, without the Readme.
            Assert.Equal(5, items.Length);
            Assert.Matches("^About Office Connector=http.*/products/officeconnector/welcome.php$", items[0]);
            Assert.Equal("Launch Pad=" + Path.Combine(Bin, "Lorrorio.OfficeConnector.Desktop.exe"), items[1]);
            // Template order is not fixed, so the items after the first two are sorted. A name
            // drops the extension and the subfolder: Payroll/Job Cost.xltx is named Job Cost but
            // keeps its full path as file.
            Assert.Equal(new[] { "Budget=" + Path.Combine(mStarter, "Budget.xlt"), "Job Cost=" + Path.Combine(mStarter, "Payroll", "Job Cost.xltx"), "P&L=" + Path.Combine(mStarter, "P&L.xlt") }, items.Skip(2).OrderBy(i => i));
            // The task file in the common application data folder must hold the same text as the
            // copy handed to the desktop.
            Assert.Equal(File.ReadAllText(TaskFile), File.ReadAllText(Path.Combine(mWork, "desktop", Group + ".xml")));
        }

        [Fact]
        public void Silent_RegistersWithNoWindow_AndNoLaunchPadWhereTheDesktopIsNotBesideIt()
        {
            // A copy of the program alone in its own folder has no desktop executable beside it,
            // so no Launch Pad item is expected.
            var app = Directory.CreateDirectory(Path.Combine(mWork, "app")).FullName;
            File.Copy(Path.Combine(Bin, "SageDesktopOCTasks.exe"), Path.Combine(app, "SageDesktopOCTasks.exe"));
            Finish(Start(Path.Combine(app, "SageDesktopOCTasks.exe"), "-s"));

            Assert.StartsWith("RegisterTasks\t" + Group + "\t", Record().Single());
            // Only names are compared, after sorting: four items, with Launch Pad absent.
            Assert.Equal(new[] { "About Office Connector", "Budget", "Job Cost", "P&L" }, Registered().Select(i => i.Split('=')[0]).OrderBy(n => n));
        }

        [Fact]
        public void Unregister_RemovesTheGroup()
        {
            // -u together with -s unregisters with no dialog to answer.
            Finish(Start(Path.Combine(Bin, "SageDesktopOCTasks.exe"), "-u -s"));

            // Unregistering records only the group name.
            Assert.Equal(new[] { "UnRegisterTasks\t" + Group }, Record());
        }
    }
}
