/*
 * Shows message boxes through one helper, zzShow, and writes each prompt with the user's response
 * to the log. The AuditMessage overloads fill in the Information icon, the OK button, the first
 * default button, no extra text and App.ShortTitle as the title. HandleUnexpected logs the
 * exception and returns ReturnCode.Fail. DeveloperAlert logs every time but shows a box only when
 * State.ShowDeveloperAlerts is set. When State.SuppressUI is set, zzShow shows nothing and returns
 * the default button's answer, so callers continue with that answer.
 */
using System;
using System.Windows.Forms;
using Lorrorio.Core;
using Lorrorio.Core.Utility;

namespace Lorrorio.CoreUI
{
    /// <summary>
    /// Message boxes that are written to the daily log. With State.SuppressUI no box is shown and
    /// the default button's answer is returned.
    /// </summary>
    public static class Messaging
    {
        const string mcUnexpected = "An unexpected error occurred.";

        /// <summary>
        /// Uses the fixed unexpected-error text as the first paragraph of the box.
        /// </summary>
        public static ReturnCode HandleUnexpected(Exception exception, params object[] state)
        {
            return HandleUnexpected(mcUnexpected, exception, state);
        }

        public static ReturnCode HandleUnexpected(string message, Exception exception, params object[] state)
        {
            // The exception is logged before the box, so it is recorded even when State.SuppressUI
            // hides the box.
            Log.Exception(new StackFrameInfo(), exception, state);
            zzShow(message + Str.NewParagraph + exception.Message, MessageBoxIcon.Error, MessageBoxButtons.OK, MessageBoxDefaultButton.Button1, "", App.ShortTitle);
            return ReturnCode.Fail;
        }

        public static ReturnCode LogAndReportException(Exception exception, params object[] state)
        {
            return HandleUnexpected(exception, state);
        }

        public static DialogResult AuditMessage(string message)
        {
            return AuditMessage(message, MessageBoxIcon.Information, MessageBoxButtons.OK);
        }

        public static DialogResult AuditMessage(string message, MessageBoxIcon icon)
        {
            // A question is answered Yes or No, as NotificationBox reads the Question icon.
            return AuditMessage(message, icon, icon == MessageBoxIcon.Question ? MessageBoxButtons.YesNo : MessageBoxButtons.OK);
        }

        public static DialogResult AuditMessage(string message, MessageBoxIcon icon, MessageBoxButtons buttons)
        {
            return AuditMessage(message, icon, buttons, MessageBoxDefaultButton.Button1, "", App.ShortTitle);
        }

        public static DialogResult AuditMessage(string message, MessageBoxIcon icon, MessageBoxButtons buttons, MessageBoxDefaultButton defaultButton, string additionalInfo, string title)
        {
            var response = zzShow(message, icon, buttons, defaultButton, additionalInfo, title);
            // The response is logged after the box closes, and additionalInfo goes into the log as
            // a named value, separate from the message.
            LogMessageAndResponse(message, response, "additionalInfo", additionalInfo);
            return response;
        }

        /// <summary>
        /// Under SuppressUI this returns true, since Yes is the first and default button of YesNo.
        /// </summary>
        public static bool IsConfirmed(string message)
        {
            return AuditMessage(message, MessageBoxIcon.Question, MessageBoxButtons.YesNo) == DialogResult.Yes;
        }

        public static void DeveloperAlert(string message)
        {
            Log.WriteEntry(EntryType.DeveloperAlert, message, new StackFrameInfo());
            if (State.ShowDeveloperAlerts) zzShow(message, MessageBoxIcon.Warning, MessageBoxButtons.OK, MessageBoxDefaultButton.Button1, "", "Developer Alert");
        }

        public static void DeveloperAlert(Exception exception, params object[] state)
        {
            Log.Exception(new StackFrameInfo(), exception, state);
            if (State.ShowDeveloperAlerts) zzShow(exception.Message, MessageBoxIcon.Warning, MessageBoxButtons.OK, MessageBoxDefaultButton.Button1, "", "Developer Alert");
        }

        public static void LogMessageAndResponse(string message, DialogResult response, params object[] state)
        {
            Log.WriteEntry(EntryType.Prompt, new StackFrameInfo(), message, "response", response, state);
        }

        /// <summary>
        /// Callers do the logging and this only shows. additionalInfo is appended to the shown text
        /// after a paragraph break only when it is not empty.
        /// </summary>
        static DialogResult zzShow(string message, MessageBoxIcon icon, MessageBoxButtons buttons, MessageBoxDefaultButton defaultButton, string additionalInfo, string title)
        {
            if (State.SuppressUI) return zzDefaultResponse(buttons, defaultButton);
            if (!string.IsNullOrEmpty(additionalInfo)) message += Str.NewParagraph + additionalInfo;
            return MessageBox.Show(message, title, buttons, icon, defaultButton);
        }

        static DialogResult zzDefaultResponse(MessageBoxButtons buttons, MessageBoxDefaultButton defaultButton)
        {
            DialogResult[] answers;
            switch (buttons)
            {
                case MessageBoxButtons.OKCancel: answers = new[] { DialogResult.OK, DialogResult.Cancel }; break;
                case MessageBoxButtons.AbortRetryIgnore: answers = new[] { DialogResult.Abort, DialogResult.Retry, DialogResult.Ignore }; break;
                case MessageBoxButtons.YesNoCancel: answers = new[] { DialogResult.Yes, DialogResult.No, DialogResult.Cancel }; break;
                case MessageBoxButtons.YesNo: answers = new[] { DialogResult.Yes, DialogResult.No }; break;
                case MessageBoxButtons.RetryCancel: answers = new[] { DialogResult.Retry, DialogResult.Cancel }; break;
                // OK, and any button set not listed above, gives a single OK answer.
                default: answers = new[] { DialogResult.OK }; break;
            }
            // Maps Button1, Button2 and Button3 to indexes 0, 1 and 2; any other value falls back
            // to 0.
            var index = defaultButton == MessageBoxDefaultButton.Button3 ? 2 : defaultButton == MessageBoxDefaultButton.Button2 ? 1 : 0;
            // Clamps the index to the buttons present: YesNo with Button2 gives No, while OK with
            // Button3 gives index 2, clamped to 0, so OK.
            return answers[Math.Min(index, answers.Length - 1)];
        }
    }
}
