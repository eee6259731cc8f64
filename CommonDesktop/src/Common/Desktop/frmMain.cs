using System;
using System.Collections.Generic;
using System.Drawing;
using System.Windows.Forms;
using CommonSource;
using Lorrorio.Core;
using Lorrorio.CoreUI;

namespace Lorrorio.Common.Desktop
{
    /// <summary>
    /// The desktop's main window: one tab per DesktopTabPage it is given, each loaded the first
    /// time it is selected and, once loaded, closed with the window. The window position, the last active tab and
    /// the window handle are kept in MySettings.
    /// </summary>
    public class frmMain : Form
    {
        readonly frmMainArgs mArgs;
        readonly HashSet<DesktopTabPage> mLoadedTabs = new HashSet<DesktopTabPage>();
        TabControl tabMain;

        /// <summary>
        /// The handle stored by the instance that ran last, read by a second instance to bring the
        /// first one forward.
        /// </summary>
        public static IntPtr PreviousWindowHandle => MySettings.MainWindowHandle;

        public frmMain(frmMainArgs args)
        {
            mArgs = args;
            InitializeComponent();
            foreach (var tab in args.TabPages)
            {
                if (tab is FolderTabPage folderTab) folderTab.Remove += FolderTab_Remove;
                tabMain.TabPages.Add(tab);
            }
            StartPosition = FormStartPosition.Manual;
            Bounds = new Rectangle(MySettings.StartPositionLeft, MySettings.StartPositionTop, MySettings.WindowWidth, MySettings.WindowHeight);
        }

        #region Tabs
        /// <summary>
        /// The last active tab, or on a first run the welcome tab, else the first one.
        /// </summary>
        protected override void OnShown(EventArgs e)
        {
            base.OnShown(e);
            MySettings.MainWindowHandle = Handle;
            var tab = tabMain.TabPages[MySettings.LastActiveTab ?? mArgs.WelcomeCaption] ?? tabMain.SelectedTab;
            if (tab == tabMain.SelectedTab) ActivateTab(tab as DesktopTabPage);
            else tabMain.SelectedTab = tab;
        }

        void tabMain_SelectedIndexChanged(object sender, EventArgs e)
        {
            ActivateTab(tabMain.SelectedTab as DesktopTabPage);
        }

        void ActivateTab(DesktopTabPage tab)
        {
            if (tab == null) return;
            try
            {
                if (mLoadedTabs.Add(tab))
                {
                    // The page loads hidden behind the splash, where it is not laid out: it gets
                    // the tab's size first, so what it scrolls into view is in view once shown.
                    foreach (Control control in tab.Controls) control.Size = tab.ClientSize;
                    tab.LoadUI();
                }
                tab.SetFocus();
            }
            catch (Exception ex) { Messaging.HandleUnexpected(ex, "tab", tab.Name); }
        }

        /// <summary>
        /// Raised from the folder watcher's thread once the tab's folder is gone.
        /// </summary>
        void FolderTab_Remove(object sender, EventArgs e)
        {
            BeginInvoke(new MethodInvoker(() => tabMain.TabPages.Remove((TabPage)sender)));
        }

        FolderTabPage SelectedFolderTab => tabMain.SelectedTab as FolderTabPage;
        #endregion

        #region Closing
        protected override void OnFormClosing(FormClosingEventArgs e)
        {
            foreach (var tab in mLoadedTabs)
            {
                try { tab.CloseUI(); }
                catch (Exception ex) { Log.Exception(ex, "tab", tab.Name); }
            }
            if (tabMain.SelectedTab != null) MySettings.LastActiveTab = tabMain.SelectedTab.Name;
            var bounds = WindowState == FormWindowState.Normal ? Bounds : RestoreBounds;
            MySettings.StartPositionLeft = bounds.Left;
            MySettings.StartPositionTop = bounds.Top;
            MySettings.WindowWidth = bounds.Width;
            MySettings.WindowHeight = bounds.Height;
            base.OnFormClosing(e);
        }
        #endregion

        #region Menu
        static ToolStripMenuItem NewMenuItem(string text, Keys keys, Action action)
        {
            return new ToolStripMenuItem(text, null, (s, e) => action()) { ShortcutKeys = keys };
        }

        void InitializeComponent()
        {
            tabMain = new TabControl { Dock = DockStyle.Fill, Name = "tabMain" };
            tabMain.SelectedIndexChanged += tabMain_SelectedIndexChanged;

            var mnuFile = new ToolStripMenuItem("&File");
            mnuFile.DropDownItems.AddRange(new ToolStripItem[] {
                NewMenuItem("&Open file", Keys.Control | Keys.O, () => SelectedFolderTab?.OpenSelectedFile()),
                NewMenuItem("&Find", Keys.Control | Keys.F, () => SelectedFolderTab?.SetFocusToFilterText()),
                new ToolStripSeparator(),
                NewMenuItem("E&xit", Keys.None, Close) });
            var mnuHelp = new ToolStripMenuItem("&Help");
            mnuHelp.DropDownItems.AddRange(new ToolStripItem[] {
                NewMenuItem("View &log", Keys.None, () => iCommonCommand.OpenLog()),
                NewMenuItem("&Email technical support", Keys.None, () => iCommonCommand.EmailTechnicalSupport()),
                NewMenuItem("Join online &meeting", Keys.None, () => iCommonCommand.JoinOnlineMeeting()),
                NewMenuItem("En&vironment report", Keys.None, iCommonCommand.ViewEnvironmentReport),
                new ToolStripSeparator(),
                NewMenuItem("Online &support page", Keys.None, () => iCommonCommand.VisitOnlineSupportPage()),
                NewMenuItem("&Website", Keys.None, () => iCommonCommand.VisitWebsite()) });
            var menuMain = new MenuStrip { Name = "menuMain" };
            menuMain.Items.AddRange(new ToolStripItem[] { mnuFile, mnuHelp });

            Controls.Add(tabMain);
            Controls.Add(menuMain);
            MainMenuStrip = menuMain;
            Name = "frmMain";
            Text = App.LongTitle;
            Icon = Company.Icon();
        }
        #endregion
    }
}
