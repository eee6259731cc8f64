/*
 * Drives the desktop program's own classes in this process and checks what they do through outside
 * effects: registry values, files in temp folders, pages served by a loopback HTTP listener, lines
 * the shell opener writes to a log, mail caught by a local SMTP process, and the X window stack.
 * Reflection helpers read private members by name and call private methods, and Pump runs the
 * message loop while a condition is awaited. Each disposable scope saves or creates what a test
 * touches and puts it back or deletes it on Dispose, so tests nest them in using blocks. Tests
 * that need App call InitializeApp first. The window-order test starts separate copies of the
 * program instead of using its classes.
 */
using System;
using System.Collections.Generic;
using System.Diagnostics;
using System.Drawing;
using System.IO;
using System.Linq;
using System.Net;
using System.Net.Sockets;
using System.Reflection;
using System.Text;
using System.Threading;
using System.Windows.Forms;
using System.Xml;
using Lorrorio.Common.Desktop;
using Lorrorio.Core;
using Lorrorio.Core.Net;
using Lorrorio.CoreUI.UserControls.ListView;
using Lorrorio.OC.Desktop;
using Microsoft.Win32;
using Xunit;

namespace Lorrorio.Tests
{
    /// <summary>
    /// The desktop program (CommonDesktop + Lorrorio.OfficeConnector.Desktop): its tabs, folder
    /// lists, opening files and the support commands, through its own classes. What the program
    /// hands to the shell is read from the shell opener stand-in's record (stubs/shell).
    /// </summary>
    public class DesktopTests
    {
        /// <summary>
        /// Every member, instance or static, of any visibility, so private fields, properties and
        /// methods of the program's classes can be reached by name.
        /// </summary>
        const BindingFlags Any = BindingFlags.Instance | BindingFlags.Static | BindingFlags.Public | BindingFlags.NonPublic;
        /// <summary>
        /// Per-user desktop options key: Option reads it, and OptionsScope saves and restores it
        /// unless given another key.
        /// </summary>
        const string OptionsKey = @"SOFTWARE\Event 1\Desktop\Options";
        /// <summary>
        /// Directory of the test assembly: the working directory of started copies and where the
        /// local welcome pages are looked for.
        /// </summary>
        static readonly string Bin = Path.GetDirectoryName(typeof(DesktopTests).Assembly.Location);

        #region Helpers
        /// <summary>
        /// Starts at the runtime type, or at the given Type when a Type is passed so that static
        /// members are read with a null instance, and walks up the base types. At each level a
        /// field wins over a property of the same name. It throws MissingMemberException only after
        /// the whole chain has no match.
        /// </summary>
        static object Get(object target, string name)
        {
            var type = target as Type ?? target.GetType();
            for (; type != null; type = type.BaseType)
            {
                var field = type.GetField(name, Any);
                if (field != null) return field.GetValue(target is Type ? null : target);
                var property = type.GetProperty(name, Any);
                if (property != null) return property.GetValue(target is Type ? null : target);
            }
            throw new MissingMemberException(name);
        }

        /// <summary>
        /// Takes the first method with this name and as many parameters as args; overloads are told
        /// apart by count only, never by parameter type. A Type target invokes a static method.
        /// </summary>
        static object Call(object target, string name, params object[] args)
        {
            var type = target as Type ?? target.GetType();
            return type.GetMethods(Any).First(m => m.Name == name && m.GetParameters().Length == args.Length).Invoke(target is Type ? null : target, args);
        }

        /// <summary>
        /// Calls DoEvents every 20 ms so queued UI work and events raised on the form's thread run,
        /// until the condition holds or ms have passed. A timeout returns silently and leaves the
        /// failure to the caller's assert; with () =&gt; false it simply pumps for ms.
        /// </summary>
        static void Pump(Func<bool> until, int ms = 10000)
        {
            for (var end = Environment.TickCount + ms; !until() && Environment.TickCount < end; Thread.Sleep(20)) Application.DoEvents();
        }

