/*
 * Shows a caption, a plain message and an optional link message, with an info picture, in a table
 * layout. Each Initialize overload picks what the link does and passes the texts to InitUi. InitUi
 * sets caption, link text and message through setters that hide empty labels and marshal work to
 * the UI thread. Link clicks either start the diagnostics email or raise LabelClick, depending on
 * mPromptToSendTechMail. The copy link and the context menu both put caption, message and link
 * text on the clipboard.
 */
using System;
using System.Diagnostics.CodeAnalysis;
using System.Windows.Forms;
using Lorrorio.Core;
using Lorrorio.Core.Utility;

namespace Lorrorio.CoreUI.UserControls
{
    public partial class ucMessagePanel : UserControl
    {
        [SuppressMessage("Microsoft.Design", "CA1062:Validate arguments of public methods", MessageId = "1",
            Justification = "Event is being invoked only in containing class")]
        public event EventHandler<StringEventArgs> LabelClick;

        /// <summary>
        /// Left-button releases on the caption, message, picture or table are passed on through
        /// this delegate, with this panel as the sender.
        /// </summary>
        public MouseEventHandler MouseUp;

        #region Construction/Destruction

        public ucMessagePanel()
        {
            InitializeComponent();

            lblCaption.MouseUp += lblCaption_MouseUp;
            lblMessage.MouseUp += lblMessage_MouseUp;
            tlpMessagePanel.MouseUp += tlpMessagePanel_MouseUp;
            pBoxInfo.MouseUp += pBoxInfo_MouseUp;

            // Right-clicks on the panel open the copy menu; RaiseMouseUp passes on only left
            // clicks, so a right-click raises no MouseUp.
            ContextMenuStrip = contextMenu;
        }

        private void ucMessagePanel_Load(object sender, EventArgs e)
        {
            tlpMessagePanel.Dock = DockStyle.Fill;
        }

        #endregion Construction/Destruction

        #region Properties

        [System.ComponentModel.Browsable(false)]
        [System.ComponentModel.DesignerSerializationVisibility(System.ComponentModel.DesignerSerializationVisibility.
            Hidden)]
        public string Caption
        {
            get { return lblCaption.Text; }
            set { SetUiValue(lblCaption, value); }
        }

        [System.ComponentModel.Browsable(false)]
        [System.ComponentModel.DesignerSerializationVisibility(
            System.ComponentModel.DesignerSerializationVisibility.Hidden)]
        public string Message
        {
            get { return lblMessage.Text; }
            set { SetMessage(value); }
        }

        [System.ComponentModel.Browsable(false)]
        [System.ComponentModel.DesignerSerializationVisibility(System.ComponentModel.DesignerSerializationVisibility
            .Hidden)]
        public string ActionMessage
        {
            get { return lnkLblMessage.Text; }
            set { SetUiValue(lnkLblMessage, value); }
        }

        /// <summary>
        /// Write-only. It docks the link label to the left and indents it by the given number of
        /// pixels; for example, 20 sets a left margin of 20.
        /// </summary>
        public int ActionMessageIntent
        {
            set
            {
                lnkLblMessage.Dock = DockStyle.Left;
                lnkLblMessage.Margin = new Padding(value, 0, 0, 0);
            }
        }

        #endregion Properties

        #region Initialization Methods

        public ReturnCode Initialize(string caption, string message, bool isClickable = false)
        {
            try
            {
                mPromptToSendTechMail = false;
                string isClickableMessage;
                string isNotClickableMessage;
                // Only one of the two labels gets the text; the other gets an empty string and is
                // hidden. For example, ("Error", "Retry", true) shows "Retry" as a link, and the
                // plain label is hidden.
                if (isClickable)
                {
                    isClickableMessage = message;
                    isNotClickableMessage = string.Empty;
                }
                else
                {
                    isClickableMessage = string.Empty;
                    isNotClickableMessage = message;
                }

                return InitUi(caption, isNotClickableMessage, isClickableMessage);
            }
            catch (Exception e)
            {
                // This overload clears mPromptToSendTechMail before initializing the controls.
                return Log.Exception(e, new object[] {"caption", caption, "message", message});
            }
        }

        public ReturnCode Initialize(string caption, Exception exception)
        {
            // A true flag makes a link click call EmailUI.SendDiagnostics instead of raising
            // LabelClick.
            mPromptToSendTechMail = true;
            return InitUi(caption, exception.Message, "Email to technical support");
        }

        public ReturnCode Initialize(string caption, string message, string actionMessage)
        {
            mPromptToSendTechMail = false;
            return InitUi(caption, message, actionMessage);
        }

