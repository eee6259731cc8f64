using System;
using System.Collections.Generic;
using System.Diagnostics;
using System.IO;
using System.Linq;
using System.Threading;
using System.Windows.Forms;
using Lorrorio.Common.FunctionSelector;
using Lorrorio.Core;
using Lorrorio.Core.Utility;
using Xunit;

namespace Lorrorio.Tests
{
    /// <summary>
    /// The Function Selector as an add-in calls it. xmlFunctions.xml comes from a web server on
    /// 127.0.0.1 serving examples/function-selector/site, named by the common setting the class reads.
    /// </summary>
    public class FunctionSelectorTests : IClassFixture<FunctionSelectorTests.WebServer>
    {
        public class WebServer : IDisposable
        {
            readonly Process mServer;
            public readonly string Site = Path.GetFullPath(Path.Combine(AppDomain.CurrentDomain.BaseDirectory, "..", "examples", "function-selector", "site"));
            public int Requests;

            public WebServer()
            {
                // The runner gives no entry assembly, as Excel does; App then looks for %windir%, which mono does not set.
                if (Environment.GetEnvironmentVariable("windir") == null) Environment.SetEnvironmentVariable("windir", @"C:\Windows");
                mServer = Process.Start(new ProcessStartInfo("python3", "-u -m http.server 0 --bind 127.0.0.1 -d \"" + Site + "\"") { UseShellExecute = false, RedirectStandardOutput = true, RedirectStandardError = true });
                mServer.ErrorDataReceived += (s, e) => { if (e.Data != null && e.Data.Contains("GET /xmlfunctions.xml")) Interlocked.Increment(ref Requests); };
                mServer.BeginErrorReadLine();
                var port = System.Text.RegularExpressions.Regex.Match(mServer.StandardOutput.ReadLine(), @"port (\d+)").Groups[1].Value;
                CommonConfig.Set("XMLFunctionsWebpage", "http://127.0.0.1:" + port + "/xmlfunctions.xml");
            }

            /// <summary>
            /// Waits until the list has been fetched that many times and the downloads have written it: a
            /// background download finishes through the message loop, as it does in the add-in's host.
            /// </summary>
            public void Settle(int requests)
            {
                var temp = Path.Combine(Core.Folders.AppData.Temp, "xmlFunctions.xml");
                for (int i = 0; i < 100 && (Requests < requests || File.Exists(temp)); i++) { Application.DoEvents(); Thread.Sleep(50); }
                for (int i = 0; i < 5; i++) { Application.DoEvents(); Thread.Sleep(20); }
            }

            public void Dispose() { mServer.Kill(); }
        }

        readonly WebServer mWeb;
        static readonly string XmlFile = Files.QualifyPath("xmlFunctions.xml", Core.Folders.System.Root);

        public FunctionSelectorTests(WebServer web)
        {
            mWeb = web;
            // Mono's WindowsFormsSynchronizationContext posts through one control, made on the first thread that used
            // it; the runner may run this class on another thread, whose message loop then has to run the completions.
            var marshal = new Control();
            marshal.CreateControl();
            typeof(WindowsFormsSynchronizationContext).GetField("invoke_control", System.Reflection.BindingFlags.NonPublic | System.Reflection.BindingFlags.Static).SetValue(null, marshal);
        }

        /// <summary>
        /// Opens the selector for the add-ins and hands its dialog, once shown and filled, to the action.
        /// Windows still open after 10 s (a message box the action did not expect) are closed.
        /// </summary>
        static IFunction Select(epdmAddIns addIns, Action<Form, TreeView> action)
        {
            var before = Application.OpenForms.Cast<Form>().ToArray();
            using (var watchdog = new System.Windows.Forms.Timer { Interval = 10000 })
            using (new UiDriver(f => f.GetType().Name == "frmMain", f =>
            {
                var tree = UiDriver.Find<TreeView>(f, "trvFunctions");
                for (int i = 0; i < 100 && tree.SelectedNode == null; i++) { Application.DoEvents(); Thread.Sleep(20); }
                action(f, tree);
            }))
            {
                watchdog.Tick += (s, e) => { foreach (var f in Application.OpenForms.Cast<Form>().Except(before).Reverse().ToArray()) f.Close(); };
                watchdog.Start();
                return new WorkbookFunctionSelector().GetFunction(addIns, "Tests");
            }
        }

        static TreeNode Node(TreeView tree, string name)
        {
            return tree.Nodes.Cast<TreeNode>().SelectMany(c => c.Nodes.Cast<TreeNode>()).Single(n => n.Text == name);
        }

        static void Click(Form form, string button) { UiDriver.Find<Button>(form, button).PerformClick(); }