        /// <summary>A folder of files (10 bytes each); gone with the preferences kept for it.</summary>
        sealed class TempFolder : IDisposable
        {
            /// <summary>
            /// Unique name under the temp directory; its last part is also the name of the
            /// per-folder preferences key removed in Dispose.
            /// </summary>
            public readonly string Path = System.IO.Path.Combine(System.IO.Path.GetTempPath(), "DesktopTests-" + Guid.NewGuid().ToString("N"));
            public TempFolder(params string[] files)
            {
                Directory.CreateDirectory(Path);
                // A name holding a subfolder, such as North/a.xlsx, also creates that subfolder
                // through zzWrite.
                foreach (var file in files) zzWrite(System.IO.Path.Combine(Path, file), 10);
            }
            public void Dispose()
            {
                // With false, a missing key is not an error, so a folder never shown in a tab
                // disposes as well as one that was.
                Registry.CurrentUser.DeleteSubKeyTree(@"SOFTWARE\Event 1\Desktop\ReportFolders\" + System.IO.Path.GetFileName(Path), false);
                Directory.Delete(Path, true);
            }
        }

        static string Option(string name)
        {
            // Null when the options key is missing or the value is absent or not a string.
            using (var key = Registry.CurrentUser.OpenSubKey(OptionsKey)) return key?.GetValue(name) as string;
        }

        /// <summary>
        /// Writes size zero bytes, creating any missing parent folders, and sets the write time
        /// when one is given, so the size and date columns have known values.
        /// </summary>
        static void zzWrite(string path, int size, DateTime? written = null)
        {
            Directory.CreateDirectory(Path.GetDirectoryName(path));
            File.WriteAllBytes(path, new byte[size]);
            if (written != null) File.SetLastWriteTime(path, written.Value);
        }

        /// <summary>A folder tab shown in a form, loaded as the main window loads it.</summary>
        sealed class ShownTab : IDisposable
        {
            public readonly Form Form = new Form { Size = new Size(800, 500) };
            public readonly FolderTabPage Tab;

            public ShownTab(string folder)
            {
                // Folder name as tab text, the default file filter, a blank 16x16 image and the
                // folder path.
                Tab = new FolderTabPage(Path.GetFileName(folder), new DirectoryInfo(folder), CommonConstants.DefaultFileFilter, new Bitmap(16, 16), folder);
                var tabs = new TabControl { Dock = DockStyle.Fill };
                tabs.TabPages.Add(Tab);
                Form.Controls.Add(tabs);
                Form.Show();
                // The form is shown first, then LoadUI; the 200 ms pump that follows lets the list
                // fill before a test reads it.
                Tab.LoadUI();
                Pump(() => false, 200);
            }

            public UserControl Page => (UserControl)Get(Tab, "ucFolder1");
            public StandardListView List => (StandardListView)Get(Page, "listFileView");
            public string[] Names => List.Items.Cast<ListViewItem>().Select(i => i.Text).ToArray();
            public T Find<T>(string name) where T : System.ComponentModel.Component => (T)Get(Page, name);
            /// <summary>
            /// OnColumnClick is protected on ListView, so reflection invokes it with the column
            /// index; it raises ColumnClick as a header click would, and the page's own sort
            /// handler runs.
            /// </summary>
            public void ClickColumn(int column) => typeof(ListView).GetMethod("OnColumnClick", Any, null, new[] { typeof(ColumnClickEventArgs) }, null).Invoke(List, new object[] { new ColumnClickEventArgs(column) });
            /// <summary>The page watches its folder for the program's life: the watch ends before the folder goes.</summary>
            public void Dispose() { Tab.CloseUI(); ((FileSystemWatcher)Get(Page, "fileWatcher"))?.Dispose(); Form.Dispose(); }
        }

        /// <summary>Records what the program hands to the shell (stubs/shell/xdg-open).</summary>
        sealed class ShellRecord : IDisposable
        {
            /// <summary>
            /// One log per record; its path goes into SHELL_OPEN_LOG, which processes started
            /// afterwards inherit.
            /// </summary>
            readonly string mFile = Path.Combine(Path.GetTempPath(), "DesktopTests-shell-" + Guid.NewGuid().ToString("N") + ".log");
            public ShellRecord() { Environment.SetEnvironmentVariable("SHELL_OPEN_LOG", mFile); }
            public string[] Lines(int expected)
            {
                // Waits at most 100 × 50 ms, about 5 s, for the file to exist and hold expected
                // lines, then returns what is there, or an empty array, so a shortfall shows in
                // the assert.
                for (var i = 0; i < 100 && (!File.Exists(mFile) || File.ReadAllLines(mFile).Length < expected); i++) Thread.Sleep(50);
                return File.Exists(mFile) ? File.ReadAllLines(mFile) : new string[0];
            }
            /// <summary>
            /// Clearing the variable stops later openers from writing here; File.Delete does not
            /// fail when no opener ever wrote the file.
            /// </summary>
            public void Dispose() { Environment.SetEnvironmentVariable("SHELL_OPEN_LOG", null); File.Delete(mFile); }
        }

