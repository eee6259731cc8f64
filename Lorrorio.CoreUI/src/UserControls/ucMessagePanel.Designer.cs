namespace Lorrorio.CoreUI.UserControls {
    partial class ucMessagePanel {
        /// <summary> 
        /// Required designer variable.
        /// </summary>
        private System.ComponentModel.IContainer components = null;

        /// <summary> 
        /// Clean up any resources being used.
        /// </summary>
        /// <param name="disposing">true if managed resources should be disposed; otherwise, false.</param>
        protected override void Dispose(bool disposing) {
            if (disposing && (components != null)) {
                components.Dispose();
            }
            base.Dispose(disposing);
        }

        #region Component Designer generated code

        /// <summary> 
        /// Required method for Designer support - do not modify 
        /// the contents of this method with the code editor.
        /// </summary>
        private void InitializeComponent() {
            this.components = new System.ComponentModel.Container();
            System.ComponentModel.ComponentResourceManager resources = new System.ComponentModel.ComponentResourceManager(typeof(ucMessagePanel));
            this.contextMenu = new System.Windows.Forms.ContextMenuStrip(this.components);
            this.ctxtCopy = new System.Windows.Forms.ToolStripMenuItem();
            this.tlpMessagePanel = new NoFlickerTableLayoutPanel();
            this.lnkCopyMessage = new System.Windows.Forms.LinkLabel();
            this.lnkLblMessage = new System.Windows.Forms.LinkLabel();
            this.pBoxInfo = new System.Windows.Forms.PictureBox();
            this.lblMessage = new System.Windows.Forms.Label();
            this.lblCaption = new System.Windows.Forms.Label();
            this.contextMenu.SuspendLayout();
            this.tlpMessagePanel.SuspendLayout();
            ((System.ComponentModel.ISupportInitialize)(this.pBoxInfo)).BeginInit();
            this.SuspendLayout();
            // 
            // contextMenu
            // 
            this.contextMenu.Items.AddRange(new System.Windows.Forms.ToolStripItem[] {
            this.ctxtCopy});
            this.contextMenu.Name = "contextMenu";
            this.contextMenu.Size = new System.Drawing.Size(152, 26);
            // 
            // ctxtCopy
            // 
            this.ctxtCopy.Image = global::Lorrorio.CoreUI.Properties.Resources.Copy;
            this.ctxtCopy.Name = "ctxtCopy";
            this.ctxtCopy.Size = new System.Drawing.Size(151, 22);
            this.ctxtCopy.Text = "Copy message";
            this.ctxtCopy.Click += new System.EventHandler(this.ctxtCopy_Click);
            // 
            // tlpMessagePanel
            // 
            this.tlpMessagePanel.ColumnCount = 4;
            this.tlpMessagePanel.ColumnStyles.Add(new System.Windows.Forms.ColumnStyle(System.Windows.Forms.SizeType.Absolute, 40F));
            this.tlpMessagePanel.ColumnStyles.Add(new System.Windows.Forms.ColumnStyle(System.Windows.Forms.SizeType.Absolute, 30F));
            this.tlpMessagePanel.ColumnStyles.Add(new System.Windows.Forms.ColumnStyle(System.Windows.Forms.SizeType.Absolute, 20F));
            this.tlpMessagePanel.ColumnStyles.Add(new System.Windows.Forms.ColumnStyle(System.Windows.Forms.SizeType.Percent, 100F));
            this.tlpMessagePanel.Controls.Add(this.lnkCopyMessage, 3, 5);
            this.tlpMessagePanel.Controls.Add(this.lnkLblMessage, 3, 4);
            this.tlpMessagePanel.Controls.Add(this.pBoxInfo, 1, 1);
            this.tlpMessagePanel.Controls.Add(this.lblMessage, 3, 2);
            this.tlpMessagePanel.Controls.Add(this.lblCaption, 3, 1);
            this.tlpMessagePanel.Dock = System.Windows.Forms.DockStyle.Fill;
            this.tlpMessagePanel.Location = new System.Drawing.Point(0, 0);
            this.tlpMessagePanel.Margin = new System.Windows.Forms.Padding(0);
            this.tlpMessagePanel.Name = "tlpMessagePanel";
            this.tlpMessagePanel.RowCount = 7;
            this.tlpMessagePanel.RowStyles.Add(new System.Windows.Forms.RowStyle(System.Windows.Forms.SizeType.Absolute, 40F));
            this.tlpMessagePanel.RowStyles.Add(new System.Windows.Forms.RowStyle(System.Windows.Forms.SizeType.Absolute, 30F));
            this.tlpMessagePanel.RowStyles.Add(new System.Windows.Forms.RowStyle());
            this.tlpMessagePanel.RowStyles.Add(new System.Windows.Forms.RowStyle(System.Windows.Forms.SizeType.Absolute, 20F));
            this.tlpMessagePanel.RowStyles.Add(new System.Windows.Forms.RowStyle());
            this.tlpMessagePanel.RowStyles.Add(new System.Windows.Forms.RowStyle());
            this.tlpMessagePanel.RowStyles.Add(new System.Windows.Forms.RowStyle(System.Windows.Forms.SizeType.Percent, 100F));
            this.tlpMessagePanel.Size = new System.Drawing.Size(707, 147);
            this.tlpMessagePanel.TabIndex = 1;
            // 
            // lnkCopyMessage
            // 
            this.lnkCopyMessage.AutoSize = true;
            this.lnkCopyMessage.Location = new System.Drawing.Point(90, 121);
            this.lnkCopyMessage.Margin = new System.Windows.Forms.Padding(0, 5, 0, 0);
            this.lnkCopyMessage.Name = "lnkCopyMessage";
            this.lnkCopyMessage.Size = new System.Drawing.Size(76, 13);
            this.lnkCopyMessage.TabIndex = 6;
            this.lnkCopyMessage.TabStop = true;
            this.lnkCopyMessage.Text = "Copy message";
            this.lnkCopyMessage.LinkClicked += new System.Windows.Forms.LinkLabelLinkClickedEventHandler(this.lnkCopyMessage_LinkClicked);
            // 
            // lnkLblMessage
            // 
            this.lnkLblMessage.AutoSize = true;
            this.lnkLblMessage.Location = new System.Drawing.Point(90, 103);
            this.lnkLblMessage.Margin = new System.Windows.Forms.Padding(0);
            this.lnkLblMessage.Name = "lnkLblMessage";
            this.lnkLblMessage.Size = new System.Drawing.Size(96, 13);
            this.lnkLblMessage.TabIndex = 4;
            this.lnkLblMessage.TabStop = true;
            this.lnkLblMessage.Text = "Clickable Message";
            this.lnkLblMessage.LinkClicked += new System.Windows.Forms.LinkLabelLinkClickedEventHandler(this.lnkLblMessage_LinkClicked);
            // 
            // pBoxInfo
            // 
            this.pBoxInfo.Dock = System.Windows.Forms.DockStyle.Fill;
            this.pBoxInfo.Image = ((System.Drawing.Image)(resources.GetObject("pBoxInfo.Image")));
            this.pBoxInfo.Location = new System.Drawing.Point(40, 40);
            this.pBoxInfo.Margin = new System.Windows.Forms.Padding(0);
            this.pBoxInfo.Name = "pBoxInfo";
            this.pBoxInfo.Size = new System.Drawing.Size(30, 30);
            this.pBoxInfo.TabIndex = 0;
            this.pBoxInfo.TabStop = false;
            // 
            // lblMessage
            // 
            this.lblMessage.AutoSize = true;
            this.lblMessage.Dock = System.Windows.Forms.DockStyle.Fill;
            this.lblMessage.Location = new System.Drawing.Point(90, 70);
            this.lblMessage.Margin = new System.Windows.Forms.Padding(0);
            this.lblMessage.Name = "lblMessage";
            this.lblMessage.Size = new System.Drawing.Size(617, 13);
            this.lblMessage.TabIndex = 3;
            this.lblMessage.Text = "Message";
            // 
            // lblCaption
            // 
            this.lblCaption.AutoSize = true;
            this.lblCaption.Dock = System.Windows.Forms.DockStyle.Fill;
            this.lblCaption.Font = new System.Drawing.Font("Microsoft Sans Serif", 8.25F, System.Drawing.FontStyle.Bold, System.Drawing.GraphicsUnit.Point, ((byte)(0)));
            this.lblCaption.Location = new System.Drawing.Point(90, 40);
            this.lblCaption.Margin = new System.Windows.Forms.Padding(0);
            this.lblCaption.Name = "lblCaption";
            this.lblCaption.Size = new System.Drawing.Size(617, 30);
            this.lblCaption.TabIndex = 1;
            this.lblCaption.Text = "Caption";
            // 
            // ucMessagePanel
            // 
            this.AutoScaleDimensions = new System.Drawing.SizeF(6F, 13F);
            this.AutoScaleMode = System.Windows.Forms.AutoScaleMode.Font;
            this.BackColor = System.Drawing.SystemColors.Window;
            this.BorderStyle = System.Windows.Forms.BorderStyle.FixedSingle;
            this.Controls.Add(this.tlpMessagePanel);
            this.Name = "ucMessagePanel";
            this.Size = new System.Drawing.Size(707, 147);
            this.Load += new System.EventHandler(this.ucMessagePanel_Load);
            this.contextMenu.ResumeLayout(false);
            this.tlpMessagePanel.ResumeLayout(false);
            this.tlpMessagePanel.PerformLayout();
            ((System.ComponentModel.ISupportInitialize)(this.pBoxInfo)).EndInit();
            this.ResumeLayout(false);

        }

        #endregion

        private NoFlickerTableLayoutPanel tlpMessagePanel;
        private System.Windows.Forms.LinkLabel lnkLblMessage;
        private System.Windows.Forms.PictureBox pBoxInfo;
        private System.Windows.Forms.Label lblMessage;
        private System.Windows.Forms.Label lblCaption;
        private System.Windows.Forms.LinkLabel lnkCopyMessage;
        private System.Windows.Forms.ContextMenuStrip contextMenu;
        private System.Windows.Forms.ToolStripMenuItem ctxtCopy;
    }
}
