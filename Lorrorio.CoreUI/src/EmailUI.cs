/*
 * Shows modal email dialogs: a compose form built from SMTP client settings, and a tech-support
 * diagnostics form. Each entry point brackets the dialog with MousePointer.BeginTask and EndTask,
 * turns the dialog result into a ReturnCode, and hands any exception to
 * Messaging.LogAndReportException. The three public SendDiagnostics overloads all lead into one
 * private method, which picks a TechSupportEmail constructor.
 */
using System;
using System.Collections.Generic;
using System.Windows.Forms;
using Lorrorio.Core;
using Lorrorio.CoreUI.Forms;

namespace Lorrorio.CoreUI
{
    /// <summary>Utility methods for email-related UI.</summary>
    public static class EmailUI
    {
        /// <summary>Opens a frmEmail with the given client configuration.</summary>
        public static ReturnCode ComposeAndSendEmail(string from, string to, string cc, string subject, string messageBody, IEnumerable<string> attachments, ISmtpClientConfiguration clientConfig)
        {
            try
            {
                MousePointer.BeginTask();
                // A null attachment list is replaced by an empty array, so the form never receives
                // null.
                using (var f = new frmEmail(clientConfig) { From = from, To = to, CC = cc, Subject = subject, Body = messageBody, Attachments = attachments ?? new string[0] })
                {
                    // Any result other than OK, such as Cancel, Abort or closing the window, is
                    // reported as CANCEL.
                    if (f.ShowDialog() == DialogResult.OK)
                        return ReturnCode.SUCCESS;
                    return ReturnCode.CANCEL;
                }
            }
            catch (Exception exc)
            {
                return Messaging.LogAndReportException(exc);
            }
            finally
            {
                // Runs on the return and exception paths alike, so EndTask always follows
                // BeginTask.
                MousePointer.EndTask();
            }
        }

        /// <summary>Opens a TechSupportEmail with the given values.</summary>
        public static ReturnCode SendDiagnostics()
        {
            return SendDiagnostics(null, null);
        }

        /// <summary>Opens a TechSupportEmail with the given values.</summary>
        public static ReturnCode SendDiagnostics(string legacyAppVersion)
        {
            return SendDiagnostics(legacyAppVersion, null);
        }

        /// <summary>Opens a TechSupportEmail with the given values.</summary>
        public static ReturnCode SendDiagnostics(Exception ex)
        {
            return SendDiagnostics(null, ex);
        }

        private static ReturnCode SendDiagnostics(string legacyAppVersion, Exception exception)
        {
            Log.Trace("legacyAppVersion", legacyAppVersion, "exception", exception);

            try
            {
                MousePointer.BeginTask();
                using (var f = NewTechSupportEmail(legacyAppVersion, exception))
                {
                    // Unlike ComposeAndSendEmail, only Cancel counts as CANCEL here, and any other
                    // result, including Abort, counts as SUCCESS.
                    if (f.ShowDialog() == DialogResult.Cancel)
                    {
                        Messaging.AuditMessage("The diagnostic email was canceled and the files were not sent.");
                        return ReturnCode.CANCEL;
                    }
                    return ReturnCode.SUCCESS;
                }
            }
            catch (Exception exc)
            {
                // The arguments are passed as name/value pairs to add context to the logged
                // report.
                return Messaging.LogAndReportException(exc, "legacyAppVersion", legacyAppVersion, "exception", exception);
            }
            finally
            {
                MousePointer.EndTask();
            }
        }

        private static TechSupportEmail NewTechSupportEmail(string legacyAppVersion, Exception ex)
        {
            // If both arguments were non-null, the version string would win and the exception
            // would be dropped, but each public overload passes at most one of them.
            if (legacyAppVersion != null)
                return new TechSupportEmail(legacyAppVersion);
            if (ex != null)
                return new TechSupportEmail(ex);
            return new TechSupportEmail();
        }
    }
}
