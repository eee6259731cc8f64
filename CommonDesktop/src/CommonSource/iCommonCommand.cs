/*
 * Commands that log the user's action and then either send diagnostics or hand a file path or web
 * address to the OS shell. The web commands check State.WorkingOffline first. When offline, they
 * show an audit message through NotAvailableOffline and return Failure instead of launching
 * anything. ViewEnvironmentReport returns nothing and reports its own errors.
 */
using System;
using Lorrorio.Core;

using Lorrorio.CoreUI;
using Lorrorio.Core.Net;
using Lorrorio.Core.Folders;
using Utility = Lorrorio.Core.Utility;

namespace CommonSource
{
    internal static class iCommonCommand
    {
        internal static ReturnCode OpenLog()
        {
            Log.Action("User is opening the log file " + Log.FilePath);

            return Utility.OS.Shell(Log.FilePath);
        }

        internal static ReturnCode EmailTechnicalSupport()
        {
            Log.Action("The user is emailing technical support.");

            return EmailUI.SendDiagnostics();
        }

        internal static ReturnCode JoinOnlineMeeting()
        {
            Log.Action("User is joining an online meeting.");

            if (State.WorkingOffline)
                return NotAvailableOffline("Online support");
            else
                return Utility.OS.Shell(Lorrorio.Core.Company.OnlineMeetingUrl);
        }

        public static void ViewEnvironmentReport()
        {
            Log.Action("User chose to view the environment report.");

            MousePointer.BeginTask();

            // Declared before the try so the catch can log the path, which is still null if
            // creating the report threw.
            string environmentReportFile = null;
            try
            {
                environmentReportFile = App.CreateEnvironmentReportFile();
                Utility.OS.Shell(environmentReportFile);
            }
            catch (Exception exc)
            {
                Messaging.HandleUnexpected(exc, "environmentReportFile", environmentReportFile);
            }
            finally
            {
                // Runs on success and on failure, so the busy pointer started by BeginTask is
                // always ended.
                MousePointer.EndTask();
            }
        }

        public static ReturnCode VisitOnlineSupportPage()
        {
            Log.Action("User chose to visit the " + App.ShortTitle + " support web page.");

            if (State.WorkingOffline)
                return NotAvailableOffline("The " + App.ShortTitle + " support web page");

            // The address is looked up through WebInfo at run time, unlike the website address,
            // which comes from a Company constant.
            string URL = WebInfo.GetAppValue("", "SupportPage", "URL");
            return Utility.OS.Shell(URL);
        }

        public static ReturnCode VisitWebsite()
        {
            Log.Action("User chose to visit the " + Lorrorio.Core.Company.ShortName + " web site.");

            if (State.WorkingOffline)
                return NotAvailableOffline("The Event 1 web site");

            return Utility.OS.Shell(Lorrorio.Core.Company.Website);
        }

        /// <summary>
        /// Callers return this result directly, so an offline attempt reaches whoever invoked the
        /// command as Failure.
        /// </summary>
        private static ReturnCode NotAvailableOffline(string what)
        {
            Messaging.AuditMessage(what + " is not available while working offline.");
            return ReturnCode.Failure;
        }

        internal static string E1ResourceDir
        {
            get
            {
                // Machine-wide component resource folder rather than a per-user one.
                return AppData.ComponentResources(AppData.Scope.Machine);
            }
        }
    }
}
