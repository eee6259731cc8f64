/*
 * A modal dialog that hosts a contact-information user control above OK and Cancel buttons in a
 * table layout. InitUi sets the title and initializes the embedded control before the base
 * initialization. OK calls Save, which hands the work to the control, and closes with
 * DialogResult.OK only when that returns true; otherwise the dialog stays open. Cancel closes with
 * DialogResult.Cancel.
 */
namespace Lorrorio.CoreUI.Forms
{
    using System;
    using System.ComponentModel;
    using System.Windows.Forms;
    using Lorrorio.CoreUI.UserControls;

    /// <summary>
    /// Provides a modal dialog box for entering and editing contact information.
    /// </summary>
    public class frmContactInformation : StandardForm
    {
        private IContainer components;
        private NoFlickerTableLayoutPanel tlp;
        private Button cmdOk;
        private Button cmdCancel;
        private ucContactInformation ucContactInformation1;

        /// <summary>
        /// Default constructor.
        /// </summary>
        public frmContactInformation()
        {
            this.InitializeComponent();
        }

        /// <summary>
        /// Initializes the user interface.
        /// </summary>
        protected override bool InitUi()
        {
            this.FormTitle = "Contact Information";
            // The control is initialized before base.InitUi, whose result becomes this method's
            // result.
            this.ucContactInformation1.InitUi();
            return base.InitUi();
        }

        /// <summary>
        /// Handles the user pressing the OK button.
        /// </summary>
        private void cmdOk_Click(object sender, EventArgs e)
        {
            // On a false result the handler returns without closing, so the dialog stays open.
            if (!this.Save())
            {
                return;
            }

            this.Close(DialogResult.OK, false);
        }

        /// <summary>
        /// Handles the user pressing the Cancel button.
        /// </summary>
        private void cmdCancel_Click(object sender, EventArgs e)
        {
            // Pressing Escape also reaches this handler, because cmdCancel is the form's
            // CancelButton.
            this.Close(DialogResult.Cancel, false);
        }

        /// <summary>
        /// Handles saving the dialog contents.
        /// </summary>
        protected override bool Save()
        {
            // The user control's result decides whether the OK handler closes the dialog.
            return this.ucContactInformation1.Save();
        }

        /// <summary>
        /// Clean up any resources being used.
        /// </summary>
        protected override void Dispose(bool disposing)
        {
            if (disposing && (this.components != null))
            {
                this.components.Dispose();
            }

            base.Dispose(disposing);
        }

        /// <summary>
        /// Initializes the intial state of the components and UI.
        /// </summary>
        private void InitializeComponent()
        {
            this.tlp = new NoFlickerTableLayoutPanel();
            this.cmdOk = new Button();
            this.cmdCancel = new Button();
            this.ucContactInformation1 = new ucContactInformation();
            this.tlp.SuspendLayout();
            this.SuspendLayout();
            this.tlp.AutoScroll = true;
            this.tlp.ColumnCount = 6;
            this.tlp.ColumnStyles.Add(new ColumnStyle(SizeType.Absolute, 10F));
            this.tlp.ColumnStyles.Add(new ColumnStyle(SizeType.Percent, 100F));
            this.tlp.ColumnStyles.Add(new ColumnStyle(SizeType.Absolute, 83F));
            this.tlp.ColumnStyles.Add(new ColumnStyle(SizeType.Absolute, 14F));
            this.tlp.ColumnStyles.Add(new ColumnStyle(SizeType.Absolute, 72F));
            this.tlp.ColumnStyles.Add(new ColumnStyle(SizeType.Absolute, 15F));
            this.tlp.Controls.Add(this.cmdOk, 2, 3);
            this.tlp.Controls.Add(this.cmdCancel, 4, 3);
            this.tlp.Controls.Add(this.ucContactInformation1, 1, 1);
            this.tlp.Dock = DockStyle.Fill;
            this.tlp.Location = new System.Drawing.Point(0, 0);
            this.tlp.Margin = new Padding(0);
            this.tlp.Name = "tlp";
            this.tlp.RowCount = 5;
            this.tlp.RowStyles.Add(new RowStyle(SizeType.Absolute, 10F));
            this.tlp.RowStyles.Add(new RowStyle(SizeType.Percent, 100F));
            this.tlp.RowStyles.Add(new RowStyle(SizeType.Absolute, 8F));
            this.tlp.RowStyles.Add(new RowStyle(SizeType.Absolute, 25F));
            this.tlp.RowStyles.Add(new RowStyle(SizeType.Absolute, 8F));
            this.tlp.Size = new System.Drawing.Size(438, 164);
            this.tlp.TabIndex = 1;
            this.cmdOk.Dock = DockStyle.Fill;
            this.cmdOk.Location = new System.Drawing.Point(254, 131);
            this.cmdOk.Margin = new Padding(0);
            this.cmdOk.Name = "cmdOk";
            this.cmdOk.Size = new System.Drawing.Size(83, 25);
            this.cmdOk.TabIndex = 1;
            this.cmdOk.Text = "OK";
            this.cmdOk.UseVisualStyleBackColor = true;
            this.cmdOk.Click += new EventHandler(this.cmdOk_Click);
            this.cmdCancel.DialogResult = DialogResult.Cancel;
            this.cmdCancel.Dock = DockStyle.Fill;
            this.cmdCancel.Location = new System.Drawing.Point(351, 131);
            this.cmdCancel.Margin = new Padding(0);
            this.cmdCancel.Name = "cmdCancel";
            this.cmdCancel.Size = new System.Drawing.Size(72, 25);
            this.cmdCancel.TabIndex = 2;
            this.cmdCancel.Text = "Cancel";
            this.cmdCancel.UseVisualStyleBackColor = true;
            this.cmdCancel.Click += new EventHandler(this.cmdCancel_Click);
            this.tlp.SetColumnSpan(this.ucContactInformation1, 4);
            this.ucContactInformation1.Dock = DockStyle.Fill;
            this.ucContactInformation1.Location = new System.Drawing.Point(10, 10);
            this.ucContactInformation1.Margin = new Padding(0);
            this.ucContactInformation1.Name = "ucContactInformation1";
            this.ucContactInformation1.Size = new System.Drawing.Size(413, 113);
            this.ucContactInformation1.TabIndex = 3;
            this.AcceptButton = this.cmdOk;
            this.AutoScaleDimensions = new System.Drawing.SizeF(6F, 13F);
            this.AutoScaleMode = AutoScaleMode.Font;
            this.CancelButton = this.cmdCancel;
            this.ClientSize = new System.Drawing.Size(438, 164);
            this.Controls.Add(this.tlp);
            this.Name = "frmContactInformation";
            this.Text = "frmContactInformation";
            this.tlp.ResumeLayout(false);
            this.ResumeLayout(false);
        }
    }
}