        /// <summary>Keeps the runner's own values of a key (by default the desktop options) as they were.</summary>
        sealed class OptionsScope : IDisposable
        {
            readonly string mKey;
            readonly Dictionary<string, object> mValues = new Dictionary<string, object>();
            /// <summary>
            /// Creates the key when absent and copies every value; with empty set, it also deletes
            /// each value, so the test starts from an empty key.
            /// </summary>
            public OptionsScope(string key = OptionsKey, bool empty = false)
            {
                mKey = key;
                using (var k = Registry.CurrentUser.CreateSubKey(mKey))
                    foreach (var name in k.GetValueNames()) { mValues[name] = k.GetValue(name); if (empty) k.DeleteValue(name); }
            }
            /// <summary>
            /// Removes every value now present, including any the test added, then writes back the
            /// saved ones.
            /// </summary>
            public void Dispose()
            {
                using (var key = Registry.CurrentUser.CreateSubKey(mKey))
                {
                    foreach (var name in key.GetValueNames()) key.DeleteValue(name);
                    foreach (var value in mValues) key.SetValue(value.Key, value.Value);
                }
            }
        }

        /// <summary>
        /// The code's own settings (the info file WebInfo reads) naming a web site and an SMTP
        /// server on this machine, for the duration of a test.
        /// </summary>
        sealed class WebInfoScope : IDisposable
        {
            /// <summary>
            /// Private static field of WebInfo holding the loaded info document; setting it changes
            /// what every reader in the process sees until Dispose.
            /// </summary>
            readonly FieldInfo mField = typeof(WebInfo).GetField("mInfoFile", Any);
            readonly object mBefore;
            public WebInfoScope(string website, int smtpPort = 25)
            {
                mBefore = mField.GetValue(null);
                var info = new XmlDocument();
                // The site address is put into the XML as it is, so it must hold no quotes. The
                // SMTP server is loopback at smtpPort with empty credentials, and the support page
                // is website + "/support/" under an element named after App.Family.
                info.LoadXml("<E1WebInfo version=\"1\"><E1Common WebSite=\"" + website + "\" SupportEmail=\"support@event1software.example\" ShortName=\"Event 1 Software\">"
                    + "<SMTP Server=\"127.0.0.1\" Port=\"" + smtpPort + "\" User=\"\" Password=\"\" /></E1Common><" + App.Family + "><SupportPage URL=\"" + website + "/support/\" /></" + App.Family + "></E1WebInfo>");
                mField.SetValue(null, info);
            }
            public void Dispose() { mField.SetValue(null, mBefore); }
        }

        /// <summary>A web site on this machine serving the given pages.</summary>
        sealed class WebSite : IDisposable
        {
            readonly HttpListener mListener = new HttpListener();
            public readonly string Address;

            public WebSite(Dictionary<string, string> pages)
            {
                Address = "http://127.0.0.1:" + FreePort();
                mListener.Prefixes.Add(Address + "/");
                mListener.Start();
                // Serves requests one at a time: an exact match of the path, without its query,
                // gives 200 and the page, and any other path gives 404 with an empty body.
                new Thread(() =>
                {
                    try
                    {
                        while (true)
                        {
                            // Blocks until a request arrives. Once Dispose closes the listener it
                            // throws, and the empty catch ends the thread.
                            var context = mListener.GetContext();
                            var found = pages.TryGetValue(context.Request.Url.AbsolutePath, out var page);
                            context.Response.StatusCode = found ? 200 : 404;
                            var body = Encoding.UTF8.GetBytes(found ? page : "");
                            context.Response.OutputStream.Write(body, 0, body.Length);
                            context.Response.Close();
                        }
                    }
                    catch (Exception) { }
                }) { IsBackground = true }.Start();
            }

            public void Dispose() { mListener.Close(); }
        }

        static bool zzListening(int port)
        {
            // True only when a TCP connection to the loopback port succeeds; used to wait until
            // the SMTP process accepts.
            try { using (new TcpClient("127.0.0.1", port)) return true; }
            catch (SocketException) { return false; }
        }

        static int FreePort()
        {
            // Port 0 lets the system pick an unused port, which is read back and released so the
            // caller can bind it.
            var listener = new TcpListener(IPAddress.Loopback, 0);
            listener.Start();
            var port = ((IPEndPoint)listener.LocalEndpoint).Port;
            listener.Stop();
            return port;
        }

