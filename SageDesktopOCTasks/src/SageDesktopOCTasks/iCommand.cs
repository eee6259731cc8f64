/*
 * Registers or removes a group of desktop task shortcuts through a COM registrar. RunProgram reads
 * the -s switch into State.SuppressUI, then zzGetAction sets the static action from the -u switch
 * or, when UI is allowed, from a dialog, and only a Successful result lets zzAddEvent1Tasks run.
 * That step first regenerates an XML task file in the common application data folder, listing an
 * about web link, a launcher shortcut and one shortcut per report template. If that succeeds, it
 * calls RegisterTasks with the file, or UnRegisterTasks with only the group name.
 */
using System;
using System.Xml;
using CommonSource;
using Lorrorio.Core;
using Lorrorio.CoreUI;
using System.IO;
using System.Reflection;
using System.Security;
using System.Windows.Forms;
using Lorrorio.Paris;
using Microsoft.VisualBasic;
using Lorrorio.Core.Folders;
using Lorrorio.Core.Utility;
using Utility = Lorrorio.Core.Utility;

namespace SageDesktopOCTasks
{
    internal static class iCommand
    {
        private const string spcOCTaskFile = "OCTasks.xml";
        private const string spcOCTemplateFolder = @"Reports\Starter";
        /// <summary>
        /// This group name is passed to both RegisterTasks and UnRegisterTasks, so both actions
        /// address the same group.
        /// </summary>
        private const string spcTaskGroup = @"Excel-Based Reporting - Office Connector";
        private const string spcTaskItemOCAboutCaption = @"About Office Connector";
        private const string spcTaskItemOCAboutID = @"6F8531DA-E52C-4EB1-878E-826E0595C0F2";
        private const string spcTaskItemOCLPCaption = @"Launch Pad";
        private const string spcTaskItemOCLPID = @"1CCCEE58-7D78-4866-A1F7-A2B54AF98CDC";
        //********************************************************
        public const string spcTaskItemXLTIDPrefix = @"[E1OC]";
        //********************************************/***********

        private static TaskAction action = TaskAction.Create;

        //********************************************
        [STAThread]
        public static void RunProgram()
        {
            try
            {
                // The -s switch is read first because zzGetAction skips its dialog when SuppressUI
                // is set.
                State.SuppressUI = zzCommandLineSwitch("-s");

                // zzGetAction must run first because it sets the static action field that
                // zzAddEvent1Tasks reads; a Cancel or error code stops here.
                if (zzGetAction() == ReturnCode.Successful) {
                    Log.Trace("Proceeding to build the task file and send it to Sage");
                    zzAddEvent1Tasks();
                }
            }
            catch (Exception e)
            {
                Messaging.HandleUnexpected(e);
            }
        }

        //**************************************************
        private static ReturnCode zzAddEvent1Tasks()
        {
            string slFile = "";

            try
            {
                // The task file is rebuilt even for Remove, and any non-success result aborts with
                // Unexpected before the registrar is created.
                if (CreateTaskFile(ref slFile) != ReturnCode.Successful) return ReturnCode.Unexpected;

                // If the COM object cannot be created, GetDesktopRegistrar rethrows and the catch
                // below turns the exception into a return code.
                dynamic oRegistrar = GetDesktopRegistrar();
                string slVerb;

                if (action == TaskAction.Remove) {
                    Log.Information("UnRegisterTasks");
                    // Methods are found by name through reflection; Remove passes only the group
                    // name, while Create below also passes the task file path and the developer
                    // key.
                    MethodInfo x = oRegistrar.GetType().GetMethod(@"UnRegisterTasks");
                    x.Invoke(oRegistrar, new object[] {spcTaskGroup});
                }
                else {
                    Log.Information("Registering Tasks");
                    MethodInfo x = oRegistrar.GetType().GetMethod(@"RegisterTasks");
                    x.Invoke(oRegistrar, new object[] {spcTaskGroup, slFile, zzSageDeveloperKey()});
                }

                // Create gives "added to" and Remove gives "removed from"; the audit message joins
                // this with App.ShortTitle.
                slVerb = (action == TaskAction.Create ? "added to" : "removed from");
                Messaging.AuditMessage(App.ShortTitle + " has been " + slVerb + " the Sage Desktop.");
                return ReturnCode.Successful;
            }
            catch (Exception e)
            {
                return Messaging.HandleUnexpected(e, "slFile", slFile);
            }
        }

