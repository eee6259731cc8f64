/*
 * Runs the setup and the legacy uninstaller as child processes and checks what they did from files
 * and the registry. Each test gets its own work folder. PATH puts the stubs msiexec folder first,
 * and environment variables tell the stubs where to record their command lines and which exit
 * codes to return. A test first builds its state on disk and under HKLM or HKCU, then runs an
 * executable and asserts on its exit code. It then reads the record files, the folder and the
 * registry to see which calls were made and in what order.
 */
using System;
using System.Diagnostics;
using System.IO;
using Microsoft.Win32;
using Xunit;

namespace Lorrorio.Tests
{
    /// <summary>
    /// Runs SetupOC2I and the legacy uninstaller as their own processes, with the msiexec and VB6
    /// uninstaller stand-ins from stubs/ on the PATH, against a legacy deployment made per test.
    /// </summary>
    public class InstallerTests : IDisposable
    {
        /// <summary>
        /// The folder of the test assembly, which also holds the executables Run starts and the
        /// .msi packages the constructor copies in.
        /// </summary>
        static readonly string Bin = Path.GetDirectoryName(typeof(InstallerTests).Assembly.Location);
        /// <summary>
        /// The stubs folder sits beside the assembly folder, under the same parent.
        /// </summary>
        static readonly string Stubs = Path.Combine(Bin, "..", "stubs");
        /// <summary>
        /// xUnit makes a new instance for each test, so every test gets its own GUID-named folder;
        /// Dispose deletes it recursively.
        /// </summary>
        readonly string mWork = Path.Combine(Path.GetTempPath(), "installer-" + Guid.NewGuid().ToString("N"));

        public InstallerTests()
        {
            Directory.CreateDirectory(mWork);
            // Copies every package from stubs/msiexec next to the executables Run starts from Bin;
            // overwrite is true so copies left by an earlier test never make File.Copy throw.
            foreach (var msi in Directory.GetFiles(Path.Combine(Stubs, "msiexec"), "*.msi"))
                File.Copy(msi, Path.Combine(Bin, Path.GetFileName(msi)), true);
        }

        /// <summary>
        /// HKLM path under which MakeLegacyDeployment registers the two legacy entries that Dispose
        /// removes.
        /// </summary>
        const string Uninstall = @"SOFTWARE\Microsoft\Windows\CurrentVersion\Uninstall";
        const string ProductCode = "{11111111-2222-3333-4444-555555555555}";