        static void InitializeApp()
        {
            // Gives windir a value when the environment has none, before App.Initialize runs.
            if (Environment.GetEnvironmentVariable("windir") == null) Environment.SetEnvironmentVariable("windir", @"C:\Windows");
            App.Initialize("OC2", "Office Connector Desktop", "Office Connector Desktop");
            // A program registers one app; the runner's process may hold other test classes' apps,
            // under other root assemblies, which would leave App unable to tell which one is current.
            var apps = (System.Collections.IDictionary)typeof(App).GetField("mApps", System.Reflection.BindingFlags.NonPublic | System.Reflection.BindingFlags.Static).GetValue(null);
            foreach (var key in apps.Keys.Cast<object>().ToList())
                if (!Equals(apps[key].GetType().GetProperty("Family").GetValue(apps[key]), "OC2")) apps.Remove(key);
        }
        #endregion

        #region Main window and folder tabs
        [Fact]
        public void Desktop_BuildsItsTabsInOrder()
        {
            InitializeApp();
            var page = "<html><head><meta name=\"WelcomePageVersion\" content=\"1\"></head></html>";
            using (var reports = new TempFolder("Budget.xlsx", @"North/a.xlsx", @"South/b.xlsx", @"Starter/c.xltx"))
            using (var site = new WebSite(new Dictionary<string, string> { ["/products/officeconnector/welcome.php"] = page }))
            using (new WebInfoScope(site.Address))
            using (new OptionsScope())
            {
                // The report folder holds Budget.xlsx at its top, North and South subfolders with
                // one workbook each, and a Starter subfolder.
                MySettings.ReportsFolder = reports.Path;
                var program = typeof(TutorialTabPage).Assembly.GetType("Lorrorio.OC.Desktop.Program");
                // The private Program method builds the list the main window shows; only the tab
                // texts are kept.
                var tabs = ((List<DesktopTabPage>)Call(program, "zzGetDesktopTabs")).Select(t => t.Text).ToList();
                // The welcome page's version check runs beside; it is let finish before the options return.
                for (var i = 0; i < 200 && Option("WelcomePageVersion") != "1"; i++) Thread.Sleep(50);

                var expected = new List<string> { "Welcome" };
                // Starter and Import tabs depend on folders present on this machine, so expected
                // is built to match them.
                if (Directory.Exists(Path.Combine(App.Path, "Starter"))) expected.Add("Starter");
                expected.Add(Path.GetFileName(reports.Path));
                if (Directory.Exists(Path.Combine(Lorrorio.Core.Folders.System.Root, "OCI", "Examples"))) expected.Add("Import");
                Assert.Equal(expected, tabs.Take(expected.Count));
                // One tab per subfolder, in the folder's own order, but none for a Starter subfolder.
                Assert.Equal(new[] { "North", "South" }, tabs.Skip(expected.Count).Take(2).OrderBy(t => t));
                // Tutorials must be the last tab and the only one after the two subfolder tabs.
                Assert.Equal(new[] { "Tutorials" }, tabs.Skip(expected.Count + 2));
            }
        }

        [Fact]
        public void FolderTab_ListsItsFilesWithNameDateTypeAndSize_SkippingHiddenAndExtensionless()
        {
            // The leading-dot file and the file with no extension must not be listed.
            using (var folder = new TempFolder(".hidden.xlsx", "README"))
            {
                zzWrite(Path.Combine(folder.Path, "Budget.xlsx"), 3000, new DateTime(2024, 1, 31, 9, 30, 0));
                zzWrite(Path.Combine(folder.Path, "Invoice.xltx"), 500);
                using (var shown = new ShownTab(folder.Path))
                {
                    Assert.Equal(new[] { "Budget", "Invoice" }, shown.Names);
                    var budget = shown.List.Items[0];
                    Assert.Equal(Path.Combine(folder.Path, "Budget.xlsx"), budget.Name);
                    // The date column uses DateTime.ToString in the current culture, so the
                    // expected text is built the same way.
                    Assert.Equal(new DateTime(2024, 1, 31, 9, 30, 0).ToString(), budget.SubItems[1].Text);
                    Assert.False(string.IsNullOrEmpty(budget.SubItems[2].Text));
                    // 3000 bytes reads "2 KB": 3000 / 1024 is about 2.93, shown as 2. Anything
                    // under 1024, such as 500, reads in bytes.
                    Assert.Equal("2 KB", budget.SubItems[3].Text);
                    Assert.Equal("500 bytes", shown.List.Items[1].SubItems[3].Text);
                    Assert.Equal("2 items in", shown.Find<ToolStripStatusLabel>("toolStripStatusCountLabel").Text);
                }
            }
            // A folder gone before its tab is first shown gives an empty list.
            using (var gone = new TempFolder())
            {
                // Deleted after TempFolder created it, then recreated afterwards so
                // TempFolder.Dispose finds a folder to delete.
                Directory.Delete(gone.Path);
                using (var shown = new ShownTab(gone.Path)) Assert.Empty(shown.Names);
                Directory.CreateDirectory(gone.Path);
            }
        }

