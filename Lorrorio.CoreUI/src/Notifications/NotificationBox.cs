using System;
using System.Windows.Forms;

using Lorrorio.Core;
using Lorrorio.CoreUI.Resources;

namespace Lorrorio.CoreUI.Notifications
{
    internal partial class NotificationBox : Lorrorio.CoreUI.Forms.StandardForm
    {
        /// <summary>
        /// The message being shown; set by zzInitUI, so Form_Activated relies on PromptUser having
        /// run first.
        /// </summary>
        private NotificationMessage mMessage;

        /// <summary>
        /// Starts as DialogResult.None and stays so unless a button handler sets it; the handler
        /// then ends ShowDialog by setting the form's DialogResult to it.
        /// </summary>
        private DialogResult mResponse;

        public NotificationBox()
        {
            InitializeComponent();

            zzSetUITextFromResource();
        }

        #region // handlers
        private void Form_Activated(object sender, EventArgs e)
        {
            try
            {
                zzSetFocusToDefaultButton();
            }
            catch (Exception ex)
            {
                Log.Exception(ex);
            }
        }
        /// <summary>
        /// Only No and Cancel move focus; any other default leaves focus where the form put it,
        /// which by tab order is cmdOK.
        /// </summary>
        private void zzSetFocusToDefaultButton()
        {
            switch (mMessage.DefaultResponse)
            {
                case DialogResult.No:
                case DialogResult.Cancel:
                    cmdNo.Focus();
                    break;
            }
        }
        #endregion

        #region "Startup"

        /// <summary>
        /// Order matters: the UI must be set up before the modal show, and the response is only
        /// known after it returns.
        /// </summary>
        public DialogResult PromptUser(NotificationMessage message)
        {
            zzInitUI(message);

            zzShow(message.Owner);

            return zzSave();
        }

        private void zzSetUITextFromResource()
        {
            this.Text = Res.NotificationBox_Title;

            chkSuppressMessage.Text = Res.NotificationBox_chkSuppressMessage;
            cmdOK.Text = Res.NotificationBox_cmdOK;
            cmdNo.Text = Res.NotificationBox_cmdNo;
        }

        public bool IsChecked
        {
            get
            {
                return chkSuppressMessage.Checked;
            }
        }

        public void InitCheckbox(string text, bool checkStatus = false)
        {
            chkSuppressMessage.Text = text;
            chkSuppressMessage.Checked = checkStatus;

            // An empty text hides the checkbox, and zzSave then neither stores nor logs the
            // response.
            chkSuppressMessage.Visible = !String.IsNullOrEmpty(text);
        }

        private void zzInitUI(NotificationMessage Message)
        {
            mMessage = Message;
            lblMessage.Text = mMessage.MessageText;

            // Set the Yes/No or OK display
            if (mMessage.Icon == MessageBoxIcon.Question)
            {
                // Question messages reuse the hidden picQuestion image and relabel OK as Yes;
                // Escape then acts as No.
                picNotification.Image = picQuestion.Image;
                cmdOK.Text = Res.NotificationBox_cmdYes;
                cmdNo.Visible = true;
                this.CancelButton = cmdNo;
            }
            else
            {
                cmdNo.Visible = false;
            }
        }

        /// <summary>Store and log the response returned to the user</summary>
        private DialogResult zzSave()
        {
            // If the checkbox is not in use, the response is not stored so the message will
            // be displayed subsequently.
            if (string.IsNullOrEmpty(chkSuppressMessage.Text))
            {
                // Returned without logging, since the checkbox was never offered.
                return mResponse;
            }

            string moreInfo = string.Empty;
            // Store the response if the user checked the box
            if (chkSuppressMessage.Checked)
            {
                // store or update the registry settings
                mMessage.Disable(mResponse);
                // Only the checked case is noted; otherwise the log entry carries an empty string.
                moreInfo = "The user checked the \"Don't show this message again\" box.";
            }

            // Log the response
            Messaging.LogMessageAndResponse(this.mMessage.MessageText, mResponse, new object[] { moreInfo });
            return mResponse;
        }

        private void zzShow(IWin32Window owner)
        {
            try
            {
                // ResumeTask sits in finally so the pointer is restored even if showing the dialog
                // throws.
                MousePointer.SuspendTask(this);

                this.ShowDialog(owner);
            }
            catch (Exception ex)
            {
                Messaging.HandleUnexpected(ex);
            }
            finally
            {
                MousePointer.ResumeTask(this);
            }
        }
        #endregion

        #region responses
        private void cmdOK_Click(Object sender, EventArgs e)
        {
            mResponse = mMessage.Icon == MessageBoxIcon.Question
                ? DialogResult.Yes
                : DialogResult.OK;
            // A DialogResult rather than Close, so FormClosing is not raised with UserClosing and
            // is not turned into a No; ending the dialog by Hide() leaves the owner disabled under mono.
            this.DialogResult = mResponse;
        }

        private void cmdNo_Click(Object sender, EventArgs e)
        {
            mResponse = System.Windows.Forms.DialogResult.No;
            this.DialogResult = mResponse;
        }

        private void frmNotify_FormClosing(object sender, FormClosingEventArgs e)
        {
            // If the user clicks the "X" button, treat that as a "No" response
            if (e.CloseReason == CloseReason.UserClosing && mResponse == DialogResult.None)
            {
                // The close goes on and ends ShowDialog; cmdNo_Click records No. Cancelling it
                // instead would keep the dialog open under mono.
                cmdNo_Click(this, new EventArgs());
            }
        }
        #endregion
    }
}
