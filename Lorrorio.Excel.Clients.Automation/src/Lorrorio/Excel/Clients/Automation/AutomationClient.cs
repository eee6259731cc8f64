/*
 * Drives a spreadsheet application over COM for one family of clients. Derived classes supply the
 * family name, the custom property name, the macro name and the ProgID, and the base constructor
 * prepares that family's add-ins. Each public member wraps a private implementation in trace
 * logging and turns failures into false, an empty string or a return code instead of throwing.
 * Template checks read document properties through DSOFile without starting the application.
 * Creating a workbook reuses a running Excel or starts, shows and equips a new one, then runs the
 * preset-connection macro before adding the workbook.
 */
using DSOFile;
using Lorrorio.AddInHelper.Excel;
using Lorrorio.Core;
using Lorrorio.Core.Utility;
using Lorrorio.Coreless;
using CompanyInfo = Lorrorio.Coreless.CompanyInfo;
using Lorrorio.CoreUI;
using System;
using System.IO;
using System.Runtime.InteropServices;

namespace Lorrorio.Excel.Clients.Automation
{
    #region Automation
    //-------------------------------------------------------------------------------------
    public abstract class AutomationClient
    {
        /// <summary>
        /// AppFamily is read by the base constructor, which runs before the derived constructor
        /// body, so an override must not depend on values assigned there.
        /// </summary>
        protected abstract string AppFamily { get; }
        protected abstract string ClientCWP { get; }
        protected abstract string PresetConnectionMethod { get; }
        protected abstract string ProgID { get; }

        public AutomationClient()
        {
            // Prepare the add-ins
            try
            {
                // A failure here is only logged, so the client is still constructed and later
                // calls proceed without prepared add-ins.
                ExcelAddInCollection.Prepare(AppFamily);
            }
            catch (Exception ex)
            {
                Lorrorio.Core.Log.Exception(ex,
                    "Operation", "Prepare Add-ins");
            }
        }

        //-------------------------------------------------------------------------------------
        public bool IsInstalled
        {
            get
            {
                Log.Trace("Start");
                bool retval = this.IsInstalledImplementation();
                Log.Trace("Return", retval);
                return retval;
            }
        }

        //-------------------------------------------------------------------------------------
        private bool IsInstalledImplementation()
        {
            try
            {
                // Installation is tested by creating an instance of the ProgID; any exception or a
                // null result means not installed.
                object excelApp = OS.CreateComObject(ProgID, true);
                if (excelApp == null)
                    return false;

                Log.Trace("ReleaseComObject", "test");
                // The test instance is released at once because only its creation matters.
                if (Marshal.IsComObject(excelApp))
                    Marshal.ReleaseComObject(excelApp);
                return true;
            }
            catch (Exception ex)
            {
                Log.Trace("Not installed because", ex.Message);
                return false;
            }
        }

        //-------------------------------------------------------------------------------------
        public string ReportsFolder
        {
            get
            {
                Log.Trace("Start");
                string retval = this.zzReportsFolder();
                Log.Trace("Return", retval);
                return retval;
            }
        }

        //-------------------------------------------------------------------------------------
        private string zzReportsFolder()
        {
            dynamic excelApp = null;
            try
            {
                excelApp = OS.CreateComObject(ProgID, true);
                // The late-bound property read fails at run time if the object lacks it, which
                // lands in the catch and yields an empty string.
                return excelApp.LaunchpadReportsFolder;
            }
            catch (Exception ex)
            {
                Log.Exception(ex);
                return string.Empty;
            }
            finally
            {
                // The finally releases the instance on both the success and the failure path.
                if (excelApp != null && Marshal.IsComObject(excelApp))
                {
                    Log.Trace("ReleaseComObject", "xlClient");
                    Marshal.ReleaseComObject(excelApp);
                }
            }
        }

        //-------------------------------------------------------------------------------------
        public bool IsValid(string fileName)
        {
            Log.Trace("fileName", fileName);
            bool retval = this.IsValidEx(fileName);
            Log.Trace("Return", retval);
            return retval;
        }