        [Fact]
        public void Dialog_ShowsTheAddInsCategoryTreeWithHelpBeside_AndInsertReturnsTheFunction()
        {
            // Mono's WebBrowser shows nothing, so the page asked of it is read from the trace.
            var traced = new List<string>();
            EventHandler<StringEventArgs> listener = (s, e) => { lock (traced) traced.Add(e.Text); };
            string[] categories = null;
            bool beside = false;
            bool tracing = State.IsTracing;
            State.IsTracing = true;
            Log.AfterWriteEntry += listener;
            IFunction function;
            try
            {
                function = Select(epdmAddIns.OC2 | epdmAddIns.OCI, (form, tree) =>
                {
                    categories = tree.Nodes.Cast<TreeNode>().Select(c => c.Text + ":" + string.Join(",", c.Nodes.Cast<TreeNode>().Select(n => n.Text))).ToArray();
                    var browser = UiDriver.Find<WebBrowser>(form, "webBrowser");
                    beside = browser.Visible && form.PointToClient(browser.Parent.PointToScreen(browser.Location)).X >= form.PointToClient(tree.Parent.PointToScreen(tree.Location)).X + tree.Width;
                    tree.SelectedNode = Node(tree, "OCJobCost");
                    Click(form, "btnInsert");
                });
            }
            finally
            {
                Log.AfterWriteEntry -= listener;
                State.IsTracing = tracing;
            }
            Assert.Equal(new[] { "Accounts:OCBalance,OCBudget", "Import:OCIBatch", "Jobs:OCJobCost" }, categories);
            Assert.True(beside);
            Assert.Contains(traced, t => t.Contains("Webpage=\"http://127.0.0.1:8737/help/OCJobCost.html?contentonly=1\""));
            Assert.Equal(new object[] { "OCJobCost", "OC2", "2.6", "=OCJobCost(Job, CostCode, Category)", true },
                         new object[] { function.Name, function.AddInProduct, function.MinVersion, function.Formula, function.ShowExcelFunctionWizard });
        }

        [Fact]
        public void Cancel_ReturnsNull()
        {
            Assert.Null(Select(epdmAddIns.LR, (form, tree) => Click(form, "btnCancel")));
        }

        [Fact]
        public void LastSelectionAndWindowPosition_AreKeptForTheNextCall()
        {
            var moved = new System.Drawing.Point(137, 91);
            Select(epdmAddIns.OC2, (form, tree) => { tree.SelectedNode = Node(tree, "OCBudget"); form.Location = moved; Click(form, "btnCancel"); });
            string shown = null;
            var at = System.Drawing.Point.Empty;
            var function = Select(epdmAddIns.OC2, (form, tree) => { shown = tree.SelectedNode.Text; at = form.Location; Click(form, "btnInsert"); });
            Assert.Equal("OCBudget", shown);
            Assert.Equal("OCBudget", function.Name);
            Assert.Equal(moved, at);
        }

        [Fact]
        public void List_IsRefreshedOnceADay_AfterShowing_AndDownloadedWhenMissing()
        {
            var served = File.ReadAllText(Path.Combine(mWeb.Site, "xmlfunctions.xml"));
            var old = served.Replace("LRDate", "LRPeriod");
            mWeb.Settle(0);
            int requests = mWeb.Requests;

            // Yesterday's list is still shown, then replaced in the background.
            File.WriteAllText(XmlFile, old);
            File.SetLastWriteTime(XmlFile, DateTime.Now.AddDays(-1));
            Assert.Equal("LRPeriod", Select(epdmAddIns.LR, (form, tree) => Click(form, "btnInsert")).Name);
            mWeb.Settle(requests + 1);
            // The download is written to the list's file through the message loop after the server has answered.
            for (int i = 0; i < 100 && File.ReadAllText(XmlFile) != served; i++) { Application.DoEvents(); Thread.Sleep(50); }
            Assert.Equal(served, File.ReadAllText(XmlFile));

            // A list written today is left as it is.
            File.WriteAllText(XmlFile, old);
            Select(epdmAddIns.LR, (form, tree) => Click(form, "btnCancel"));
            mWeb.Settle(requests + 1);
            Assert.Equal(requests + 1, mWeb.Requests);
            Assert.Equal(old, File.ReadAllText(XmlFile));

            // A missing list is fetched before the dialog opens.
            File.Delete(XmlFile);
            Assert.Equal("LRDate", Select(epdmAddIns.LR, (form, tree) => Click(form, "btnInsert")).Name);
            Assert.Equal(served, File.ReadAllText(XmlFile));
            mWeb.Settle(requests + 3);
        }
    }
}