        public void Dispose()
        {
            Directory.Delete(mWork, true);
            // With throwOnMissingSubKey false, these deletes do nothing when the key is absent, so
            // tests that never made a legacy deployment still dispose cleanly.
            Registry.LocalMachine.DeleteSubKeyTree(Uninstall + @"\Office Connector 2.0", false);
            Registry.LocalMachine.DeleteSubKeyTree(Uninstall + @"\" + ProductCode, false);
        }

        /// <summary>
        /// Returns "" when the stub never wrote the file, so a test can assert that no call was
        /// made by comparing with the empty string.
        /// </summary>
        string Record(string name) { var f = Path.Combine(mWork, name); return File.Exists(f) ? File.ReadAllText(f) : ""; }

        /// <summary>
        /// msiExitCodes reaches the msiexec stub unchanged; the setup test passes it as
        /// "package=code", for example "SetupOfficeConnector.msi=5".
        /// </summary>
        int Run(string exe, string args, string msiExitCodes = "")
        {
            var info = new ProcessStartInfo("mono", "\"" + Path.Combine(Bin, exe) + "\" " + args) { UseShellExecute = false, WorkingDirectory = mWork };
            // ':' is the Unix PATH separator; putting the stubs folder first makes its msiexec the
            // one found.
            info.EnvironmentVariables["PATH"] = Path.Combine(Stubs, "msiexec") + ":" + Environment.GetEnvironmentVariable("PATH");
            // Points ProgramFiles(x86) into the work folder, where MakeLegacyDeployment creates
            // the pf86 tree.
            info.EnvironmentVariables["ProgramFiles(x86)"] = Path.Combine(mWork, "pf86");
            info.EnvironmentVariables["MSIEXEC_RECORD"] = Path.Combine(mWork, "msiexec.txt");
            info.EnvironmentVariables["MSIEXEC_EXIT_CODES"] = msiExitCodes;
            info.EnvironmentVariables["VB6UNINSTALL_RECORD"] = Path.Combine(mWork, "vb6.txt");
            using (var p = Process.Start(info))
            {
                // The test fails if the process has not exited within 60 seconds.
                Assert.True(p.WaitForExit(60000));
                return p.ExitCode;
            }
        }

        /// <summary>
        /// The legacy Office Connector as its installer left it: the client files, a VB6 uninstaller
        /// registered with its install log, and an MSI package registered by product code.
        /// </summary>
        string MakeLegacyDeployment()
        {
            // Lies under the pf86 folder that Run hands the child processes as ProgramFiles(x86).
            var folder = Path.Combine(mWork, "pf86", "Event 1", "Office Connector");
            Directory.CreateDirectory(folder);
            var client = Path.Combine(folder, "E1OC.dll");
            File.WriteAllText(client, "");
            File.WriteAllText(Path.Combine(folder, "OC2PostInstall.exe"), "");
            var installLog = Path.Combine(mWork, "ST6UNST.LOG");
            // The install log names the client as a PrivateFile; the legacy command-line test
            // asserts that this file is gone after setup.
            File.WriteAllText(installLog, "ACTION: PrivateFile: \"" + client + "\"\n");
            // The UninstallString runs st6unst.exe from stubs with -n and the log path; the record
            // later has to show "-f -q" as well.
            using (var key = Registry.LocalMachine.CreateSubKey(Uninstall + @"\Office Connector 2.0"))
                key.SetValue("UninstallString", Path.Combine(Stubs, "vb6uninstaller", "st6unst.exe") + " -n \"" + installLog + "\"");
            using (var key = Registry.LocalMachine.CreateSubKey(Uninstall + @"\" + ProductCode))
                key.SetValue("DisplayName", "Office Connector Components");
            // Returns the client path so the caller can check that it was removed.
            return client;
        }

        [Fact]
        public void Setup_InstallsTheMainPackageThenTheStarter_AndStopsWhenTheMainOneFails()
        {
            // Plain /qn with no forced exit codes must produce exactly two msiexec calls: the main
            // package, then the starter with ALLUSERS=TRUE and a /log option.
            Assert.Equal(0, Run("SetupOC2I.exe", "/qn"));
            var calls = Record("msiexec.txt").Trim().Split('\n');
            Assert.Equal(2, calls.Length);
            Assert.Contains("SetupOfficeConnector.msi", calls[0]);
            Assert.Contains("SetupOfficeConnectorStarter.msi", calls[1]);
            Assert.Contains("ALLUSERS=TRUE", calls[1]);
            Assert.Contains("/log", calls[1]);

            // Deleting the record leaves the second run's file holding only its own calls.
            File.Delete(Path.Combine(mWork, "msiexec.txt"));
            // With the main package returning 5, setup has to exit with that same 5 and never
            // reach the starter package.
            Assert.Equal(5, Run("SetupOC2I.exe", "/qn", "SetupOfficeConnector.msi=5"));
            Assert.DoesNotContain("Starter", Record("msiexec.txt"));
        }

        /// <summary>
        /// HKCU's Excel options key, for the Excel version that Excel.Application\CurVer names (0.0 without one).
        /// </summary>
        static string ExcelOptionsKey()
        {
            // The default value of CurVer, such as "Excel.Application.16", splits on '.' into
            // three parts, so parts[2] "16" yields "SOFTWARE\Microsoft\Office\16.0\Excel\Options".
            // With no key, key?.GetValue gives null and Convert.ToString yields "", so there is
            // one part and the version is "0".
            string curVer;
            using (var key = Registry.ClassesRoot.OpenSubKey(@"Excel.Application\CurVer"))
                curVer = Convert.ToString(key?.GetValue(""));
            var parts = curVer.Split('.');
            return @"SOFTWARE\Microsoft\Office\" + (parts.Length < 3 ? "0" : parts[2]) + @".0\Excel\Options";
        }

        [Fact]
        public void Setup_LegacyCommandLine_RemovesTheLegacyDeploymentBeforeInstalling()
        {
            var client = MakeLegacyDeployment();
            var addIn = Path.Combine(mWork, "OfficeConnector.xla");
            string[] opens;
            using (var options = Registry.CurrentUser.CreateSubKey(ExcelOptionsKey()))
            {
                // Names one more OPEN value than there are values now: with two values present it
                // adds OPEN3, holding the quoted add-in path.
                opens = options.GetValueNames();
                options.SetValue("OPEN" + (opens.Length + 1), "\"" + addIn + "\"");
            }
            // The legacy Setup1 argument wraps %temp%\oc.log in tripled quotes; the log assertion
            // below expects the path expanded to Path.GetTempPath() with the quotes gone.
            Assert.Equal(0, Run("SetupOC2I.exe", "/ComponentArgs 'Setup1:\"\"\"%temp%\\oc.log\"\"\"' /qn"));
            Assert.False(File.Exists(client));
            Assert.Contains("-f -q", Record("vb6.txt"));
            var calls = Record("msiexec.txt");
            // The product-code uninstall must come earlier in the record than the main package
            // install.
            Assert.True(calls.IndexOf("/x " + ProductCode + " /quiet") < calls.IndexOf("SetupOfficeConnector.msi"));
            Assert.Contains("/log " + Path.Combine(Path.GetTempPath(), "oc.log"), calls);
            // Setup must have removed every Options value that names the add-in.
            using (var options = Registry.CurrentUser.OpenSubKey(ExcelOptionsKey()))
                Assert.DoesNotContain(options.GetValueNames(), n => Convert.ToString(options.GetValue(n)).Contains(addIn));
        }

        [Fact]
        public void Uninstaller_ExitCodes_NothingToRemoveAndUnknownFamily()
        {
            // Exit code 1 covers both cases: a known family with nothing registered to remove, and
            // an unknown family.
            Assert.Equal(1, Run("Lorrorio.Legacy.Uninstaller.exe", "OC2 \"Office Connector Setup\" /q"));
            Assert.Equal(1, Run("Lorrorio.Legacy.Uninstaller.exe", "XX \"Other\" /q"));
            // Neither run may call msiexec, so its record file must not exist.
            Assert.Equal("", Record("msiexec.txt"));
        }
    }
}