        private ReturnCode InitUi(string caption, string message = "", string actionMessage = "")
        {
            try
            {
                // ActionMessage is set before Message because SetMessage checks the link's text to
                // choose which control to dock. Posted BeginInvoke calls run in the order they are
                // posted, so this holds off the UI thread too.
                Caption = caption;
                ActionMessage = actionMessage;
                Message = message;
                return ReturnCode.Success;
            }
            catch (Exception exception)
            {
                return Log.Exception(exception, new object[] {"caption", caption, "message", message});
            }
        }

        /// <summary>
        /// It sets the plain label. If the label has text, the label is docked in the message cell.
        /// If not and the link has text, the link is docked there instead, so it takes the hidden
        /// label's place. If neither has text, nothing is moved.
        /// </summary>
        private void SetMessage(string message)
        {
            if (InvokeRequired)
            {
                BeginInvoke((MethodInvoker) delegate { SetMessage(message); });
                return;
            }

            SetUiValue(lblMessage, message);
            if (!string.IsNullOrEmpty(lblMessage.Text))
            {
                DockMessageControl(lblMessage);
            }
            else if (!string.IsNullOrEmpty(lnkLblMessage.Text))
            {
                DockMessageControl(lnkLblMessage);
            }
        }

        private void DockMessageControl(Control control)
        {
            // Column 3 and row 2 are where the designer puts lblMessage.
            tlpMessagePanel.DockControl(control, 3, 2, 1, 1);
        }

        private void SetUiValue(Control control, string value)
        {
            // Off the UI thread, the text and visibility are posted with BeginInvoke and applied later.
            // A null or empty value hides the control, so its auto-sized table row collapses.
            if (InvokeRequired)
            {
                BeginInvoke((MethodInvoker) delegate
                {
                    control.Text = value;
                    control.Visible = !string.IsNullOrEmpty(value);
                });
            }
            else
            {
                control.Text = value;
                control.Visible = !string.IsNullOrEmpty(value);
            }
        }

        #endregion Initialization Methods

        #region Click handlers

        private bool mPromptToSendTechMail;

        private void lblCaption_MouseUp(object sender, MouseEventArgs e)
        {
            RaiseMouseUp(sender, e);
        }

        private void lblMessage_MouseUp(object sender, MouseEventArgs e)
        {
            RaiseMouseUp(sender, e);
        }

        private void pBoxInfo_MouseUp(object sender, MouseEventArgs e)
        {
            RaiseMouseUp(sender, e);
        }

        private void tlpMessagePanel_MouseUp(object sender, MouseEventArgs e)
        {
            RaiseMouseUp(sender, e);
        }

        /// <summary>
        /// Buttons other than the left one are ignored here, so right-clicks are left to the
        /// context menu.
        /// </summary>
        private void RaiseMouseUp(object sender, MouseEventArgs e)
        {
            if (e.Button == MouseButtons.Left)
            {
                MouseUp?.Invoke(this, e);
            }
        }

        private void lnkLblMessage_LinkClicked(object sender, LinkLabelLinkClickedEventArgs e)
        {
            HandleLinkClick(e);
        }

        private void HandleLinkClick(LinkLabelLinkClickedEventArgs e)
        {
            // In exception mode the click sends diagnostics and returns, so LabelClick is not
            // raised.
            if (mPromptToSendTechMail)
            {
                EmailUI.SendDiagnostics();
                return;
            }

            Log.TraceRaiseEvent(this, "LabelClick");
            // Handlers get the link's current text, so they can tell which action was clicked.
            LabelClick?.Invoke(this, new StringEventArgs(ActionMessage));
        }

        #endregion Click handlers

        #region Copy message object

        private void lnkCopyMessage_LinkClicked(object sender, LinkLabelLinkClickedEventArgs e)
        {
            CopyMessage();
        }

        private void ctxtCopy_Click(object sender, EventArgs e)
        {
            CopyMessage();
        }

        public void CopyMessage()
        {
            // Clipboard.SetText needs an STA thread, so this must run on the UI thread.
            Clipboard.SetText(GetMessageText(Str.NewParagraph));
        }

        private string GetMessageText(string delimiter)
        {
            // For example, caption "Error", message "Disk full" and no link text give "Error",
            // Str.NewParagraph, "Disk full". Link text, when present, is added after another
            // delimiter.
            var message = Caption + delimiter + Message;
            if (!string.IsNullOrEmpty(ActionMessage))
            {
                Str.AppendText(ref message, ActionMessage, delimiter);
            }

            return message;
        }

        #endregion Copy message object
    }
}