        [Fact]
        public void FolderTab_SortsByEachColumnAsItsValuesRead()
        {
            using (var folder = new TempFolder())
            {
                // Names, dates and sizes are chosen so that each column gives a different order.
                zzWrite(Path.Combine(folder.Path, "a.xlsx"), 900, new DateTime(2019, 12, 1));
                zzWrite(Path.Combine(folder.Path, "b.xlsx"), 2048, new DateTime(2020, 1, 2));
                zzWrite(Path.Combine(folder.Path, "c.xltx"), 1024 * 1024 * 3, new DateTime(2019, 2, 10));
                using (var shown = new ShownTab(folder.Path))
                {
                    Assert.Equal(new[] { "a", "b", "c" }, shown.Names);
                    // Clicking the name column, already ascending, reverses it.
                    shown.ClickColumn(0);
                    Assert.Equal(new[] { "c", "b", "a" }, shown.Names);
                    // Dates by date, not by their text (12/1/2019 reads after 1/2/2020).
                    shown.ClickColumn(1);
                    // First click on a new column sorts ascending: c (Feb 2019), a (Dec 2019), b
                    // (Jan 2020).
                    Assert.Equal(new[] { "c", "a", "b" }, shown.Names);
                    // Sizes by bytes: 900 bytes, 2 KB, 3 MB.
                    shown.ClickColumn(3);
                    Assert.Equal(new[] { "a", "b", "c" }, shown.Names);
                    // A second click on the same column reverses it: 3 MB, 2 KB, 900 bytes.
                    shown.ClickColumn(3);
                    Assert.Equal(new[] { "c", "b", "a" }, shown.Names);
                    // Types by their text: the worksheets, then the template.
                    shown.ClickColumn(2);
                    Assert.Equal("c", shown.Names.Last());
                }
            }
        }

        [Fact]
        public void FolderTab_FiltersAsTheUserTypes_AndShowsAFileAddedToTheFolder()
        {
            using (var folder = new TempFolder("Sales East.xlsx", "Sales West.xlsx", "Budget.xlsx"))
            using (var shown = new ShownTab(folder.Path))
            {
                var filter = UiDriver.Find<TextBox>(shown.Page, "txtSearchFilter");
                // Setting Text raises TextChanged at once, so the list is filtered by the next
                // line without pumping; "sales" matches "Sales East" despite case.
                filter.Text = "sales";
                Assert.Equal(new[] { "Sales East", "Sales West" }, shown.Names);
                filter.Text = "nothing like it";
                Assert.Empty(shown.Names);
                filter.Text = "";
                Assert.Equal(3, shown.Names.Length);

                zzWrite(Path.Combine(folder.Path, "Forecast.xlsx"), 10);
                // The folder watcher's change reaches the list through the message loop, so the
                // pump runs until the new name appears; the list stays in name order.
                Pump(() => shown.Names.Contains("Forecast"));
                Assert.Equal(new[] { "Budget", "Forecast", "Sales East", "Sales West" }, shown.Names);
            }
        }

