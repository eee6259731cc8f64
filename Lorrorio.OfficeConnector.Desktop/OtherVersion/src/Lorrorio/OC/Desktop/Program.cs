/*
 * Starts the desktop application: it initializes the UI and core services, registers diagnostic
 * files from a COM object, builds the tab list and runs the main form with it. Tabs come in a
 * fixed order: welcome page, optional starter templates, the root reports folder, optional import
 * examples, every other reports subfolder, then tutorials. Builder helpers mostly log and rethrow,
 * and zzGetDesktopTabs turns any failure into a user message and a null result, which ends Main.
 * Preferences are adjusted while the tabs are built, before the main form exists.
 */
using System;
using System.Collections.Generic;
using System.Windows.Forms;
using Lorrorio.Core;
using Lorrorio.Core.Utility;
using CommonSource;
using Lorrorio.CoreUI;
using Common = Lorrorio.Common.Desktop;
using Lorrorio.Desktop;
using System.Runtime.InteropServices;
using System.IO;

namespace Lorrorio.OC.Desktop
{
    static class Program
    {
        /// <summary>
        /// The single-threaded apartment is needed for Windows Forms and for the COM object created
        /// during initialization.
        /// </summary>
        [STAThread]
        static void Main()
        {
            // When core initialization reports failure the program leaves before any window is
            // created.
            if (!zzInitializeApplication())
                return;

            List<DesktopTab> olDesktopTabs;
            
            try
            {
                olDesktopTabs = zzGetDesktopTabs(MainReportsFolder);

                // Null means zzGetDesktopTabs has already shown the error, so nothing more is
                // reported here.
                if (olDesktopTabs == null)
                    return;

                zzRunApplication(olDesktopTabs);
            }
            catch (DirectoryNotFoundException olException)
            {
                // The directory exception's own message is passed as the text shown to the user.
                Messaging.HandleUnexpected(olException.Message, olException);
            }
            catch (Exception e)
            {
                Messaging.HandleUnexpected(e);
            }
            // Reached after the main form closes or after an error was handled.
            Application.Exit();
        }

        private static void zzRunApplication(List<DesktopTab> aolTabs)
        {
            // Application.Run blocks until the main form closes.
            Application.Run(new Common.frmMain(new Common.DesktopArgs(aolTabs, Constants.WelcomePageTitle)));
        }

        private static string MainReportsFolder
        {
            // Common.Utilities.RootReportsFolder gets the Reports subfolder of the application
            // folder as its default.
            get { return Common.Utilities.RootReportsFolder(MainReportsFolderDefault); }
        }
        private static string MainReportsFolderDefault
        {
            get { return Path.Combine(Folders.System.Application, "Reports"); }
        }