        //*********************************************************
        private static object GetDesktopRegistrar()
        {
            try
            {
                Log.Trace("Creating object Sage.Desktop.DesktopRegistrar");
                // Creates the registrar by ProgID, then reads its TaskRegistrar property through
                // reflection; the value of that property, not the outer object, is what
                // zzAddEvent1Tasks calls.
                dynamic oSDT = Utility.OS.CreateComObject(@"Sage.Desktop.DesktopRegistrar", true);
                PropertyInfo pi = oSDT.GetType().GetProperty("TaskRegistrar");

                return pi.GetValue(oSDT, null);
            }
            catch (Exception e)
            {
                // The exception is logged here and rethrown with a bare throw, so the caller's
                // handler receives the original exception and stack.
                Log.Exception(e);
                throw;
            }
        }

        //********************************************************************
        private static bool zzCommandLineSwitch(string svSwitch)
        {
            // GetCommandLineArgs puts the program path first, so the joined string given to
            // ExtractParam includes it.
            string[] args = Environment.GetCommandLineArgs();

            Log.Trace("svSwitch", svSwitch, "args", string.Join(" ", args));

            bool svResult = false;
            Utility.Str.ExtractParam(string.Join(" ", args), svSwitch, " ", ref svResult);
            return svResult;
        }

        //*******************************************************
        private static ReturnCode CreateTaskFile(ref string filePath)
        {
            try
            {
                string slFolder = Lorrorio.Core.Folders.AppData.Application(Lorrorio.Core.Folders.AppData.Scope.CommonData);

                Log.Trace("Preparing task file location", "folder", slFolder);
                if (!Directory.Exists(slFolder)) Directory.CreateDirectory(slFolder);

                // filePath is assigned before the contents are written, so the caller holds the
                // path it passes to RegisterTasks.
                filePath = Utility.Files.QualifyPath(spcOCTaskFile, slFolder);
                // A missing file is first seeded with an empty TaskSource root document;
                // zzCreateTaskFileEx then writes the full contents to the same path.
                if (!File.Exists(filePath)) {
                    XmlDocument tempXmlDoc = null;
                    XmlElement tempDocElement = null;
                    XmlHelper.CreateDocument("TaskSource", ref tempXmlDoc, ref tempDocElement);
                    tempXmlDoc.Save(filePath);
                }

                return zzCreateTaskFileEx(filePath);
            }
            catch (Exception e)
            {
                return Messaging.HandleUnexpected(e, "filePath", filePath);
            }
        }