        [Fact]
        public void FolderTab_OpensTheFileThroughTheShellAfterSettingTheExcelAddInsToLoad()
        {
            InitializeApp();
            using (var folder = new TempFolder("Budget.xlsx", "Sales.xlsx"))
            {
                var addIn = Path.Combine(folder.Path, "OfficeConnector.xla");
                // Excel's per-user key for the installed version, formatted "#0.0", so version 16
                // gives 16.0.
                var excel = @"SOFTWARE\Microsoft\Office\" + new Lorrorio.AddInHelper.Excel.ExcelAddInCollection(RegistryView.Default).ExcelVersion().ToString("#0.0") + @"\Excel";
                using (new OptionsScope(excel + @"\Options", true))
                using (new OptionsScope(excel + @"\Add-in Manager", true))
                {
                    // The add-in starts registered in Add-in Manager. After opening, it must
                    // appear quoted as the OPEN value under Options and be gone from Add-in
                    // Manager.
                    Registry.CurrentUser.CreateSubKey(excel + @"\Add-in Manager").SetValue(addIn, "");
                    using (var record = new ShellRecord())
                    using (var shown = new ShownTab(folder.Path))
                    {
                        // Names list in order, so item 1 is Sales.
                        shown.List.Items[1].Selected = true;
                        shown.Find<ToolStripButton>("tsBtnOpenFile").PerformClick();
                        Assert.Equal(new[] { Path.Combine(folder.Path, "Sales.xlsx") }, record.Lines(1));
                        using (var key = Registry.CurrentUser.OpenSubKey(excel + @"\Options"))
                            Assert.Equal("\"" + addIn + "\"", key.GetValue("OPEN"));
                        using (var key = Registry.CurrentUser.OpenSubKey(excel + @"\Add-in Manager"))
                            Assert.DoesNotContain(addIn, key.GetValueNames());

                        // Open folder: the folder, with the file selected.
                        shown.Find<ToolStripButton>("tsBtnOpenFolder").PerformClick();
                        // The second logged line is the explorer command that selects the file in
                        // its folder.
                        Assert.Equal("explorer.exe /select," + Path.Combine(folder.Path, "Sales.xlsx"), record.Lines(2)[1]);
                    }
                }
            }
        }

        [Fact]
        public void FolderTab_KeepsItsViewSortAndSelectionForTheNextStart()
        {
            using (var folder = new TempFolder("a.xlsx", "b.xlsx", "c.xlsx"))
            {
                using (var shown = new ShownTab(folder.Path))
                {
                    // Icon view, a descending name sort and a selection of b are set on the first
                    // tab; closing it in Dispose precedes the second tab's load of the same
                    // folder.
                    shown.Find<ToolStripButton>("tsBtnIcon").PerformClick();
                    shown.ClickColumn(0);
                    shown.List.Items.Cast<ListViewItem>().First(i => i.Text == "b").Selected = true;
                }
                // A fresh tab on the same folder must come back with all three, read from the
                // folder's preferences key that TempFolder removes.
                using (var shown = new ShownTab(folder.Path))
                {
                    Assert.Equal(View.LargeIcon, shown.List.View);
                    Assert.Equal(new[] { "c", "b", "a" }, shown.Names);
                    Assert.Equal("b", shown.List.SelectedItems.Cast<ListViewItem>().Single().Text);
                }
            }
        }

        [Fact]
        public void Desktop_SecondStartBringsTheFirstWindowForward()
        {
            using (var home = new TempFolder())
            using (var reports = new TempFolder("Budget.xlsx"))
            {
                Process Start(string file, string args)
                {
                    // HOME points at an empty folder, so both copies share per-user state apart
                    // from the runner's.
                    var info = new ProcessStartInfo(file, args) { UseShellExecute = false, WorkingDirectory = Bin };
                    info.EnvironmentVariables["HOME"] = home.Path;
                    return Process.Start(info);
                }
                // xwininfo lists the root's windows top first; other programs may show windows meanwhile.
                List<string> Windows()
                {
                    var info = new ProcessStartInfo("xwininfo", "-root -children") { UseShellExecute = false, RedirectStandardOutput = true };
                    using (var p = Process.Start(info)) return p.StandardOutput.ReadToEnd().Split('\n').ToList();
                }
                bool OnTop(string window, string other)
                {
                    var w = Windows();
                    int top = w.FindIndex(l => l.Contains(window)), below = w.FindIndex(l => l.Contains(other));
                    return top >= 0 && below > top;
                }
                var desktop = "Lorrorio.OfficeConnector.Desktop.exe \"" + reports.Path + "\"";
                var coverTitle = "DesktopTestsCover" + Guid.NewGuid().ToString("N");
                // Windows already present are excluded when looking for the first copy's window.
                var before = Windows();
                var first = Start("mono", desktop);
                Process cover = null;
                try
                {
                    // The first copy's window: the main window that was not there before it started.
                    string line = null;
                    // Up to 300 × 100 ms for a new line naming the main window.
                    for (var i = 0; i < 300 && line == null; i++, Thread.Sleep(100))
                        line = Windows().FirstOrDefault(l => l.Contains("Office Connector Desktop") && !before.Contains(l));
                    // The first token of an xwininfo line is the window id; the trailing space
                    // keeps it from matching a longer id that starts with the same characters.
                    var window = line.Trim().Split(' ')[0] + " ";
                    // A window with a unique title is raised over the desktop window and must be
                    // on top before the second start.
                    cover = Start("xmessage", "-title " + coverTitle + " \"A window over the desktop\"");
                    for (var i = 0; i < 300 && !OnTop(coverTitle, window); i++) Thread.Sleep(100);
                    Assert.True(OnTop(coverTitle, window));

                    using (var second = Start("mono", desktop))
                    {
                        // The second copy must exit with code 0 within 60 s while the first keeps
                        // running, with its window now above the cover.
                        Assert.True(second.WaitForExit(60000));
                        Assert.Equal(0, second.ExitCode);
                    }
                    Assert.False(first.HasExited);
                    Assert.True(OnTop(window, coverTitle));
                }
                finally
                {
                    // Killed here so neither process outlives a failed assert.
                    if (!first.HasExited) first.Kill();
                    if (cover != null && !cover.HasExited) cover.Kill();
                }
            }
        }
        #endregion

