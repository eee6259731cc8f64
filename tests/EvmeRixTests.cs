/*
 * Creates the report object through its ProgId the way the accounting host's menu would, and
 * checks it against the registry, the desktop settings, template files and Excel interop. The
 * static constructor sets windir once for the class. Each read of Report makes a new COM object.
 * The test that hides the library copies the binaries into a separate AppDomain and passes the
 * result back through domain data. The NewWorkbook test points ProgramFiles at a temporary folder
 * and hooks the add-in's macro to capture its arguments. Every test undoes its registry,
 * environment and file changes in finally blocks.
 */
using System;
using System.Collections.Generic;
using System.IO;
using EvmeRix;
using Lorrorio.Common.Desktop;
using Microsoft.VisualBasic;
using Microsoft.Win32;
using Xunit;

namespace Lorrorio.Tests
{
    using Excel = Microsoft.Office.Interop.Excel;

    /// <summary>EvmeRix's OCReport as the accounting host's menu calls it: made by its ProgId.</summary>
    public class EvmeRixTests
    {
        // Report.xlt: custom property OC2 = -1; Plain.xlt: OC2 = 0 (see ExcelTests).
        static readonly string Data = Path.Combine(Path.GetDirectoryName(typeof(EvmeRixTests).Assembly.Location), "..", "tests", "data", "Excel");

        static EvmeRixTests()
        {
            // Here, as under the host's COM call, there is no entry assembly; Core then looks for
            // the calling program past the framework's folder under %windir%.
            if (Environment.GetEnvironmentVariable("windir") == null) Environment.SetEnvironmentVariable("windir", @"C:\Windows");
        }

        /// <summary>
        /// Each use creates a fresh object through COM, so no state carries over between calls.
        /// </summary>
        static IOCReport Report => (IOCReport)Interaction.CreateObject("EvmeRix.OCReport");

        [Fact]
        public void IsOCInstalled_AndReportsFolder_GiveTheDesktopsReportsFolder()
        {
            const string Options = @"SOFTWARE\Event 1\Desktop\Options";
            // The existing value, or null, is kept so the finally block can restore it.
            object stored = Registry.CurrentUser.OpenSubKey(Options)?.GetValue("ReportsFolder");
            try
            {
                Assert.True(Report.IsOCInstalled());
                string folder = Path.Combine(Path.GetTempPath(), "evmerix-reports-" + Guid.NewGuid().ToString("N"));
                MySettings.ReportsFolder = folder;
                Assert.Equal(folder, Report.ReportsFolder());
                // Once the registry value is deleted, the report object must still agree with
                // whatever default MySettings now reads.
                Registry.CurrentUser.OpenSubKey(Options, true).DeleteValue("ReportsFolder");
                Assert.Equal(MySettings.ReportsFolder, Report.ReportsFolder());
            }
            finally
            {
                using (var options = Registry.CurrentUser.CreateSubKey(Options))
                    if (stored != null) options.SetValue("ReportsFolder", stored); else options.DeleteValue("ReportsFolder", false);
            }
        }

        [Fact]
        public void IsOCInstalled_IsFalseWhereOfficeConnectorsLibraryIsAbsent()
        {
            // The host's folder without Office Connector's library (CommonDesktop), in a domain of its own.
            string bin = Path.GetDirectoryName(typeof(EvmeRixTests).Assembly.Location);
            string folder = Path.Combine(Path.GetTempPath(), "evmerix-" + Guid.NewGuid().ToString("N"));
            Directory.CreateDirectory(folder);
            // Every library except CommonDesktop.dll is copied, so its absence is the only
            // difference from the normal folder.
            foreach (string file in Directory.GetFiles(bin, "*.dll"))
                if (Path.GetFileName(file) != "CommonDesktop.dll") File.Copy(file, Path.Combine(folder, Path.GetFileName(file)));
            // Assemblies in the new domain resolve from the copied folder.
            AppDomain domain = AppDomain.CreateDomain("No Office Connector", null, new AppDomainSetup { ApplicationBase = folder });
            try
            {
                // The callback cannot return a value across domains, so the answer travels through
                // SetData and GetData.
                domain.DoCallBack(IsOCInstalledHere);
                Assert.Equal(false, domain.GetData("installed"));
            }
            finally
            {
                // Unloaded before the folder is deleted, so none of the copied libraries are still
                // loaded.
                AppDomain.Unload(domain);
                Directory.Delete(folder, true);
            }
        }

        static void IsOCInstalledHere() { AppDomain.CurrentDomain.SetData("installed", Report.IsOCInstalled()); }

        [Fact]
        public void IsValid_OnlyForATemplateMarkedAsAnOfficeConnectorReport()
        {
            string workbook = Path.Combine(Path.GetTempPath(), "evmerix-" + Guid.NewGuid().ToString("N") + ".xls");
            File.Copy(Path.Combine(Data, "Report.xlt"), workbook);
            try
            {
                Assert.True(Report.IsValid(Path.Combine(Data, "Report.xlt")));
                Assert.False(Report.IsValid(Path.Combine(Data, "Plain.xlt")));
                // This file has the same content as the valid template, so the rejection depends
                // on the file not being a template.
                Assert.False(Report.IsValid(workbook));
            }
            finally { File.Delete(workbook); }
        }

        [Fact]
        public void NewWorkbook_StartsExcelWithTheAddIns_PresetsTheConnection_AndAddsAWorkbookFromTheTemplate()
        {
            // Closes any running Excel so that the instance found later is the one NewWorkbook
            // started.
            try { Excel.Application.GetActiveObject().Quit(); } catch (System.Runtime.InteropServices.COMException) { }
            string programFiles = Path.Combine(Path.GetTempPath(), "evmerix-" + Guid.NewGuid().ToString("N"));
            string previous = Environment.GetEnvironmentVariable("ProgramFiles");
            Directory.CreateDirectory(Path.Combine(programFiles, "Event 1", "Office Connector"));
            // An empty add-in file is enough for it to be found under the temporary ProgramFiles
            // folder.
            File.WriteAllText(Path.Combine(programFiles, "Event 1", "Office Connector", "OfficeConnector.xla"), "");
            Environment.SetEnvironmentVariable("ProgramFiles", programFiles);
            object[] preset = null;
            // The hook records the arguments the add-in's preset macro receives.
            Excel.Application.AddInMacros["OfficeConnector.xla"] = new Dictionary<string, Func<object[], object>> { { "OCPresetConnection", a => preset = a } };
            try
            {
                string template = Path.Combine(Data, "Report.xltx");
                // Returns 0 on success; the connection values must reach the macro unchanged and
                // in this order.
                Assert.Equal(0, Report.NewWorkbook(template, "/data/Sample", "jo", "secret"));
                Assert.Equal(new object[] { template, "/data/Sample", "jo", "secret" }, preset);
                var excel = Excel.Application.GetActiveObject();
                Assert.True(excel.Visible && excel.UserControl);
                // A workbook made from a template takes the template's base name plus 1.
                Assert.Equal("Report1", excel.ActiveWorkbook.Name);
            }
            finally
            {
                // Removes the hook and restores ProgramFiles so later tests see neither.
                Excel.Application.AddInMacros.Remove("OfficeConnector.xla");
                Environment.SetEnvironmentVariable("ProgramFiles", previous);
                Directory.Delete(programFiles, true);
                try { Excel.Application.GetActiveObject().Quit(); } catch (System.Runtime.InteropServices.COMException) { }
            }
        }
    }
}
