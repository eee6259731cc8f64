/*
 * Runs the desktop's main window after building its tabs. Run checks the reports folder, registers
 * the environment report factory and starts the message loop with frmMain. zzGetDesktopTabs
 * assembles the tabs in a fixed order, then zzSetDefaultTab stores in settings which tab title
 * should be active. Tab builders that fail log and rethrow, except the Import folder, which is
 * simply left out.
 */
using CommonSource;

using Lorrorio.Common.Desktop;
using Lorrorio.Core;
using Lorrorio.Core.Folders;
using Lorrorio.Core.Utility;
using Lorrorio.CoreUI;
using System;
using System.Collections.Generic;
using System.Diagnostics;
using System.IO;
using System.Windows.Forms;

namespace Lorrorio.OC.Desktop
{
  internal static class Program
  {
    #region Fields
    /// <summary>
    /// Read once when the class is first used, so a settings change later in this run is not seen
    /// here.
    /// </summary>
    static string ReportsFolder { get; set; } = Common.Desktop.MySettings.ReportsFolder;
    #endregion

    #region Properties
    internal static IntPtr PreviousWindowHandle => frmMain.PreviousWindowHandle;
    #endregion

    #region Methods
    /// <summary>
    /// Application.Run blocks until the main window closes, so this returns only when the program
    /// is ending. Exceptions from setup or from the loop go to Messaging.HandleUnexpected rather
    /// than escaping.
    /// </summary>
    internal static void Run()
    {
      try
      {
        // Report folder is required to run
        if (!Directory.Exists(ReportsFolder))
          Messaging.HandleUnexpected("The reports folder '" + ReportsFolder + "' is not accessible.", new DirectoryNotFoundException("Unable to find the report folder '" + ReportsFolder + "'" + Str.NewParagraph + "You may need to re-assign the system folder or re-run the installer."));

        // The Help menu's environment report and the diagnostics email are made from this report.
        App.GenerateEnvironmentReport = () => new Core.Reporting.EnvironmentReport();

        // Show main window
        Application.Run(new frmMain(new frmMainArgs(zzGetDesktopTabs(), CommonConstants.WelcomePageTitle)));
      }
      catch (DirectoryNotFoundException ex) { Messaging.HandleUnexpected("The reports folder '" + ReportsFolder + "' is not accessible.", ex); }
      catch (Exception ex) { Messaging.HandleUnexpected(ex); }
    }
    #endregion

    #region Get
    /// <summary>
    /// Order in the returned list: Welcome, Starter when present, the reports folder itself, Import
    /// when present, one tab per readable subfolder, then Tutorials. Any exception is logged and
    /// rethrown to Run.
    /// </summary>
    static List<DesktopTabPage> zzGetDesktopTabs()
    {
      try
      {
        Log.Trace("ReportsFolder", ReportsFolder);
        var lvTabs = new List<DesktopTabPage>();

        lvTabs.Add(zzGetWelcomePage());
        var loStart = zzGetStartTab();
        if (loStart != null) lvTabs.Add(loStart);
        // A null or unreadable reports folder skips both its own tab and all its subfolder tabs.
        var lvExists = ReportsFolder != null && Core.Folders.Folder.CanReadDirectory(ReportsFolder) == ReturnCode.Ok;
        if (lvExists) lvTabs.Add(zzFolder(new DirectoryInfo(ReportsFolder)));
        var loOCIFolder = zzGetOCIFolder();
        if (loOCIFolder != null) lvTabs.Add(loOCIFolder);

        // With custom folders
        if (lvExists)
        {
          var lvSubDirectories = Directory.GetDirectories(ReportsFolder);
          foreach (var ivName in lvSubDirectories)
          {
            var loDirectory = new DirectoryInfo(ivName);
            // A subfolder whose trimmed name compares equal to Starter is left out. That way only
            // the tab from the application's Starter folder carries the title zzSetStarterTab
            // stores as the active tab.
            if ((Core.Folders.Folder.CanReadDirectory(ivName) == ReturnCode.Ok)
              && (Str.IsNotEqual(loDirectory.Name.Trim(), Constants.StarterTitle)))
              lvTabs.Add(zzFolder(loDirectory));
          }
        }
        lvTabs.Add(zzGetTutorialPage());

        // Only writes settings and does not read the tab list.
        zzSetDefaultTab();

        return lvTabs;
      }
      catch (Exception ex)
      {
        Log.Exception(ex);
        throw;
      }
    }

    static FolderTabPage zzFolder(DirectoryInfo olDirectory)
    {
      try
      {
        var loTab = new FolderTabPage(olDirectory.Name, olDirectory, CommonConstants.DefaultFileFilter, Properties.Resources.STO_Excel_Resized, olDirectory.FullName);
        Log.Trace(loTab.MemberState);
        return loTab;
      }
      catch (Exception ex)
      {
        Log.Exception(ex);
        throw;
      }
    }