        //**********************************************************
        private static ReturnCode zzCreateTaskFileEx(string taskFile)
        {
            Log.Trace("Writing file contents", "taskFile", taskFile);

            string reportsFolder = "";
            try
            {
                // This returns null only when the lookup throws; an empty folder gives an empty
                // sequence, and the file is then written with no template shortcuts.
                var templates = zzGetTemplateList(ref reportsFolder);
                if (templates == null) {
                    Log.Warning("No templates were found in the reports folder", "reportsFolder", reportsFolder);
                    return ReturnCode.failUnsuccessful;
                }

                // Lines are written as raw text, not through XmlDocument, and template values pass
                // through SecurityElement.Escape so characters such as & or < do not break the
                // XML.
                using (wFile wtFile = new wFile(taskFile))
                {
                    wtFile.OpenFile(OpenMode.Output);
                    wtFile.PrintLine("<TaskSource>");
                    wtFile.PrintLine("  <All>");

                    //About web page
                    AddLine("About Web Page", wtFile, "    <WebLink ID=" + Utility.Str.Quote(spcTaskItemOCAboutID) + " Name=" + Utility.Str.Quote(spcTaskItemOCAboutCaption) + " Url=" + Utility.Str.Quote(iOC.WelcomePageURL) + " />");

                    //Launch pad
                    string launchPad = Utility.Files.QualifyPath(iOCID.DesktopAssembly, App.Path);
                    // The launcher entry is added only when the executable is in App.Path;
                    // otherwise a warning is logged and the rest of the file is still written.
                    if (File.Exists(launchPad)) {
                        AddLine(spcTaskItemOCLPCaption, wtFile, "    <Shortcut ID=" + Utility.Str.Quote(spcTaskItemOCLPID) + " Name=" + Utility.Str.Quote(spcTaskItemOCLPCaption) + " File=\"" + SecurityElement.Escape(launchPad) + "\" />");
                    }
                    else {
                        Log.Warning("LaunchPad file not found, so the shortcut will be omitted.", "launchPad", launchPad);
                    }

                    // A template such as ...\Starter\Sales\Summary.xltx gets the ID "[E1OC]"
                    // followed by its full path and the Name "Summary"; EnumerateFiles returns
                    // paths that already begin with the folder it was given.
                    foreach (string template in templates) {
                        AddLine(template, wtFile, "    <Shortcut ID=\"" + SecurityElement.Escape(spcTaskItemXLTIDPrefix + template) + "\" Name=\"" + SecurityElement.Escape(Path.GetFileNameWithoutExtension(template)) + "\" File=\"" + SecurityElement.Escape(Utility.Files.QualifyPath(template, reportsFolder)) + "\" />");
                    }

                    wtFile.PrintLine("  </All>");
                    wtFile.PrintLine("</TaskSource>");
                    wtFile.CloseFile();
                }

                return ReturnCode.Successful;
            }
            catch (Exception e)
            {
                return Messaging.HandleUnexpected(e, "taskFile", taskFile, "reportsFolder", reportsFolder);
            }
        }

        //**************************************************************
        private static void AddLine(string description, wFile file, string entry)
        {
            Log.Trace(description, "entry", entry);
            file.PrintLine(entry);
        }

        //************************************************************
        private static ReturnCode zzGetAction()
        {
            try
            {
                // -u selects Remove; without it, the action is reset to Create.
                if (zzCommandLineSwitch("-u")) action = TaskAction.Remove;
                else action = TaskAction.Create;

                if (State.SuppressUI) return ReturnCode.Successful;

                // The dialog opens with the choice taken from the switch and may change it; only
                // DialogResult.OK continues, and any other way of closing falls through to Cancel.
                using (frmMain form = new frmMain(action))
                {
                    if (form.ShowDialog() == DialogResult.OK) {
                        action = form.UserAction;
                        Log.Action("User chose to update Sage Desktop shortcuts", "action", action);
                        return ReturnCode.Successful;
                    }
                }

                Log.Action("User canceled the update to Sage Desktop shortcuts", "action", action);
                return ReturnCode.Cancel;
            }
            catch (Exception e)
            {
                return Messaging.HandleUnexpected(e, "action", action);
            }
        }

        //***********************************************************
        private static System.Collections.Generic.IEnumerable<string> zzGetTemplateList(ref string srReportTemplatesFolder)
        {
            try {
                // The folder is resolved under the system application folder, and the pattern
                // *.xlt* picks up .xlt, .xltx and .xltm files in it and in all its subfolders.
                srReportTemplatesFolder = Utility.Files.QualifyPath(spcOCTemplateFolder, Lorrorio.Core.Folders.System.Application);
                Log.Trace(srReportTemplatesFolder);
                return Directory.EnumerateFiles(srReportTemplatesFolder, "*.xlt*", SearchOption.AllDirectories);
            }
            catch (Exception e) {
                Log.Exception(e, "srReportTemplatesFolder", srReportTemplatesFolder);
                // zzCreateTaskFileEx treats null as failure and returns failUnsuccessful before
                // opening the file for writing.
                return null;
            }
        }

        //**************************************************
        private static string zzSageDeveloperKey()
        {
            // Five hyphen-joined groups in an 8-4-4-4-12 layout, passed as the third argument to
            // RegisterTasks.
            return Utility.Str.Join("-", "XXXXXXXX", "XXXX", "XXXX", "XXXX", "XXXXXXXXXXXX");
        }
    }
}
