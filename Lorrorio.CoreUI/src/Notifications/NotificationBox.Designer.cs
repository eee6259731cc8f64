namespace Lorrorio.CoreUI.Notifications
{
    partial class NotificationBox
    {
        /// <summary>
        /// Required designer variable.
        /// </summary>
        private System.ComponentModel.IContainer components = null;

        /// <summary>
        /// Clean up any resources being used.
        /// </summary>
        /// <param name="disposing">true if managed resources should be disposed; otherwise, false.</param>
        protected override void Dispose(bool disposing)
        {
            if (disposing && (components != null))
            {
                components.Dispose();
            }
            base.Dispose(disposing);
        }

        #region Windows Form Designer generated code

        /// <summary>
        /// Required method for Designer support - do not modify
        /// the contents of this method with the code editor.
        /// </summary>
        private void InitializeComponent()
        {
            System.ComponentModel.ComponentResourceManager resources = new System.ComponentModel.ComponentResourceManager(typeof(NotificationBox));
            this.tlpNotify = new System.Windows.Forms.TableLayoutPanel();
            this.pnlNotifyLabel = new System.Windows.Forms.Panel();
            this.picNotification = new System.Windows.Forms.PictureBox();
            this.lblMessage = new System.Windows.Forms.Label();
            this.pnlNotifyButtons = new System.Windows.Forms.Panel();
            this.picQuestion = new System.Windows.Forms.PictureBox();
            this.cmdNo = new System.Windows.Forms.Button();
            this.cmdOK = new System.Windows.Forms.Button();
            this.chkSuppressMessage = new System.Windows.Forms.CheckBox();
            this.tlpNotify.SuspendLayout();
            this.pnlNotifyLabel.SuspendLayout();
            ((System.ComponentModel.ISupportInitialize)(this.picNotification)).BeginInit();
            this.pnlNotifyButtons.SuspendLayout();
            ((System.ComponentModel.ISupportInitialize)(this.picQuestion)).BeginInit();
            this.SuspendLayout();
            // 
            // tlpNotify
            // 
            this.tlpNotify.ColumnCount = 3;
            this.tlpNotify.ColumnStyles.Add(new System.Windows.Forms.ColumnStyle(System.Windows.Forms.SizeType.Absolute, 16F));
            this.tlpNotify.ColumnStyles.Add(new System.Windows.Forms.ColumnStyle(System.Windows.Forms.SizeType.Percent, 100F));
            this.tlpNotify.ColumnStyles.Add(new System.Windows.Forms.ColumnStyle(System.Windows.Forms.SizeType.Absolute, 16F));
            this.tlpNotify.Controls.Add(this.pnlNotifyLabel, 1, 1);
            this.tlpNotify.Controls.Add(this.pnlNotifyButtons, 1, 3);
            this.tlpNotify.Dock = System.Windows.Forms.DockStyle.Fill;
            this.tlpNotify.Location = new System.Drawing.Point(0, 0);
            this.tlpNotify.Margin = new System.Windows.Forms.Padding(0);
            this.tlpNotify.Name = "tlpNotify";
            this.tlpNotify.RowCount = 5;
            this.tlpNotify.RowStyles.Add(new System.Windows.Forms.RowStyle(System.Windows.Forms.SizeType.Absolute, 16F));
            this.tlpNotify.RowStyles.Add(new System.Windows.Forms.RowStyle());
            this.tlpNotify.RowStyles.Add(new System.Windows.Forms.RowStyle(System.Windows.Forms.SizeType.Absolute, 15F));
            this.tlpNotify.RowStyles.Add(new System.Windows.Forms.RowStyle());
            this.tlpNotify.RowStyles.Add(new System.Windows.Forms.RowStyle(System.Windows.Forms.SizeType.Absolute, 16F));
            this.tlpNotify.Size = new System.Drawing.Size(572, 169);
            this.tlpNotify.TabIndex = 0;
            // 
            // pnlNotifyLabel
            // 
            this.pnlNotifyLabel.Controls.Add(this.picNotification);
            this.pnlNotifyLabel.Controls.Add(this.lblMessage);
            this.pnlNotifyLabel.Dock = System.Windows.Forms.DockStyle.Fill;
            this.pnlNotifyLabel.Location = new System.Drawing.Point(19, 19);
            this.pnlNotifyLabel.Name = "pnlNotifyLabel";
            this.pnlNotifyLabel.Size = new System.Drawing.Size(534, 85);
            this.pnlNotifyLabel.TabIndex = 0;
            // 
            // picNotification
            // 
            this.picNotification.Image = ((System.Drawing.Image)(resources.GetObject("picNotification.Image")));
            this.picNotification.Location = new System.Drawing.Point(0, 0);
            this.picNotification.Margin = new System.Windows.Forms.Padding(0);
            this.picNotification.Name = "picNotification";
            this.picNotification.Size = new System.Drawing.Size(32, 32);
            this.picNotification.TabIndex = 1;
            this.picNotification.TabStop = false;
            // 
            // lblMessage
            // 
            this.lblMessage.Location = new System.Drawing.Point(44, 0);
            this.lblMessage.Margin = new System.Windows.Forms.Padding(0);
            this.lblMessage.Name = "lblMessage";
            this.lblMessage.Size = new System.Drawing.Size(485, 85);
            this.lblMessage.TabIndex = 0;
            this.lblMessage.Text = resources.GetString("lblMessage.Text");
            // 
            // pnlNotifyButtons
            // 
            this.pnlNotifyButtons.Controls.Add(this.picQuestion);
            this.pnlNotifyButtons.Controls.Add(this.cmdNo);
            this.pnlNotifyButtons.Controls.Add(this.cmdOK);
            this.pnlNotifyButtons.Controls.Add(this.chkSuppressMessage);
            this.pnlNotifyButtons.Dock = System.Windows.Forms.DockStyle.Fill;
            this.pnlNotifyButtons.Location = new System.Drawing.Point(16, 122);
            this.pnlNotifyButtons.Margin = new System.Windows.Forms.Padding(0);
            this.pnlNotifyButtons.Name = "pnlNotifyButtons";
            this.pnlNotifyButtons.Size = new System.Drawing.Size(540, 40);
            this.pnlNotifyButtons.TabIndex = 1;
            // 
            // picQuestion
            // 
            this.picQuestion.Image = ((System.Drawing.Image)(resources.GetObject("picQuestion.Image")));
            this.picQuestion.Location = new System.Drawing.Point(400, 8);
            this.picQuestion.Margin = new System.Windows.Forms.Padding(0);
            this.picQuestion.Name = "picQuestion";
            this.picQuestion.Size = new System.Drawing.Size(32, 32);
            this.picQuestion.TabIndex = 1;
            this.picQuestion.TabStop = false;
            this.picQuestion.Visible = false;
            // 
            // cmdNo
            // 
            this.cmdNo.Location = new System.Drawing.Point(308, 0);
            this.cmdNo.Name = "cmdNo";
            this.cmdNo.Size = new System.Drawing.Size(76, 26);
            this.cmdNo.TabIndex = 1;
            this.cmdNo.Text = "No";
            this.cmdNo.UseVisualStyleBackColor = true;
            this.cmdNo.Click += new System.EventHandler(this.cmdNo_Click);
            // 
            // cmdOK
            // 
            this.cmdOK.Location = new System.Drawing.Point(224, 0);
            this.cmdOK.Margin = new System.Windows.Forms.Padding(0);
            this.cmdOK.Name = "cmdOK";
            this.cmdOK.Size = new System.Drawing.Size(76, 26);
            this.cmdOK.TabIndex = 0;
            this.cmdOK.Text = "OK";
            this.cmdOK.UseVisualStyleBackColor = true;
            this.cmdOK.Click += new System.EventHandler(this.cmdOK_Click);
            // 
            // chkSuppressMessage
            // 
            this.chkSuppressMessage.AutoSize = true;
            this.chkSuppressMessage.Location = new System.Drawing.Point(8, 0);
            this.chkSuppressMessage.Name = "chkSuppressMessage";
            this.chkSuppressMessage.Size = new System.Drawing.Size(172, 17);
            this.chkSuppressMessage.TabIndex = 2;
            this.chkSuppressMessage.Text = "&Don\'t show this message again";
            this.chkSuppressMessage.UseVisualStyleBackColor = true;
            // 
            // NotificationBox
            // 
            this.AutoScaleDimensions = new System.Drawing.SizeF(6F, 13F);
            this.AutoScaleMode = System.Windows.Forms.AutoScaleMode.Font;
            this.ClientSize = new System.Drawing.Size(572, 169);
            this.Controls.Add(this.tlpNotify);
            this.FormBorderStyle = System.Windows.Forms.FormBorderStyle.FixedDialog;
            this.Icon = Lorrorio.Core.Company.Icon();
            this.MaximizeBox = false;
            this.MinimizeBox = false;
            this.Name = "NotificationBox";
            this.StartPosition = System.Windows.Forms.FormStartPosition.CenterParent;
            this.Text = "Notification";
            this.Activated += new System.EventHandler(this.Form_Activated);
            this.FormClosing += new System.Windows.Forms.FormClosingEventHandler(this.frmNotify_FormClosing);
            this.tlpNotify.ResumeLayout(false);
            this.pnlNotifyLabel.ResumeLayout(false);
            ((System.ComponentModel.ISupportInitialize)(this.picNotification)).EndInit();
            this.pnlNotifyButtons.ResumeLayout(false);
            this.pnlNotifyButtons.PerformLayout();
            ((System.ComponentModel.ISupportInitialize)(this.picQuestion)).EndInit();
            this.ResumeLayout(false);
        }

        #endregion

        private System.Windows.Forms.TableLayoutPanel tlpNotify;
        private System.Windows.Forms.Panel pnlNotifyLabel;
        private System.Windows.Forms.Label lblMessage;
        private System.Windows.Forms.Panel pnlNotifyButtons;
        private System.Windows.Forms.CheckBox chkSuppressMessage;
        private System.Windows.Forms.Button cmdNo;
        private System.Windows.Forms.Button cmdOK;
        private System.Windows.Forms.PictureBox picNotification;
        private System.Windows.Forms.PictureBox picQuestion;
    }
}