        #region Welcome page, tutorials and support commands
        [Fact]
        public void WelcomeTab_ShowsTheWelcomePageAgainOnceForANewPageVersion()
        {
            var page = "<html><head><meta name=\"WelcomePageVersion\" content=\"7\"></head><body>Welcome</body></html>";
            using (new OptionsScope())
            using (var site = new WebSite(new Dictionary<string, string> { ["/products/officeconnector/welcome.php"] = page }))
            {
                var address = site.Address + "/products/officeconnector/welcome.php";
                // Stored version 6 and showing off: a served version 7 is newer.
                Registry.CurrentUser.CreateSubKey(OptionsKey).SetValue("WelcomePageVersion", "6");
                MySettings.ShowWelcomePage = false;
                // Constructing the page alone starts the version check on another thread; the loop
                // below waits up to 10 s for it.
                new WebTabPage("Welcome", new Bitmap(16, 16), "Welcome", Path.Combine(Bin, "welcome.htm"), address);
                for (var i = 0; i < 200 && Option("WelcomePageVersion") != "7"; i++) Thread.Sleep(50);
                Assert.Equal("7", Option("WelcomePageVersion"));
                Assert.True(MySettings.ShowWelcomePage);

                // The same version again turns showing off: the page shows once per new version.
                new WebTabPage("Welcome", new Bitmap(16, 16), "Welcome", Path.Combine(Bin, "welcome.htm"), address);
                for (var i = 0; i < 200 && MySettings.ShowWelcomePage; i++) Thread.Sleep(50);
                Assert.False(MySettings.ShowWelcomePage);

                // A page that cannot be had (offline) changes neither.
                new WebTabPage("Welcome", new Bitmap(16, 16), "Welcome", Path.Combine(Bin, "welcome.htm"), site.Address + "/missing.php");
                // A fixed wait, since a failed fetch changes nothing that could be waited on.
                Thread.Sleep(1000);
                Assert.Equal("7", Option("WelcomePageVersion"));
                Assert.False(MySettings.ShowWelcomePage);
                // The local pages the program shows while working offline stand beside it.
                Assert.True(File.Exists(Path.Combine(Bin, CommonConstants.WelcomePageLocal)));
                Assert.True(File.Exists(Path.Combine(Bin, CommonConstants.WelcomePageStarterLocal)));
            }
        }

