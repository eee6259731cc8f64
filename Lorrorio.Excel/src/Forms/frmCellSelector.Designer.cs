namespace Lorrorio.Excel.Forms {
  partial class frmCellSelector {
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

      #region Windows Form Designer generated code

      /// <summary>
      /// Required method for Designer support - do not modify
      /// the contents of this method with the code editor.
      /// </summary>
      private void InitializeComponent() {
        this.noFlickerTableLayoutPanel1 = new Lorrorio.CoreUI.UserControls.NoFlickerTableLayoutPanel();
        this.cmdOK = new System.Windows.Forms.Button();
        this.cmdCancel = new System.Windows.Forms.Button();
        this.ucCellSelector1 = new Lorrorio.Excel.UserControls.ucCellSelector();
        this.lblPrompt = new System.Windows.Forms.Label();
        this.noFlickerTableLayoutPanel1.SuspendLayout();
        this.SuspendLayout();
        // 
        // noFlickerTableLayoutPanel1
        // 
        this.noFlickerTableLayoutPanel1.ColumnCount = 6;
        this.noFlickerTableLayoutPanel1.ColumnStyles.Add(new System.Windows.Forms.ColumnStyle(System.Windows.Forms.SizeType.Absolute, 10F));
        this.noFlickerTableLayoutPanel1.ColumnStyles.Add(new System.Windows.Forms.ColumnStyle(System.Windows.Forms.SizeType.Percent, 100F));
        this.noFlickerTableLayoutPanel1.ColumnStyles.Add(new System.Windows.Forms.ColumnStyle(System.Windows.Forms.SizeType.Absolute, 75F));
        this.noFlickerTableLayoutPanel1.ColumnStyles.Add(new System.Windows.Forms.ColumnStyle(System.Windows.Forms.SizeType.Absolute, 10F));
        this.noFlickerTableLayoutPanel1.ColumnStyles.Add(new System.Windows.Forms.ColumnStyle(System.Windows.Forms.SizeType.Absolute, 75F));
        this.noFlickerTableLayoutPanel1.ColumnStyles.Add(new System.Windows.Forms.ColumnStyle(System.Windows.Forms.SizeType.Absolute, 10F));
        this.noFlickerTableLayoutPanel1.Controls.Add(this.cmdOK, 2, 5);
        this.noFlickerTableLayoutPanel1.Controls.Add(this.cmdCancel, 4, 5);
        this.noFlickerTableLayoutPanel1.Controls.Add(this.ucCellSelector1, 1, 3);
        this.noFlickerTableLayoutPanel1.Controls.Add(this.lblPrompt, 1, 1);
        this.noFlickerTableLayoutPanel1.Dock = System.Windows.Forms.DockStyle.Fill;
        this.noFlickerTableLayoutPanel1.Location = new System.Drawing.Point(0, 0);
        this.noFlickerTableLayoutPanel1.Margin = new System.Windows.Forms.Padding(0);
        this.noFlickerTableLayoutPanel1.Name = "noFlickerTableLayoutPanel1";
        this.noFlickerTableLayoutPanel1.RowCount = 7;
        this.noFlickerTableLayoutPanel1.RowStyles.Add(new System.Windows.Forms.RowStyle(System.Windows.Forms.SizeType.Absolute, 10F));
        this.noFlickerTableLayoutPanel1.RowStyles.Add(new System.Windows.Forms.RowStyle(System.Windows.Forms.SizeType.Percent, 100F));
        this.noFlickerTableLayoutPanel1.RowStyles.Add(new System.Windows.Forms.RowStyle(System.Windows.Forms.SizeType.Absolute, 10F));
        this.noFlickerTableLayoutPanel1.RowStyles.Add(new System.Windows.Forms.RowStyle(System.Windows.Forms.SizeType.Absolute, 25F));
        this.noFlickerTableLayoutPanel1.RowStyles.Add(new System.Windows.Forms.RowStyle(System.Windows.Forms.SizeType.Absolute, 10F));
        this.noFlickerTableLayoutPanel1.RowStyles.Add(new System.Windows.Forms.RowStyle(System.Windows.Forms.SizeType.Absolute, 25F));
        this.noFlickerTableLayoutPanel1.RowStyles.Add(new System.Windows.Forms.RowStyle(System.Windows.Forms.SizeType.Absolute, 10F));
        this.noFlickerTableLayoutPanel1.Size = new System.Drawing.Size(363, 205);
        this.noFlickerTableLayoutPanel1.TabIndex = 0;
        // 
        // cmdOK
        // 
        this.cmdOK.DialogResult = System.Windows.Forms.DialogResult.OK;
        this.cmdOK.Dock = System.Windows.Forms.DockStyle.Fill;
        this.cmdOK.Location = new System.Drawing.Point(193, 170);
        this.cmdOK.Margin = new System.Windows.Forms.Padding(0);
        this.cmdOK.Name = "cmdOK";
        this.cmdOK.Size = new System.Drawing.Size(75, 25);
        this.cmdOK.TabIndex = 2;
        this.cmdOK.Text = "OK";
        this.cmdOK.UseVisualStyleBackColor = true;
        // 
        // cmdCancel
        // 
        this.cmdCancel.DialogResult = System.Windows.Forms.DialogResult.Cancel;
        this.cmdCancel.Dock = System.Windows.Forms.DockStyle.Fill;
        this.cmdCancel.Location = new System.Drawing.Point(278, 170);
        this.cmdCancel.Margin = new System.Windows.Forms.Padding(0);
        this.cmdCancel.Name = "cmdCancel";
        this.cmdCancel.Size = new System.Drawing.Size(75, 25);
        this.cmdCancel.TabIndex = 3;
        this.cmdCancel.Text = "Cancel";
        this.cmdCancel.UseVisualStyleBackColor = true;
        // 
        // ucCellSelector1
        // 
        this.noFlickerTableLayoutPanel1.SetColumnSpan(this.ucCellSelector1, 4);
        this.ucCellSelector1.Dock = System.Windows.Forms.DockStyle.Fill;
        this.ucCellSelector1.Location = new System.Drawing.Point(10, 135);
        this.ucCellSelector1.Margin = new System.Windows.Forms.Padding(0);
        this.ucCellSelector1.Name = "ucCellSelector1";
        this.ucCellSelector1.Size = new System.Drawing.Size(343, 25);
        this.ucCellSelector1.TabIndex = 0;
        this.ucCellSelector1.PromptForCellAddress += new System.EventHandler<PromptForCellAddressEventArgs>(this.ucCellSelector1_PromptForCellAddress);
        // 
        // lblPrompt
        // 
        this.lblPrompt.AutoSize = true;
        this.noFlickerTableLayoutPanel1.SetColumnSpan(this.lblPrompt, 4);
        this.lblPrompt.Dock = System.Windows.Forms.DockStyle.Fill;
        this.lblPrompt.Location = new System.Drawing.Point(10, 10);
        this.lblPrompt.Margin = new System.Windows.Forms.Padding(0);
        this.lblPrompt.Name = "lblPrompt";
        this.lblPrompt.Size = new System.Drawing.Size(343, 115);
        this.lblPrompt.TabIndex = 1;
        this.lblPrompt.Text = "Prompt text";
        // 
        // frmCellSelector
        // 
        this.AcceptButton = this.cmdOK;
        this.AutoScaleDimensions = new System.Drawing.SizeF(6F, 13F);
        this.AutoScaleMode = System.Windows.Forms.AutoScaleMode.Font;
        this.CancelButton = this.cmdCancel;
        this.ClientSize = new System.Drawing.Size(363, 205);
        this.Controls.Add(this.noFlickerTableLayoutPanel1);
        this.MaximizeBox = false;
        this.MinimizeBox = false;
        this.Name = "frmCellSelector";
        this.Text = "frmCellSelector";
        this.noFlickerTableLayoutPanel1.ResumeLayout(false);
        this.noFlickerTableLayoutPanel1.PerformLayout();
        this.ResumeLayout(false);

      }

      #endregion

      private Lorrorio.CoreUI.UserControls.NoFlickerTableLayoutPanel noFlickerTableLayoutPanel1;
      private System.Windows.Forms.Label lblPrompt;
      private Lorrorio.Excel.UserControls.ucCellSelector ucCellSelector1;
      private System.Windows.Forms.Button cmdOK;
      private System.Windows.Forms.Button cmdCancel;
  }
}