        /// <summary>
        /// EnableVisualStyles and SetCompatibleTextRenderingDefault must run before any window is
        /// created; Windows Forms throws if the latter is called later.
        /// </summary>
        private static bool zzInitializeApplication()
        {
            Application.EnableVisualStyles();
            Application.SetCompatibleTextRenderingDefault(false);
            if (!CoreHelper.Initialize("OC2", "Sage 300 Construction and Real Estate Office Connector Desktop", "Office Connector Desktop"))
                return false;

            ///Get the diagnostic files
            zzGetOfficeConnectorDiagnosticFiles();

            return true;
        }
        /// <summary>
        /// Asks a COM object for a tab-separated list of support file paths and registers each path
        /// with App. Any failure is only logged, so startup goes on without the attachments. The
        /// COM reference is released in finally on both paths.
        /// </summary>
        private static void zzGetOfficeConnectorDiagnosticFiles()
        {
            dynamic olSmallObject = null;
            String svAttachmentsList = null;

            try
            {
                olSmallObject = Utility.OS.CreateComObject("E1OfficeConnector.e1SmallObject");
                svAttachmentsList = olSmallObject.TechSupportAttachments();
                // An empty list yields one empty entry; a null list throws here and is caught
                // below.
                foreach (String svPath in svAttachmentsList.Split(new char[] { '\t' }))
                {
                    App.AddDiagnosticFile(svPath);
                }
            }
            catch (Exception e)
            {
                // The list is logged as it stood, so it is null when the COM object could not be
                // created or the call failed.
                Log.Exception(e, "The Office Connector diagnostic files will not be attached to technical support emails", "attachmentsList", svAttachmentsList);
            }
            finally
            {
                if (olSmallObject != null)
                {
                    Marshal.ReleaseComObject(olSmallObject);
                }
            }
        }
        /// <summary>
        /// The order of Add calls is the order of the tabs. Any exception, including one rethrown
        /// by a helper for a single subfolder, is shown to the user and gives null, so the whole
        /// list is dropped.
        /// </summary>
        private static List<DesktopTab> zzGetDesktopTabs(string reportsFolderRoot)
        {
            try
            {
                List<DesktopTab> oaTabs = new List<DesktopTab>();

                ///Add the welcome page
                oaTabs.Add((DesktopTab)zzGetWelcomePage());

                // Null when the reports root has no Starter subfolder.
                Common.FolderTab olStarterTab = zzGetStartTab(reportsFolderRoot);
                if (olStarterTab != null)
                {
                    oaTabs.Add(olStarterTab);
                }

                // Add the files in the folder
                oaTabs.Add(zzFolder(new DirectoryInfo(reportsFolderRoot)));
                
                ///Add the ..\OCI\Examples folder
                Common.FolderTab ociExamplesFolderTab = zzGetOCIFolder();
                if (ociExamplesFolderTab != null)
                {
                    oaTabs.Add(ociExamplesFolderTab);
                }

                // Add the subfolders in the folder
                foreach (string directory in Directory.GetDirectories(reportsFolderRoot))
                {
                    DirectoryInfo olDirectory = new DirectoryInfo(directory);
                    // The starter folder already has its own tab with the template filter, so it
                    // is not added again as a plain folder.
                    if (olDirectory.Name == Constants.StarterTitle)
                        continue;

                    oaTabs.Add(zzFolder(olDirectory));
                }

                ///Add the tutorial page
                oaTabs.Add(zzGetTutorialPage());

                // Runs here, before the main form is created.
                zzSetDefaultTab();

                return oaTabs;
            }
            catch (Exception e)
            {
                Messaging.HandleUnexpected(e);
                return null;
            }
        }
        /// <summary>
        /// One tab per directory showing all files, titled with the directory name and tagged with
        /// its full path. Errors are logged and rethrown.
        /// </summary>
        private static Common.FolderTab zzFolder(DirectoryInfo olDirectory)
        {
            try
            {
                Common.FolderTab olFolder = new Common.FolderTab(olDirectory.Name,
                                                                 olDirectory,
                                                                 Constants.DefaultFileFilter,
                                                                 Lorrorio.OC.Desktop.Properties.Resources.STO_Excel_Resized,
                                                                 olDirectory.FullName);
                Log.Trace(olFolder.ToObjectArray);
                return olFolder;
            }
            catch (Exception e)
            {
                Log.Exception(e);
                throw;
            }
        }
        private static Common.FolderTab zzGetOCIFolder()
        {
            try
            {
                // Unlike the other builders, this one turns a missing folder or any exception into
                // null, so the import tab is simply left out.
                string ociFolder = Common.Utilities.RootReportsFolder(Folders.System.Root + @"\OCI\Examples\");
                Common.FolderTab olFolderTab = null;
                if (Directory.Exists(ociFolder))
                {
                    DirectoryInfo olDirectory = new DirectoryInfo(ociFolder);
                    olFolderTab = new Common.FolderTab("Import",
                                                       olDirectory,
                                                       Constants.DefaultFileFilter,
                                                       Lorrorio.OC.Desktop.Properties.Resources.splash,
                                                       olDirectory.FullName);
                }
                return olFolderTab;
            }
            catch (Exception e)
            {
                Log.Exception(e);
                return null;
            }
        }
        /// <summary>
        /// Uses the Starter subfolder of the reports root and shows only templates. Its tag is the
        /// title, not the path as for folder tabs.
        /// </summary>
        private static Common.FolderTab zzGetStartTab(string svReportsFolderFullName)
        {
            try
            {
                string olFolderName = Path.Combine(svReportsFolderFullName, Constants.StarterFolder);
                if (!Directory.Exists(olFolderName))
                {
                    return null;
                }

                DirectoryInfo olDirectory = new DirectoryInfo(olFolderName);
                string svStarterTitle = Constants.StarterTitle;
                Common.FolderTab olStarterTab = new Common.FolderTab(svStarterTitle,
                                                        olDirectory,
                                                        Constants.StarterFileFilter,
                                                        Lorrorio.OC.Desktop.Properties.Resources.STO_Excel_Resized,
                                                        svStarterTitle);
                Log.Trace(olStarterTab.ToObjectArray);
                return olStarterTab;
            }
            catch (Exception e)
            {
                Log.Exception(e);
                throw;
            }
        }
        /// <summary>
        /// True only when some argument equals the starter switch exactly. Element zero is the
        /// program path, so a length under 2 means no arguments were given.
        /// </summary>
        private static bool zzStarterVersion()
        {
            try
            {
                string[] aoArgs = Environment.GetCommandLineArgs();

                if (aoArgs.Length < 2)
                    return false;

                foreach (string olArg in aoArgs)
                {
                    if (olArg.Equals(Constants.StarterArgument))
                        return true;
                }

                return false;
            }
            catch (Exception e)
            {
                Log.Exception(e);
                throw;
            }

        }
        /// <summary>
        /// While ShowWelcomePage is set, the welcome tab becomes the last active tab and the flag
        /// is cleared; when it is false the stored last tab is left unchanged.
        /// </summary>
        private static void zzSetDefaultTab()
        {
            try
            {
                Common.cPreferences olPreferences = new Common.cPreferences();
                if (olPreferences.ShowWelcomePage)
                {
                    olPreferences.LastActiveTab = Constants.WelcomePageTitle;
                    olPreferences.ShowWelcomePage = false;
                }
            }
            catch (Exception e)
            {
                Log.Exception(e);
            }
        }
        private static void zzSetStarterTab()
        {
            try
            {
                Common.cPreferences olPreferences = new Common.cPreferences();
                olPreferences.LastActiveTab = Constants.StarterTitle;
            }
            catch (Exception e)
            {
                Log.Exception(e);
            }
        }
        private static DesktopTab zzGetTutorialPage()
        {
            try
            {
                string svTitle = Constants.TutorialTitle;
                // The title also serves as the tag.
                cTutorialTab oTab = new cTutorialTab(svTitle, Lorrorio.OC.Desktop.Properties.Resources.STO_Excel_Resized, svTitle);
                Log.Trace(oTab.ToObjectArray);
                return oTab;
            }
            catch (Exception e)
            {
                Log.Exception(e);
                throw;
            }
        }
        private static Common.WebpageTab zzGetWelcomePage()
        {
            try
            {
                // The local page is chosen first and handed to the tab with the online address.
                string svLocalPage = zzLocalPage();
                string svTitle = Constants.WelcomePageTitle;
                Common.WebpageTab oTab = new Common.WebpageTab(svTitle, 
                                                        Lorrorio.OC.Desktop.Properties.Resources.STO_Excel_Resized, 
                                                        svTitle, 
                                                        svLocalPage, 
                                                        Common.Utilities.CompanyAbsoltueUri(Constants.WelcomPageURL));
                Log.Trace(oTab.ToObjectArray);
                return oTab;
            }
            catch (Exception e)
            {
                Log.Exception(e);
                throw;
            }
        }
        /// <summary>
        /// Gives welcome.htm in the application folder, without checking that it exists. With
        /// -Starter, welcomestarter.htm is used only if that file exists; otherwise it stays
        /// welcome.htm.
        /// </summary>
        private static string zzLocalPage()
        {
            string svLocalPage;

            try
            {
                svLocalPage = Path.Combine(App.Path, Constants.WelcomePageLocal);

                if (zzStarterVersion())
                {
                    string svLocalPageStarter = Path.Combine(App.Path, Constants.WelcomePageStarterLocal);
                    if (File.Exists(svLocalPageStarter))
                    {
                        svLocalPage = svLocalPageStarter;
                    }
                }

                return svLocalPage;
            }
            catch (Exception e)
            {
                Log.Exception(e);
                throw;
            }
        }
    }
}