        [Fact]
        public void TutorialsTab_ListsTheSitesTutorials_AndPlaysOnlyWebLinks()
        {
            // A blank line between entries is passed over.
            var movies = "\"Getting started\"=\"http://videos.example/watch.php?v=start&t=0\"\r\n\r\n"
                + "\"Refreshing\"=\"https://videos.example/watch.php?v=refresh\"\r\n"
                + "\"Old copy\"=\"file:///C:/videos/old.wmv\"\r\n";
            // A unique title, since the tab keeps preferences under a key named after it, deleted
            // at the end.
            var title = "Tutorials " + Guid.NewGuid().ToString("N");
            using (var site = new WebSite(new Dictionary<string, string> { ["/products/officeconnector/movies2.txt"] = movies }))
            using (new WebInfoScope(site.Address))
            using (var record = new ShellRecord())
            using (new UiDriver(f => f.GetType().Name == "NotificationBox", f => f.Close()))
            using (var form = new Form())
            {
                var tab = new TutorialTabPage(title, new Bitmap(16, 16), title);
                var tabs = new TabControl { Dock = DockStyle.Fill };
                tabs.TabPages.Add(tab);
                form.Controls.Add(tabs);
                form.Show();
                tab.LoadUI();
                var videos = (UserControl)Get(tab, "_ucTutorialVideos");
                var list = (StandardListView)Get(videos, "listTutorialVideos");
                // All three entries are listed, the blank line skipped; sorting makes the check
                // independent of list order.
                Assert.Equal(new[] { "Getting started", "Old copy", "Refreshing" }, list.Items.Cast<ListViewItem>().Select(i => i.Text).OrderBy(t => t));
                foreach (var name in new[] { "Old copy", "Getting started", "Refreshing" })
                {
                    list.SelectedItems.Clear();
                    list.Items.Cast<ListViewItem>().First(i => i.Text == name).Selected = true;
                    // Double-clicks each entry through its private handler; only the http and
                    // https links reach the shell, the file link does not.
                    Call(videos, "listTutorialVideos_DoubleClick", list, EventArgs.Empty);
                }
                Assert.Equal(new[] { "http://videos.example/watch.php?v=start&t=0", "https://videos.example/watch.php?v=refresh" }, record.Lines(2).OrderBy(l => l));
                tab.CloseUI();
            }
            Registry.CurrentUser.DeleteSubKeyTree(@"SOFTWARE\Event 1\Desktop\ReportFolders\" + title, false);
        }

        [Fact]
        public void SupportCommands_OpenTheLogTheWebSiteAndTheSupportPage()
        {
            InitializeApp();
            // The support commands are static methods on a type found by name in the settings
            // assembly.
            var commands = typeof(MySettings).Assembly.GetType("CommonSource.iCommonCommand");
            // Nothing listens on 8765: only the URLs handed to the shell are checked.
            using (new WebInfoScope("http://127.0.0.1:8765"))
            using (var record = new ShellRecord())
            {
                Call(commands, "OpenLog");
                Call(commands, "VisitWebsite");
                Call(commands, "VisitOnlineSupportPage");
                // Each opener runs in its own process, so the lines may come in any order.
                Assert.Equal(new[] { Log.FilePath, "http://127.0.0.1:8765", "http://127.0.0.1:8765/support/" }.OrderBy(l => l), record.Lines(3).OrderBy(l => l));
            }
        }

        [Fact]
        public void SupportCommands_MailTheDiagnosticsToTechnicalSupport()
        {
            InitializeApp();
            var commands = typeof(MySettings).Assembly.GetType("CommonSource.iCommonCommand");
            using (var folder = new TempFolder())
            {
                var mail = Path.Combine(folder.Path, "mail");
                var port = FreePort();
                // Python's aiosmtpd accepts mail on the free port, and its Mailbox handler stores
                // each message as a maildir under mail.
                var smtp = Process.Start(new ProcessStartInfo("/usr/bin/python3", "-m aiosmtpd -n -l 127.0.0.1:" + port + " -c aiosmtpd.handlers.Mailbox " + mail) { UseShellExecute = false });
                try
                {
                    // Waits up to 100 × 100 ms until the SMTP port accepts connections.
                    for (var i = 0; i < 100 && !zzListening(port); i++) Thread.Sleep(100);
                    // The SMTP port is given through the info file; the first handler fills and
                    // sends the mail dialog, the second answers No to the notification box that
                    // follows.
                    using (new WebInfoScope("http://127.0.0.1:8765", port))
                    using (new UiDriver(f => f.Text == "Email Technical Support", f =>
                    {
                        ((TextBox)Get(f, "txtFrom")).Text = "pat@customer.example";
                        ((TextBox)Get(f, "txtBody")).Text = "The budget will not refresh.";
                        ((Button)Get(f, "cmdSend")).PerformClick();
                    }))
                    using (new UiDriver(f => f.GetType().Name == "NotificationBox", f => UiDriver.Find<Button>(f, "cmdNo").PerformClick()))
                        Assert.Equal(ReturnCode.Success, (ReturnCode)Call(commands, "EmailTechnicalSupport"));
                    // A delivered message lands in the maildir's new folder; Single requires
                    // exactly one.
                    var message = File.ReadAllText(Directory.GetFiles(Path.Combine(mail, "new")).Single());
                    Assert.Contains("To: support@event1software.example", message);
                    Assert.Contains("The budget will not refresh.", message);
                    // The diagnostics must be attached as Attachments.zip.
                    Assert.Contains("filename=Attachments.zip", message);
                }
                finally { smtp.Kill(); }
            }
        }
        #endregion
    }
}
