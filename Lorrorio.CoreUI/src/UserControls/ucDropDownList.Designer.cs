namespace Lorrorio.CoreUI.UserControls
{
	partial class ucDropDownList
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

		#region Component Designer generated code

		/// <summary> 
		/// Required method for Designer support - do not modify 
		/// the contents of this method with the code editor.
		/// </summary>
		private void InitializeComponent()
		{
			this.txtDisplay = new System.Windows.Forms.TextBox();
			this.tlpDropDownList = new Lorrorio.CoreUI.UserControls.NoFlickerTableLayoutPanel();
			this.cboDropList = new System.Windows.Forms.ComboBox();
			this.cmdEllipses = new System.Windows.Forms.Button();
			this.SuspendLayout();
			// 
			// txtDisplay
			// 
			this.txtDisplay.Location = new System.Drawing.Point(239, 4);
			this.txtDisplay.Margin = new System.Windows.Forms.Padding(0);
			this.txtDisplay.Name = "txtDisplay";
			this.txtDisplay.Size = new System.Drawing.Size(58, 20);
			this.txtDisplay.TabIndex = 0;
			this.txtDisplay.Visible = false;
			// 
			// tlpDropDownList
			// 
			this.tlpDropDownList.ColumnCount = 2;
			this.tlpDropDownList.ColumnStyles.Add(new System.Windows.Forms.ColumnStyle(System.Windows.Forms.SizeType.Percent, 100F));
			this.tlpDropDownList.ColumnStyles.Add(new System.Windows.Forms.ColumnStyle(System.Windows.Forms.SizeType.Absolute, 23F));
			this.tlpDropDownList.Location = new System.Drawing.Point(8, 1);
			this.tlpDropDownList.Margin = new System.Windows.Forms.Padding(0);
			this.tlpDropDownList.Name = "tlpDropDownList";
			this.tlpDropDownList.RowCount = 1;
			this.tlpDropDownList.RowStyles.Add(new System.Windows.Forms.RowStyle(System.Windows.Forms.SizeType.Absolute, 24F));
			this.tlpDropDownList.Size = new System.Drawing.Size(132, 24);
			this.tlpDropDownList.TabIndex = 0;
			// 
			// cboDropList
			// 
			this.cboDropList.BackColor = System.Drawing.SystemColors.Window;
			this.cboDropList.Location = new System.Drawing.Point(171, 3);
			this.cboDropList.Margin = new System.Windows.Forms.Padding(0);
			this.cboDropList.Name = "cboDropList";
			this.cboDropList.Size = new System.Drawing.Size(60, 21);
			this.cboDropList.TabIndex = 0;
			this.cboDropList.SelectedIndexChanged += new System.EventHandler(this.cboDropList_SelectedIndexChanged);
			this.cboDropList.KeyDown += new System.Windows.Forms.KeyEventHandler(this.cboDropList_KeyDown);
			this.cboDropList.KeyUp += new System.Windows.Forms.KeyEventHandler(this.cboDropList_KeyUp);
			this.cboDropList.Resize += new System.EventHandler(this.cboDropList_Resize);
			// 
			// cmdEllipses
			// 
			this.cmdEllipses.Location = new System.Drawing.Point(143, 2);
			this.cmdEllipses.Margin = new System.Windows.Forms.Padding(0);
			this.cmdEllipses.Name = "cmdEllipses";
			this.cmdEllipses.Size = new System.Drawing.Size(23, 24);
			this.cmdEllipses.TabIndex = 0;
			this.cmdEllipses.Text = "...";
			this.cmdEllipses.UseVisualStyleBackColor = true;
			this.cmdEllipses.Visible = false;
			this.cmdEllipses.Click += new System.EventHandler(this.cmdEllipses_Click);
			// 
			// ucDropDownList
			// 
			this.AutoScaleDimensions = new System.Drawing.SizeF(6F, 13F);
			this.AutoScaleMode = System.Windows.Forms.AutoScaleMode.Font;
			this.Controls.Add(this.cmdEllipses);
			this.Controls.Add(this.cboDropList);
			this.Controls.Add(this.txtDisplay);
			this.Controls.Add(this.tlpDropDownList);
			this.Name = "ucDropDownList";
			this.Size = new System.Drawing.Size(301, 29);
			this.Load += new System.EventHandler(this.ucDropDownList_Load);
			this.ResumeLayout(false);
			this.PerformLayout();
		}

		#endregion

		private System.Windows.Forms.TextBox txtDisplay;
		private NoFlickerTableLayoutPanel tlpDropDownList;
		protected System.Windows.Forms.ComboBox cboDropList;
        protected System.Windows.Forms.Button cmdEllipses;


	}
}