        //-------------------------------------------------------------------------------------
        private bool IsValidEx(string fileName)
        {
            try
            {
                // If the DSOFile COM class cannot be created, the exception escapes the inner try
                // and is caught by the outer handler.
                OleDocumentProperties documentProperties = new OleDocumentProperties();
                try
                {
                    // The extension is upper-cased so the match ignores case; "Report.xltx" gives
                    // ".xltx" and then "XLTX". A name with no extension makes Substring(1) throw,
                    // and a null name throws on ToUpper, and both return false through the inner
                    // catch.
                    string extension = Path.GetExtension(fileName).ToUpper().Substring(1);
                    if (extension == "XLT" || extension == "XLTX" || extension == "XLTM")
                    {
                        documentProperties.Open(fileName, true, dsoFileOpenOptions.dsoOptionDefault);

                        CustomProperty existingFile = documentProperties.CustomProperties[ClientCWP];
                        // Valid only when the custom property named by ClientCWP exists and
                        // converts to -1; any other value, including 1, counts as not valid.
                        return existingFile != null && Cast.ToInt(existingFile.Value) == -1;
                    }
                    else
                    {
                        Log.Trace("Unrecognized file extension");
                        return false;
                    }
                }
                catch (Exception ex)
                {
                    Log.Exception(ex);
                    return false;
                }
                finally
                {
                    // The properties object is released whether the check passed, failed or threw.
                    if (documentProperties != null && Marshal.IsComObject(documentProperties))
                    {
                        Log.Trace("ReleaseComObject", "existingFile");
                        Marshal.ReleaseComObject(documentProperties);
                    }
                }
            }
            catch (Exception ex)
            {
                Log.Exception(ex, "DSOFile may need to be installed.");
                return false;
            }
        }

        //-------------------------------------------------------------------------------------
        public int NewWorkbook(string fileName, string database, string userName, string password)
        {
            // The ReturnCode is cast to int for callers that take a plain number.
            return (int)this.zzNewWorkbook(fileName, database, userName, password);
        }
        private ReturnCode zzNewWorkbook(string fileName, string database, string userName, string password)
        {
            Log.Trace("fileName", fileName, "database", database, "userName", userName);
            dynamic excelApp = null;
            dynamic newWorkbook = null;
            try
            {
                // On failure excelApp stays null, so the finally skips releasing it.
                if (GetExcelInstance(out excelApp) != ReturnCode.Success)
                    return ReturnCode.Failure;

                Log.Trace("PresetConnectionMethod", "Visible", excelApp.Visible);
                // The macro gets the template path and credentials before the workbook is added,
                // so it has run by the time the workbook is created.
                excelApp.Run(PresetConnectionMethod, fileName, database, userName, password);

                // Create a workbook from the template
                Log.Trace("Add", fileName, "Visible", excelApp.Visible);
                // Adding with a file name creates a new workbook based on that template rather
                // than opening the template itself.
                newWorkbook = excelApp.Workbooks.Add(fileName);
                if (newWorkbook != null)
                    return ReturnCode.Success;
                else
                    return ReturnCode.Failure;
            }
            catch (Exception ex)
            {
                // The exception is logged without the password, and the code returned by
                // Log.Exception becomes the method's result.
                return Log.Exception(ex,
                    "fileName", fileName,
                    "database", database,
                    "userName", userName);
            }
            finally
            {
                // Force garbage collection and wait for finalizers to run
                GC.Collect();
                // Collecting first lets wrappers for intermediate COM objects never held in a
                // variable, such as the Workbooks collection, be finalized before the explicit
                // releases.
                GC.WaitForPendingFinalizers();

                if (newWorkbook != null && Marshal.IsComObject(newWorkbook))
                {
                    Log.Trace("ReleaseComObject", "newWorkbook");
                    Marshal.ReleaseComObject(newWorkbook);
                }

                // Releasing the reference does not close Excel, so the application and the new
                // workbook stay open for the user.
                if (excelApp != null && Marshal.IsComObject(excelApp))
                {
                    Log.Trace("ReleaseComObject", "excelApp", "Visible", excelApp.Visible);
                    Marshal.ReleaseComObject(excelApp);
                }
            }
        }

