namespace Lorrorio.OC.Import.Wizard.Controls {
	partial class ucCustomLayout {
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
		private void InitializeComponent () {
			this.tlpMain = new Lorrorio.CoreUI.UserControls.NoFlickerTableLayoutPanel();
			this.lvwLayout = new Lorrorio.CoreUI.UserControls.ListView.StandardListView();
			this.lvwColumns = new Lorrorio.CoreUI.UserControls.ListView.StandardListView();
			this.tlpMain.SuspendLayout();
			this.SuspendLayout();
			// 
			// tlpMain
			// 
			this.tlpMain.ColumnCount = 3;
			this.tlpMain.ColumnStyles.Add(new System.Windows.Forms.ColumnStyle(System.Windows.Forms.SizeType.Percent, 50F));
			this.tlpMain.ColumnStyles.Add(new System.Windows.Forms.ColumnStyle(System.Windows.Forms.SizeType.Absolute, 20F));
			this.tlpMain.ColumnStyles.Add(new System.Windows.Forms.ColumnStyle(System.Windows.Forms.SizeType.Percent, 50F));
			this.tlpMain.Controls.Add(this.lvwLayout, 0, 0);
			this.tlpMain.Controls.Add(this.lvwColumns, 2, 0);
			this.tlpMain.Dock = System.Windows.Forms.DockStyle.Fill;
			this.tlpMain.Location = new System.Drawing.Point(0, 0);
			this.tlpMain.Margin = new System.Windows.Forms.Padding(0);
			this.tlpMain.Name = "tlpMain";
			this.tlpMain.RowCount = 1;
			this.tlpMain.RowStyles.Add(new System.Windows.Forms.RowStyle(System.Windows.Forms.SizeType.Percent, 100F));
			this.tlpMain.RowStyles.Add(new System.Windows.Forms.RowStyle(System.Windows.Forms.SizeType.Absolute, 20F));
			this.tlpMain.Size = new System.Drawing.Size(340, 110);
			this.tlpMain.TabIndex = 0;
			// 
			// lvwLayout
			// 
			this.lvwLayout.Dock = System.Windows.Forms.DockStyle.Fill;
			this.lvwLayout.Location = new System.Drawing.Point(0, 0);
			this.lvwLayout.Margin = new System.Windows.Forms.Padding(0);
			this.lvwLayout.Name = "lvwLayout";
			this.lvwLayout.Size = new System.Drawing.Size(160, 110);
			this.lvwLayout.StretchLastColumn = true;
			this.lvwLayout.TabIndex = 0;
			this.lvwLayout.UseCompatibleStateImageBehavior = false;
			this.lvwLayout.SelectedIndexChanged += new System.EventHandler(this.lvwLayout_SelectedIndexChanged);
			this.lvwLayout.MouseDoubleClick += new System.Windows.Forms.MouseEventHandler(this.lvwLayout_MouseDoubleClick);
			// 
			// lvwColumns
			// 
			this.lvwColumns.Dock = System.Windows.Forms.DockStyle.Fill;
			this.lvwColumns.Location = new System.Drawing.Point(180, 0);
			this.lvwColumns.Margin = new System.Windows.Forms.Padding(0);
			this.lvwColumns.Name = "lvwColumns";
			this.lvwColumns.Size = new System.Drawing.Size(160, 110);
			this.lvwColumns.StretchLastColumn = true;
			this.lvwColumns.TabIndex = 1;
			this.lvwColumns.UseCompatibleStateImageBehavior = false;
			// 
			// ucCustomLayout
			// 
			this.AutoScaleDimensions = new System.Drawing.SizeF(6F, 13F);
			this.AutoScaleMode = System.Windows.Forms.AutoScaleMode.Font;
			this.Controls.Add(this.tlpMain);
			this.Name = "ucCustomLayout";
			this.Size = new System.Drawing.Size(340, 110);
			this.tlpMain.ResumeLayout(false);
			this.ResumeLayout(false);

		}

		#endregion

		private Lorrorio.CoreUI.UserControls.NoFlickerTableLayoutPanel tlpMain;
		private Lorrorio.CoreUI.UserControls.ListView.StandardListView lvwLayout;
		private Lorrorio.CoreUI.UserControls.ListView.StandardListView lvwColumns;
	}
}
