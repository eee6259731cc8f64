/*
 * Presents From, To, Cc, Subject and Message fields with Send and Cancel buttons, sends through
 * the virtual Send when Send is clicked, and closes with OK only after a send returns without
 * throwing. From starts as CurrentUser.Email, and after a send from a different address the user
 * is asked whether to store the new one. TechSupportEmail fixes the recipient and subject and
 * overrides Send to mail the program's diagnostics, so it is built with no SMTP configuration.
 */
using System;
using System.Collections.Generic;
using System.Windows.Forms;
using Lorrorio.Core;
using Lorrorio.Core.Utility;

namespace Lorrorio.CoreUI.Forms
{
    /// <summary>
    /// Composes an email and sends it through the given SMTP configuration when Send is clicked.
    /// </summary>
    public class frmEmail : StandardForm
    {
        protected TextBox txtFrom, txtTo, txtCC, txtSubject, txtBody;
        protected Button cmdSend, cmdCancel;
        private readonly ISmtpClientConfiguration mClientConfig;

        /// <summary>
        /// Starts as an empty array, so Send receives an empty list rather than null unless a
        /// caller assigns null.
        /// </summary>
        public IEnumerable<string> Attachments { get; set; } = new string[0];

        public frmEmail(ISmtpClientConfiguration clientConfig)
        {
            mClientConfig = clientConfig;
            var tlp = new TableLayoutPanel { Dock = DockStyle.Fill, ColumnCount = 2, RowCount = 6, Padding = new Padding(8) };
            tlp.ColumnStyles.Add(new ColumnStyle(SizeType.AutoSize));
            tlp.ColumnStyles.Add(new ColumnStyle(SizeType.Percent, 100F));
            // Row 4, the message, takes all spare height; the other rows size to their contents,
            // with row 5 holding the buttons.
            for (int row = 0; row < 6; row++) tlp.RowStyles.Add(row == 4 ? new RowStyle(SizeType.Percent, 100F) : new RowStyle(SizeType.AutoSize));
            txtFrom = zzAddRow(tlp, 0, "&From:");
            txtTo = zzAddRow(tlp, 1, "&To:");
            txtCC = zzAddRow(tlp, 2, "&Cc:");
            txtSubject = zzAddRow(tlp, 3, "&Subject:");
            txtBody = zzAddRow(tlp, 4, "&Message:");
            txtBody.Multiline = true;
            txtBody.ScrollBars = ScrollBars.Vertical;
            cmdSend = new Button { Text = "&Send" };
            cmdCancel = new Button { Text = "Cancel", DialogResult = DialogResult.Cancel };
            var buttons = new FlowLayoutPanel { FlowDirection = FlowDirection.RightToLeft, Dock = DockStyle.Fill, AutoSize = true };
            buttons.Controls.AddRange(new Control[] { cmdCancel, cmdSend });
            tlp.Controls.Add(buttons, 1, 5);
            Controls.Add(tlp);
            ClientSize = new System.Drawing.Size(480, 360);
            StartPosition = FormStartPosition.CenterParent;
            CancelButton = cmdCancel;
            Text = "Email";
            txtFrom.Text = CurrentUser.Email;
            cmdSend.Click += cmdSend_Click;
        }

        public string From { get { return txtFrom.Text; } set { txtFrom.Text = value; } }
        public string To { get { return txtTo.Text; } set { txtTo.Text = value; } }
        public string CC { get { return txtCC.Text; } set { txtCC.Text = value; } }
        public string Subject { get { return txtSubject.Text; } set { txtSubject.Text = value; } }
        public string Body { get { return txtBody.Text; } set { txtBody.Text = value; } }

        static TextBox zzAddRow(TableLayoutPanel tlp, int row, string caption)
        {
            var text = new TextBox { Dock = DockStyle.Fill };
            tlp.Controls.Add(new Label { Text = caption, AutoSize = true, Anchor = AnchorStyles.Left }, 0, row);
            tlp.Controls.Add(text, 1, row);
            return text;
        }

        protected virtual void Send()
        {
            Email.SendMessage(From, To, CC, Subject, Body, Attachments, mClientConfig);
        }

        private void cmdSend_Click(object sender, EventArgs e)
        {
            // Only From is checked here; an address IsValidAddress rejects shows a message and
            // leaves the form open without sending.
            if (!Email.IsValidAddress(From))
            {
                Messaging.AuditMessage("Please enter a valid email address to send from.");
                return;
            }
            try
            {
                // EndTask in the finally block restores the pointer whether Send succeeds or
                // throws.
                MousePointer.BeginTask();
                Send();
                // Reached only after Send returned without throwing; answering anything but Yes
                // keeps the stored address unchanged.
                if (From != CurrentUser.Email && new Notifications.UpdateEmailFromAddressNotificationMessage(this).Show() == DialogResult.Yes)
                    CurrentUser.Email = From;
                Close(DialogResult.OK, false);
            }
            catch (Exception ex)
            {
                // A failed send is logged and reported, and the form stays open with its fields
                // intact for another try.
                Messaging.HandleUnexpected("The email could not be sent.", ex);
            }
            finally
            {
                MousePointer.EndTask();
            }
        }
    }

    /// <summary>
    /// Sends the program's diagnostic files to technical support with the user's message.
    /// </summary>
    public class TechSupportEmail : frmEmail
    {
        /// <summary>
        /// Passes no SMTP configuration, since the Send override below does not use mClientConfig.
        /// </summary>
        public TechSupportEmail() : base(null)
        {
            Text = "Email Technical Support";
            To = Email.TechnicalSupportAddress;
            // The recipient is fixed to the support address, while From and CC stay editable.
            txtTo.ReadOnly = true;
            Subject = "Diagnostic files for " + App.ShortTitle;
        }

        public TechSupportEmail(string legacyAppVersion) : this()
        {
            // Example: with the argument "2.1", a subject of "Diagnostic files for X" becomes
            // "Diagnostic files for X 2.1".
            Subject += " " + legacyAppVersion;
        }

        public TechSupportEmail(Exception exception) : this()
        {
            // Replaces any body with a paragraph break followed by the exception's message.
            Body = Str.NewParagraph + "Error: " + exception.Message;
        }

        protected override void Send()
        {
            string zipArchive;
            // Sends with From, CC, Subject, Body and Attachments; To is not among the arguments.
            Email.SendDiagnostics(out zipArchive, From, CC, Subject, Body, Attachments);
        }
    }
}