        //-------------------------------------------------------------------------------------
        private static void LoadAddIns(dynamic excelApp)
        {
            // Each add-in is tried on its own, so a missing or failing one does not stop the rest,
            // and they open in the order listed.
            Log.Trace("Loading  all " + Company.ShortName + " add-ins");
            LoadAddIn(excelApp, "OfficeConnectorImport.xla",
                Files.QualifyPath(CompanyInfo.Assemblies.AppRootAssemblies.OC.AppName + " Import", Company.ProgramFiles));
            LoadAddIn(excelApp, "OfficeConnector.xla",
                Files.QualifyPath(CompanyInfo.Assemblies.AppRootAssemblies.OC.AppName, Company.ProgramFiles));
            LoadAddIn(excelApp, "LR.xla",
                Files.QualifyPath(CompanyInfo.Assemblies.AppRootAssemblies.LR.AppName, Company.ProgramFiles));
            LoadAddIn(excelApp, "Excel 2016 QueryTable Fix.xlam",
                CompanyInfo.Assemblies.KnownAssemblies.CoreFolder);
        }

        //-------------------------------------------------------------------------------------
        /// <summary>
        ///    Open a new instance of Excel OR get the object pointer to a running instance.
        /// </summary>
        private static ReturnCode GetExcelInstance(out dynamic excelApp)
        {
            IntervalTracker tracker = new IntervalTracker();
            try
            {
                // If no instance is running this throws, and the catch starts a new one instead.
                excelApp = Microsoft.Office.Interop.Excel.Application.GetActiveObject();
                tracker.TraceTimeElapsed("Getting the existing Excel instance");
            }
            catch
            {
                try
                {
                    Log.Trace("Creating new Excel instance");
                    excelApp = OS.CreateComObject("Excel.Application", true);
                    tracker.TraceTimeElapsed("Getting a new Excel instance");
                }
                catch (Exception ex)
                {
                    excelApp = null;
                    // The out parameter must be assigned on every path, so it is set to null
                    // before the logged failure code is returned.
                    return Log.Exception(ex);
                }

                // Only a newly started instance is shown and given add-ins; a running one is used
                // as it is. These calls sit outside the inner try, so their exceptions reach the
                // caller's catch.
                ShowExcel(excelApp);
                LoadAddIns(excelApp);
            }

            return ReturnCode.Success;
        }

        private static void ShowExcel(dynamic excelApp)
        {
            Log.Trace("Making Excel visible and under user control with the focus");
            excelApp.Visible = true; // show
            excelApp.UserControl = true; // give editing control to the user

            // The window handle is read as a number and wrapped in an IntPtr for the foreground
            // call.
            IntPtr excelWindow = new IntPtr(Cast.ToInt(excelApp.Hwnd));
            Lorrorio.CoreUI.Window.SetForegroundWindow(excelWindow, 2); // bring the Excel instance to the front of the user's view

            Log.Trace("Visible", excelApp.Visible, "UserControl", excelApp.UserControl);
        }

        private static ReturnCode LoadAddIn(dynamic excelApp, string addInName, string folder)
        {
            try
            {
                IntervalTracker tracker = new IntervalTracker();
                // The returned action, "Skip" or "Load", also labels the timing entry.
                string action = LoadIfExists(excelApp, addInName, folder);
                Log.Trace("action", action, "addInName", addInName, "folder", folder);
                tracker.TraceTimeElapsed(action, "addInName", addInName, "folder", folder);
                return ReturnCode.Success;
            }
            catch (Exception ex)
            {
                // Errors become a logged return code, so the caller's loop over add-ins carries
                // on.
                return Log.Exception(ex,
                    "addInName", addInName,
                    "folder", folder);
            }
        }

        private static string LoadIfExists(dynamic excelApp, string addInName, string folder)
        {
            string addIn = Files.QualifyPath(addInName, folder);
            // A missing file is a normal skip, not an error.
            if (!File.Exists(addIn))
                return "Skip";

            // An add-in is loaded by opening its file as a workbook in the given instance.
            excelApp.Workbooks.Open(addIn);
            return "Load";
        }
    }
    #endregion Automation
}
