/*
 * Shows four labelled boxes for the current user's name, company, phone and email. The host calls
 * InitUi to load them from CurrentUser and Save to write them back. Save refuses a non-empty email
 * that Email.IsValidAddress rejects, and in that case writes none of the four.
 */
using System.Windows.Forms;
using Lorrorio.Core;

namespace Lorrorio.CoreUI.UserControls
{
    /// <summary>
    /// Edits the current user's contact details kept in the common settings (CurrentUser).
    /// </summary>
    public class ucContactInformation : UserControl
    {
        private readonly TextBox txtName = new TextBox(), txtCompany = new TextBox(), txtPhone = new TextBox(), txtEmail = new TextBox();

        public ucContactInformation()
        {
            var tlp = new TableLayoutPanel { Dock = DockStyle.Fill, ColumnCount = 2, RowCount = 4 };
            tlp.ColumnStyles.Add(new ColumnStyle(SizeType.AutoSize));
            tlp.ColumnStyles.Add(new ColumnStyle(SizeType.Percent, 100F));
            var row = 0;
            // Each caption and box pair fills one table row, with the label in column 0 and the
            // box in column 1; row rises after each add, from 0 to 3.
            foreach (var pair in new[] { new { Caption = "&Name:", Box = txtName }, new { Caption = "&Company:", Box = txtCompany }, new { Caption = "&Phone:", Box = txtPhone }, new { Caption = "&Email:", Box = txtEmail } })
            {
                pair.Box.Dock = DockStyle.Fill;
                tlp.Controls.Add(new Label { Text = pair.Caption, AutoSize = true, Anchor = AnchorStyles.Left }, 0, row);
                tlp.Controls.Add(pair.Box, 1, row++);
            }
            Controls.Add(tlp);
        }

        public void InitUi()
        {
            txtName.Text = CurrentUser.Name;
            txtCompany.Text = CurrentUser.Company;
            txtPhone.Text = CurrentUser.Phone;
            txtEmail.Text = CurrentUser.Email;
        }

        /// <summary>
        /// False when the email address is not valid; nothing is saved then.
        /// </summary>
        public bool Save()
        {
            // An empty email passes and is saved as empty; only a non-empty one is checked.
            if (txtEmail.Text.Length > 0 && !Email.IsValidAddress(txtEmail.Text))
            {
                Messaging.AuditMessage("Please enter a valid email address.");
                return false;
            }
            // Writing starts only after the check passes, so a refusal leaves every stored value
            // as it was.
            CurrentUser.Name = txtName.Text;
            CurrentUser.Company = txtCompany.Text;
            CurrentUser.Phone = txtPhone.Text;
            CurrentUser.Email = txtEmail.Text;
            return true;
        }
    }
}