    static FolderTabPage zzGetOCIFolder()
    {
      try
      {
        // The OCI examples folder is looked up under the system root. Any failure here returns
        // null, so a missing or broken Import folder never stops startup.
        var lvFolder = Common.Desktop.MySettings.DefaultReportsFolder(Constants.OCIFolder, Core.Folders.System.Root);
        FolderTabPage loTab = null;
        if (Core.Folders.Folder.CanReadDirectory(lvFolder) == ReturnCode.Ok)
        {
          var lo = new DirectoryInfo(lvFolder);
          loTab = new FolderTabPage("Import", lo, CommonConstants.DefaultFileFilter, Properties.Resources.splash, lo.FullName);
        }
        return loTab;
      }
      catch (Exception ex) { Log.Exception(ex); return null; }
    }

    /// <summary>
    /// Looks for a Starter folder beside the application and lists files matching *.xlt*, such as
    /// .xlt and .xltx. Returns null when the folder is absent or unreadable.
    /// </summary>
    static FolderTabPage zzGetStartTab()
    {
      try
      {
        var lvStarter = Path.Combine(App.Path, Constants.StarterFolder);

        if (Directory.Exists(lvStarter) && Core.Folders.Folder.CanReadDirectory(lvStarter) == ReturnCode.Ok)
        {
          var lo = new DirectoryInfo(lvStarter);
          var loTab = new FolderTabPage(Constants.StarterTitle, lo, Constants.StarterFileFilter, Properties.Resources.STO_Excel_Resized, Constants.StarterTitle);
          Log.Trace(loTab.MemberState);
          return loTab;
        }
        return null;
      }
      catch (Exception ex) { Log.Exception(ex); throw; }
    }

    /// <summary>
    /// Argument 0 is the program path, so fewer than two entries means no switches were given.
    /// Example: app.exe -Starter returns true, and app.exe alone returns false.
    /// </summary>
    static bool zzStarterVersion()
    {
      try
      {
        var lvArgs = Environment.GetCommandLineArgs();

        if (lvArgs.Length < 2) return false;

        foreach (var ivArg in lvArgs)
        {
          if (Str.IsEqual(ivArg, Constants.StarterArgument))
            return true;
        }
        return false;
      }
      catch (Exception ex) { Log.Exception(ex); throw; }
    }

    /// <summary>
    /// The welcome flag wins: on its first showing, Welcome is stored as the last active tab and
    /// the flag is cleared, so the next launch falls through to the -Starter check. Errors are
    /// logged only.
    /// </summary>
    private static void zzSetDefaultTab()
    {
      try
      {
        if (Common.Desktop.MySettings.ShowWelcomePage)
        {
          Common.Desktop.MySettings.LastActiveTab = CommonConstants.WelcomePageTitle;
          Common.Desktop.MySettings.ShowWelcomePage = false;
        }
        else if (zzStarterVersion())
          zzSetStarterTab();
      }
      catch (Exception ex) { Log.Exception(ex); }
    }

    static void zzSetStarterTab()
    {
      try
      {
        Common.Desktop.MySettings.LastActiveTab = Constants.StarterTitle;
      }
      catch (Exception ex) { Log.Exception(ex); }
    }

    static TutorialTabPage zzGetTutorialPage()
    {
      try
      {
        var lvTitle = Constants.TutorialTitle;
        var loTab = new TutorialTabPage(lvTitle, Properties.Resources.STO_Excel_Resized, lvTitle);
        Log.Trace(loTab.MemberState);
        return loTab;
      }
      catch (Exception ex) { Log.Exception(ex); throw; }
    }

    static WebTabPage zzGetWelcomePage()
    {
      try
      {
        var lvFile = zzLocalPage();
        var lvTitle = CommonConstants.WelcomePageTitle;
        var loTab = new WebTabPage(lvTitle, Properties.Resources.STO_Excel_Resized, lvTitle, lvFile, iOC.WelcomePageURL);
        Log.Trace(loTab.MemberState);
        return loTab;
      }
      catch (Exception ex) { Log.Exception(ex); throw; }
    }

    /// <summary>
    /// Uses the starter welcome file only when launched with -Starter and that file exists beside
    /// the application. Otherwise it returns the normal local welcome path, whether or not that
    /// file exists.
    /// </summary>
    static string zzLocalPage()
    {
      try
      {
        var lvFile = Path.Combine(App.Path, CommonConstants.WelcomePageLocal);
        if (!zzStarterVersion()) return lvFile;

        var lvStarterFile = Path.Combine(App.Path, CommonConstants.WelcomePageStarterLocal);
        return File.Exists(lvStarterFile) ? lvStarterFile : lvFile;
      }
      catch (Exception ex) { Log.Exception(ex); throw; }
    }
    #endregion

  }

}
