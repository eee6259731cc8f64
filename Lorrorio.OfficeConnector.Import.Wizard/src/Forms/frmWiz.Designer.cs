namespace Lorrorio.OC.Import.Wizard.Forms
{
    partial class frmWiz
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
            this.tlpMain = new Lorrorio.CoreUI.UserControls.NoFlickerTableLayoutPanel();
            this.ucTitleArea1 = new Lorrorio.OC.Import.Wizard.Controls.ucTitleArea();
            this.pnlButtons = new System.Windows.Forms.Panel();
            this.cmdFinish = new System.Windows.Forms.Button();
            this.cmdNext = new System.Windows.Forms.Button();
            this.cmdBack = new System.Windows.Forms.Button();
            this.cmdCancel = new System.Windows.Forms.Button();
            this.ucNav1 = new Lorrorio.OC.Import.Wizard.Controls.ucNav();
            this.ucImportType1 = new Lorrorio.OC.Import.Wizard.Controls.ucImportType();
            this.ucRecordType1 = new Lorrorio.OC.Import.Wizard.Controls.ucRecordType();
            this.ucParentRecord1 = new Lorrorio.OC.Import.Wizard.Controls.ucParentRecord();
            this.ucCustomLayout1 = new Lorrorio.OC.Import.Wizard.Controls.ucCustomLayout();
            this.ucColumns1 = new Lorrorio.OC.Import.Wizard.Controls.ucColumns();
            this.ucValues1 = new Lorrorio.OC.Import.Wizard.Controls.ucValues();
            this.tlpMain.SuspendLayout();
            this.pnlButtons.SuspendLayout();
            this.SuspendLayout();
            // 
            // tlpMain
            // 
            this.tlpMain.ColumnCount = 5;
            this.tlpMain.ColumnStyles.Add(new System.Windows.Forms.ColumnStyle(System.Windows.Forms.SizeType.Absolute, 10F));
            this.tlpMain.ColumnStyles.Add(new System.Windows.Forms.ColumnStyle(System.Windows.Forms.SizeType.Absolute, 160F));
            this.tlpMain.ColumnStyles.Add(new System.Windows.Forms.ColumnStyle(System.Windows.Forms.SizeType.Absolute, 10F));
            this.tlpMain.ColumnStyles.Add(new System.Windows.Forms.ColumnStyle(System.Windows.Forms.SizeType.Percent, 100F));
            this.tlpMain.ColumnStyles.Add(new System.Windows.Forms.ColumnStyle(System.Windows.Forms.SizeType.Absolute, 10F));
            this.tlpMain.Controls.Add(this.ucTitleArea1, 0, 0);
            this.tlpMain.Controls.Add(this.pnlButtons, 1, 4);
            this.tlpMain.Controls.Add(this.ucNav1, 1, 2);
            this.tlpMain.Location = new System.Drawing.Point(9, 9);
            this.tlpMain.Margin = new System.Windows.Forms.Padding(0);
            this.tlpMain.Name = "tlpMain";
            this.tlpMain.RowCount = 6;
            this.tlpMain.RowStyles.Add(new System.Windows.Forms.RowStyle(System.Windows.Forms.SizeType.Absolute, 86F));
            this.tlpMain.RowStyles.Add(new System.Windows.Forms.RowStyle(System.Windows.Forms.SizeType.Absolute, 10F));
            this.tlpMain.RowStyles.Add(new System.Windows.Forms.RowStyle(System.Windows.Forms.SizeType.Percent, 100F));
            this.tlpMain.RowStyles.Add(new System.Windows.Forms.RowStyle(System.Windows.Forms.SizeType.Absolute, 10F));
            this.tlpMain.RowStyles.Add(new System.Windows.Forms.RowStyle(System.Windows.Forms.SizeType.Absolute, 25F));
            this.tlpMain.RowStyles.Add(new System.Windows.Forms.RowStyle(System.Windows.Forms.SizeType.Absolute, 10F));
            this.tlpMain.Size = new System.Drawing.Size(606, 303);
            this.tlpMain.TabIndex = 0;
            // 
            // ucTitleArea1
            // 
            this.ucTitleArea1.BackColor = System.Drawing.SystemColors.Window;
            this.ucTitleArea1.BorderStyle = System.Windows.Forms.BorderStyle.FixedSingle;
            this.tlpMain.SetColumnSpan(this.ucTitleArea1, 5);
            this.ucTitleArea1.Dock = System.Windows.Forms.DockStyle.Fill;
            this.ucTitleArea1.Location = new System.Drawing.Point(0, 0);
            this.ucTitleArea1.Margin = new System.Windows.Forms.Padding(0);
            this.ucTitleArea1.Name = "ucTitleArea1";
            this.ucTitleArea1.Size = new System.Drawing.Size(606, 86);
            this.ucTitleArea1.TabIndex = 0;
            this.ucTitleArea1.TabStop = false;
            // 
            // pnlButtons
            // 
            this.tlpMain.SetColumnSpan(this.pnlButtons, 3);
            this.pnlButtons.Controls.Add(this.cmdFinish);
            this.pnlButtons.Controls.Add(this.cmdNext);
            this.pnlButtons.Controls.Add(this.cmdBack);
            this.pnlButtons.Controls.Add(this.cmdCancel);
            this.pnlButtons.Dock = System.Windows.Forms.DockStyle.Fill;
            this.pnlButtons.Location = new System.Drawing.Point(10, 268);
            this.pnlButtons.Margin = new System.Windows.Forms.Padding(0);
            this.pnlButtons.Name = "pnlButtons";
            this.pnlButtons.Size = new System.Drawing.Size(586, 25);
            this.pnlButtons.TabIndex = 2;
            // 
            // cmdFinish
            // 
            this.cmdFinish.Anchor = ((System.Windows.Forms.AnchorStyles)((System.Windows.Forms.AnchorStyles.Top | System.Windows.Forms.AnchorStyles.Right)));
            this.cmdFinish.Location = new System.Drawing.Point(511, 0);
            this.cmdFinish.Margin = new System.Windows.Forms.Padding(3, 0, 0, 0);
            this.cmdFinish.Name = "cmdFinish";
            this.cmdFinish.Size = new System.Drawing.Size(75, 25);
            this.cmdFinish.TabIndex = 3;
            this.cmdFinish.Text = "&Finish";
            this.cmdFinish.UseVisualStyleBackColor = true;
            this.cmdFinish.Click += new System.EventHandler(this.cmdFinish_Click);
            // 
            // cmdNext
            // 
            this.cmdNext.Anchor = ((System.Windows.Forms.AnchorStyles)((System.Windows.Forms.AnchorStyles.Top | System.Windows.Forms.AnchorStyles.Right)));
            this.cmdNext.Location = new System.Drawing.Point(430, 0);
            this.cmdNext.Margin = new System.Windows.Forms.Padding(3, 0, 3, 0);
            this.cmdNext.Name = "cmdNext";
            this.cmdNext.Size = new System.Drawing.Size(75, 25);
            this.cmdNext.TabIndex = 2;
            this.cmdNext.Text = "&Next >>";
            this.cmdNext.UseVisualStyleBackColor = true;
            this.cmdNext.Click += new System.EventHandler(this.cmdNext_Click);
            // 
            // cmdBack
            // 
            this.cmdBack.Anchor = ((System.Windows.Forms.AnchorStyles)((System.Windows.Forms.AnchorStyles.Top | System.Windows.Forms.AnchorStyles.Right)));
            this.cmdBack.Location = new System.Drawing.Point(349, 0);
            this.cmdBack.Margin = new System.Windows.Forms.Padding(3, 0, 3, 0);
            this.cmdBack.Name = "cmdBack";
            this.cmdBack.Size = new System.Drawing.Size(75, 25);
            this.cmdBack.TabIndex = 1;
            this.cmdBack.Text = "<< &Back";
            this.cmdBack.UseVisualStyleBackColor = true;
            this.cmdBack.Click += new System.EventHandler(this.cmdBack_Click);
            // 
            // cmdCancel
            // 
            this.cmdCancel.Anchor = ((System.Windows.Forms.AnchorStyles)((System.Windows.Forms.AnchorStyles.Top | System.Windows.Forms.AnchorStyles.Right)));
            this.cmdCancel.DialogResult = System.Windows.Forms.DialogResult.Cancel;
            this.cmdCancel.Location = new System.Drawing.Point(268, 0);
            this.cmdCancel.Margin = new System.Windows.Forms.Padding(3, 0, 3, 0);
            this.cmdCancel.Name = "cmdCancel";
            this.cmdCancel.Size = new System.Drawing.Size(75, 25);
            this.cmdCancel.TabIndex = 0;
            this.cmdCancel.Text = "Cancel";
            this.cmdCancel.UseVisualStyleBackColor = true;
            this.cmdCancel.Click += new System.EventHandler(this.cmdCancel_Click);
            // 
            // ucNav1
            // 
            this.ucNav1.BackColor = System.Drawing.SystemColors.Window;
            this.ucNav1.BorderStyle = System.Windows.Forms.BorderStyle.Fixed3D;
            this.ucNav1.Dock = System.Windows.Forms.DockStyle.Fill;
            this.ucNav1.Location = new System.Drawing.Point(10, 96);
            this.ucNav1.Margin = new System.Windows.Forms.Padding(0);
            this.ucNav1.Name = "ucNav1";
            this.ucNav1.Size = new System.Drawing.Size(160, 162);
            this.ucNav1.TabIndex = 1;
            this.ucNav1.TabStop = false;
            // 
            // ucImportType1
            // 
            this.ucImportType1.Location = new System.Drawing.Point(635, 9);
            this.ucImportType1.Margin = new System.Windows.Forms.Padding(0);
            this.ucImportType1.Name = "ucImportType1";
            this.ucImportType1.Size = new System.Drawing.Size(160, 64);
            this.ucImportType1.TabIndex = 0;
            // 
            // ucRecordType1
            // 
            this.ucRecordType1.Location = new System.Drawing.Point(815, 9);
            this.ucRecordType1.Margin = new System.Windows.Forms.Padding(0);
            this.ucRecordType1.Name = "ucRecordType1";
            this.ucRecordType1.SelectedRecordType = null;
            this.ucRecordType1.Size = new System.Drawing.Size(160, 64);
            this.ucRecordType1.TabIndex = 1;
            // 
            // ucParentRecord1
            // 
            this.ucParentRecord1.Location = new System.Drawing.Point(635, 89);
            this.ucParentRecord1.Margin = new System.Windows.Forms.Padding(0);
            this.ucParentRecord1.Name = "ucParentRecord1";
            this.ucParentRecord1.Size = new System.Drawing.Size(350, 70);
            this.ucParentRecord1.TabIndex = 2;
            // 
            // ucCustomLayout1
            // 
            this.ucCustomLayout1.Location = new System.Drawing.Point(635, 165);
            this.ucCustomLayout1.Margin = new System.Windows.Forms.Padding(0);
            this.ucCustomLayout1.Name = "ucCustomLayout1";
            this.ucCustomLayout1.Size = new System.Drawing.Size(340, 72);
            this.ucCustomLayout1.TabIndex = 3;
            // 
            // ucColumns1
            // 
            this.ucColumns1.Location = new System.Drawing.Point(635, 253);
            this.ucColumns1.Margin = new System.Windows.Forms.Padding(0);
            this.ucColumns1.Name = "ucColumns1";
            this.ucColumns1.Size = new System.Drawing.Size(160, 72);
            this.ucColumns1.TabIndex = 4;
            // 
            // ucValues1
            // 
            this.ucValues1.Location = new System.Drawing.Point(635, 344);
            this.ucValues1.Margin = new System.Windows.Forms.Padding(0);
            this.ucValues1.Name = "ucValues1";
            this.ucValues1.Size = new System.Drawing.Size(340, 155);
            this.ucValues1.TabIndex = 5;
            // 
            // frmWiz
            // 
            this.AcceptButton = this.cmdNext;
            this.AutoScaleDimensions = new System.Drawing.SizeF(6F, 13F);
            this.AutoScaleMode = System.Windows.Forms.AutoScaleMode.Font;
            this.CancelButton = this.cmdCancel;
            this.ClientSize = new System.Drawing.Size(624, 381);
            this.Controls.Add(this.ucCustomLayout1);
            this.Controls.Add(this.ucValues1);
            this.Controls.Add(this.ucColumns1);
            this.Controls.Add(this.ucParentRecord1);
            this.Controls.Add(this.ucRecordType1);
            this.Controls.Add(this.ucImportType1);
            this.Controls.Add(this.tlpMain);
            this.MinimumSize = new System.Drawing.Size(345, 320);
            this.Name = "frmWiz";
            this.Text = "Office Connector Import Wizard";
            this.Activated += new System.EventHandler(this.frmWiz_Activated);
            this.FormClosing += new System.Windows.Forms.FormClosingEventHandler(this.frmWiz_FormClosing);
            this.Load += new System.EventHandler(this.frmWiz_Load);
            this.tlpMain.ResumeLayout(false);
            this.pnlButtons.ResumeLayout(false);
            this.ResumeLayout(false);

        }

        #endregion

        private Controls.ucTitleArea ucTitleArea1;
        private Lorrorio.OC.Import.Wizard.Controls.ucNav ucNav1;
        private Controls.ucImportType ucImportType1;
        private Controls.ucRecordType ucRecordType1;
        private Controls.ucParentRecord ucParentRecord1;
        private Controls.ucCustomLayout ucCustomLayout1;
        private System.Windows.Forms.Panel pnlButtons;
        private Controls.ucColumns ucColumns1;
        private Controls.ucValues ucValues1;
        private System.Windows.Forms.Button cmdCancel;
        private System.Windows.Forms.Button cmdBack;
        private System.Windows.Forms.Button cmdNext;
        private System.Windows.Forms.Button cmdFinish;
        private Lorrorio.CoreUI.UserControls.NoFlickerTableLayoutPanel tlpMain;
    }
}
