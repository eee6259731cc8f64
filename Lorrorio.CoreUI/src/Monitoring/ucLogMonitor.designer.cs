using System;

namespace Lorrorio.CoreUI.Monitoring {
	partial class ucLogMonitor {

		#region Fields

		private System.ComponentModel.IContainer components;
		private System.Windows.Forms.DataGridView dgvLog;
		private System.Windows.Forms.TableLayoutPanel tlpMain;
		private System.Windows.Forms.Panel pnlToolbar;
		private System.Windows.Forms.Button btnPlayPause;
		private System.Windows.Forms.Button btnAutosize;
		private System.Windows.Forms.Button btnClearGrid;
		private System.Windows.Forms.Button btnFindInGrid;
		private System.Windows.Forms.Button btnCopyAll;
		private System.Windows.Forms.Button btnDeleteLog;
		private Lorrorio.CoreUI.UserControls.FindScroller findScroller1;
		private System.Windows.Forms.CheckBox chkIsTracing;
		private System.Windows.Forms.LinkLabel linkOpenLogFile;
		private System.Windows.Forms.ContextMenuStrip contextMenu;
		private System.Windows.Forms.ToolStripMenuItem mnuHideSelectedColumns;
		private System.Windows.Forms.ToolStripMenuItem mnuShowAllColumns;
		#endregion

		#region Dispose

		/// <summary> Clean up any resources being used. </summary>
		protected override void Dispose(bool disposing) {
			if (disposing && (this.components != null)) {
				this.components.Dispose();}
			base.Dispose(disposing);
		}

		#endregion

		#region Component Designer generated code

		/// <summary> Required method for Designer support </summary>
		private void InitializeComponent() {
			this.components = new System.ComponentModel.Container();
			this.dgvLog = new System.Windows.Forms.DataGridView();
			this.tlpMain = new System.Windows.Forms.TableLayoutPanel();
			this.pnlToolbar = new System.Windows.Forms.Panel();
			this.linkOpenLogFile = new System.Windows.Forms.LinkLabel();
			this.chkIsTracing = new System.Windows.Forms.CheckBox();
			this.btnDeleteLog = new System.Windows.Forms.Button();
			this.btnCopyAll = new System.Windows.Forms.Button();
			this.btnAutosize = new System.Windows.Forms.Button();
			this.btnClearGrid = new System.Windows.Forms.Button();
			this.btnFindInGrid = new System.Windows.Forms.Button();
			this.btnPlayPause = new System.Windows.Forms.Button();
			this.contextMenu = new System.Windows.Forms.ContextMenuStrip(this.components);
			this.mnuHideSelectedColumns = new System.Windows.Forms.ToolStripMenuItem();
			this.mnuShowAllColumns = new System.Windows.Forms.ToolStripMenuItem();
			this.findScroller1 = new Lorrorio.CoreUI.UserControls.FindScroller();
			((System.ComponentModel.ISupportInitialize)(this.dgvLog)).BeginInit();
			this.tlpMain.SuspendLayout();
			this.pnlToolbar.SuspendLayout();
			this.contextMenu.SuspendLayout();
			this.SuspendLayout();
			// 
			// dgvLog
			// 
			this.dgvLog.BorderStyle = System.Windows.Forms.BorderStyle.None;
			this.dgvLog.ColumnHeadersHeightSizeMode = System.Windows.Forms.DataGridViewColumnHeadersHeightSizeMode.AutoSize;
			this.dgvLog.Location = new System.Drawing.Point(0, 49);
			this.dgvLog.Margin = new System.Windows.Forms.Padding(0);
			this.dgvLog.Name = "dgvLog";
			this.dgvLog.Size = new System.Drawing.Size(632, 189);
			this.dgvLog.TabIndex = 1;
			this.dgvLog.CellContentClick += new System.Windows.Forms.DataGridViewCellEventHandler(this.dgvLog_CellContentClick);
			this.dgvLog.KeyDown += new System.Windows.Forms.KeyEventHandler(this.dgvLog_KeyDown);
			this.dgvLog.ColumnHeaderMouseClick += new System.Windows.Forms.DataGridViewCellMouseEventHandler(this.dgvLog_ColumnHeaderMouseClick);
			// 
			// tlpMain
			// 
			this.tlpMain.ColumnCount = 1;
			this.tlpMain.ColumnStyles.Add(new System.Windows.Forms.ColumnStyle(System.Windows.Forms.SizeType.Percent, 100F));
			this.tlpMain.Controls.Add(this.dgvLog, 0, 2);
			this.tlpMain.Controls.Add(this.findScroller1, 0, 1);
			this.tlpMain.Controls.Add(this.pnlToolbar, 0, 0);
			this.tlpMain.Location = new System.Drawing.Point(0, 0);
			this.tlpMain.Name = "tlpMain";
			this.tlpMain.RowCount = 3;
			this.tlpMain.RowStyles.Add(new System.Windows.Forms.RowStyle());
			this.tlpMain.RowStyles.Add(new System.Windows.Forms.RowStyle(System.Windows.Forms.SizeType.Absolute, 21F));
			this.tlpMain.RowStyles.Add(new System.Windows.Forms.RowStyle(System.Windows.Forms.SizeType.Percent, 100F));
			this.tlpMain.Size = new System.Drawing.Size(855, 253);
			this.tlpMain.TabIndex = 0;
			// 
			// pnlToolbar
			// 
			this.pnlToolbar.Controls.Add(this.linkOpenLogFile);
			this.pnlToolbar.Controls.Add(this.chkIsTracing);
			this.pnlToolbar.Controls.Add(this.btnDeleteLog);
			this.pnlToolbar.Controls.Add(this.btnCopyAll);
			this.pnlToolbar.Controls.Add(this.btnAutosize);
			this.pnlToolbar.Controls.Add(this.btnClearGrid);
			this.pnlToolbar.Controls.Add(this.btnFindInGrid);
			this.pnlToolbar.Controls.Add(this.btnPlayPause);
			this.pnlToolbar.Dock = System.Windows.Forms.DockStyle.Fill;
			this.pnlToolbar.Location = new System.Drawing.Point(0, 0);
			this.pnlToolbar.Margin = new System.Windows.Forms.Padding(0);
			this.pnlToolbar.Name = "pnlToolbar";
			this.pnlToolbar.Size = new System.Drawing.Size(855, 28);
			this.pnlToolbar.TabIndex = 2;
			// 
			// linkOpenLogFile
			// 
			this.linkOpenLogFile.AutoSize = true;
			this.linkOpenLogFile.Location = new System.Drawing.Point(554, 9);
			this.linkOpenLogFile.Name = "linkOpenLogFile";
			this.linkOpenLogFile.Size = new System.Drawing.Size(69, 13);
			this.linkOpenLogFile.TabIndex = 7;
			this.linkOpenLogFile.TabStop = true;
			this.linkOpenLogFile.Text = "Log File Path";
			this.linkOpenLogFile.LinkClicked += new System.Windows.Forms.LinkLabelLinkClickedEventHandler(this.linkOpenLogFile_LinkClicked);
			// 
			// chkIsTracing
			// 
			this.chkIsTracing.AutoSize = true;
			this.chkIsTracing.Location = new System.Drawing.Point(446, 7);
			this.chkIsTracing.Name = "chkIsTracing";
			this.chkIsTracing.Size = new System.Drawing.Size(94, 17);
			this.chkIsTracing.TabIndex = 6;
			this.chkIsTracing.Text = "Enable &tracing";
			this.chkIsTracing.UseVisualStyleBackColor = true;
			this.chkIsTracing.CheckedChanged += new System.EventHandler(this.chkIsTracing_CheckedChanged);
			// 
			// btnDeleteLog
			// 
			this.btnDeleteLog.Image = global::Lorrorio.CoreUI.Properties.Resources.DeleteFile;
			this.btnDeleteLog.ImageAlign = System.Drawing.ContentAlignment.MiddleLeft;
			this.btnDeleteLog.Location = new System.Drawing.Point(273, 0);
			this.btnDeleteLog.Margin = new System.Windows.Forms.Padding(0);
			this.btnDeleteLog.Name = "btnDeleteLog";
			this.btnDeleteLog.Size = new System.Drawing.Size(107, 28);
			this.btnDeleteLog.TabIndex = 4;
			this.btnDeleteLog.Text = "Delete Log File";
			this.btnDeleteLog.TextAlign = System.Drawing.ContentAlignment.MiddleRight;
			this.btnDeleteLog.UseVisualStyleBackColor = true;
			this.btnDeleteLog.Click += new System.EventHandler(this.btnDeleteLog_Click);
			// 
			// btnCopyAll
			// 
			this.btnCopyAll.Image = global::Lorrorio.CoreUI.Properties.Resources.Copy;
			this.btnCopyAll.ImageAlign = System.Drawing.ContentAlignment.MiddleLeft;
			this.btnCopyAll.Location = new System.Drawing.Point(202, 0);
			this.btnCopyAll.Margin = new System.Windows.Forms.Padding(0);
			this.btnCopyAll.Name = "btnCopyAll";
			this.btnCopyAll.Size = new System.Drawing.Size(71, 28);
			this.btnCopyAll.TabIndex = 3;
			this.btnCopyAll.Text = "Copy All";
			this.btnCopyAll.TextAlign = System.Drawing.ContentAlignment.MiddleRight;
			this.btnCopyAll.UseVisualStyleBackColor = true;
			this.btnCopyAll.Click += new System.EventHandler(this.btnCopyAll_Click);
			// 
			// btnAutosize
			// 
			this.btnAutosize.Image = global::Lorrorio.CoreUI.Properties.Resources.AutosizeGrid;
			this.btnAutosize.ImageAlign = System.Drawing.ContentAlignment.MiddleLeft;
			this.btnAutosize.Location = new System.Drawing.Point(127, 0);
			this.btnAutosize.Margin = new System.Windows.Forms.Padding(0);
			this.btnAutosize.Name = "btnAutosize";
			this.btnAutosize.Size = new System.Drawing.Size(75, 28);
			this.btnAutosize.TabIndex = 2;
			this.btnAutosize.Text = "Autosize";
			this.btnAutosize.TextAlign = System.Drawing.ContentAlignment.MiddleRight;
			this.btnAutosize.UseVisualStyleBackColor = true;
			this.btnAutosize.Click += new System.EventHandler(this.btnAutosize_Click);
			// 
			// btnClearGrid
			// 
			this.btnClearGrid.Image = global::Lorrorio.CoreUI.Properties.Resources.DeleteAll;
			this.btnClearGrid.ImageAlign = System.Drawing.ContentAlignment.MiddleLeft;
			this.btnClearGrid.Location = new System.Drawing.Point(63, 0);
			this.btnClearGrid.Margin = new System.Windows.Forms.Padding(0);
			this.btnClearGrid.Name = "btnClearGrid";
			this.btnClearGrid.Size = new System.Drawing.Size(64, 28);
			this.btnClearGrid.TabIndex = 1;
			this.btnClearGrid.Text = "&Clear";
			this.btnClearGrid.TextAlign = System.Drawing.ContentAlignment.MiddleRight;
			this.btnClearGrid.UseVisualStyleBackColor = true;
			this.btnClearGrid.Click += new System.EventHandler(this.btnClearGrid_Click);
			// 
			// btnFindInGrid
			// 
			this.btnFindInGrid.Image = global::Lorrorio.CoreUI.Properties.Resources.SearchGrid;
			this.btnFindInGrid.ImageAlign = System.Drawing.ContentAlignment.MiddleLeft;
			this.btnFindInGrid.Location = new System.Drawing.Point(380, 0);
			this.btnFindInGrid.Margin = new System.Windows.Forms.Padding(0);
			this.btnFindInGrid.Name = "btnFindInGrid";
			this.btnFindInGrid.Size = new System.Drawing.Size(52, 28);
			this.btnFindInGrid.TabIndex = 5;
			this.btnFindInGrid.Text = "&Find";
			this.btnFindInGrid.TextAlign = System.Drawing.ContentAlignment.MiddleRight;
			this.btnFindInGrid.UseVisualStyleBackColor = true;
			this.btnFindInGrid.Click += new System.EventHandler(this.btnFindInGrid_Click);
			// 
			// btnPlayPause
			// 
			this.btnPlayPause.Image = global::Lorrorio.CoreUI.Properties.Resources.Pause;
			this.btnPlayPause.ImageAlign = System.Drawing.ContentAlignment.MiddleLeft;
			this.btnPlayPause.Location = new System.Drawing.Point(0, 0);
			this.btnPlayPause.Margin = new System.Windows.Forms.Padding(0);
			this.btnPlayPause.Name = "btnPlayPause";
			this.btnPlayPause.Size = new System.Drawing.Size(63, 28);
			this.btnPlayPause.TabIndex = 0;
			this.btnPlayPause.Text = "&Pause";
			this.btnPlayPause.TextAlign = System.Drawing.ContentAlignment.MiddleRight;
			this.btnPlayPause.UseVisualStyleBackColor = true;
			this.btnPlayPause.Click += new System.EventHandler(this.btnPlayPause_Click);
			// 
			// contextMenu
			// 
			this.contextMenu.Items.AddRange(new System.Windows.Forms.ToolStripItem[] {
            this.mnuHideSelectedColumns,
            this.mnuShowAllColumns});
			this.contextMenu.Name = "contextMenu";
			this.contextMenu.Size = new System.Drawing.Size(190, 48);
			// 
			// mnuHideSelectedColumns
			// 
			this.mnuHideSelectedColumns.Name = "mnuHideSelectedColumns";
			this.mnuHideSelectedColumns.Size = new System.Drawing.Size(189, 22);
			this.mnuHideSelectedColumns.Text = "Hide selected column";
			this.mnuHideSelectedColumns.Click += new System.EventHandler(this.mnuHideSelectedColumns_Click);
			// 
			// mnuShowAllColumns
			// 
			this.mnuShowAllColumns.Name = "mnuShowAllColumns";
			this.mnuShowAllColumns.Size = new System.Drawing.Size(189, 22);
			this.mnuShowAllColumns.Text = "&Show all columns";
			this.mnuShowAllColumns.Click += new System.EventHandler(this.mnuShowAllColumns_Click);
			// 
			// findScroller1
			// 
			this.findScroller1.Location = new System.Drawing.Point(0, 28);
			this.findScroller1.Margin = new System.Windows.Forms.Padding(0);
			this.findScroller1.MaximumSize = new System.Drawing.Size(5000, 21);
			this.findScroller1.MinimumSize = new System.Drawing.Size(80, 21);
			this.findScroller1.Name = "findScroller1";
			this.findScroller1.Size = new System.Drawing.Size(490, 21);
			this.findScroller1.TabIndex = 0;
			this.findScroller1.TextChanged += new System.EventHandler(this.findScroller1_TextChanged);
			this.findScroller1.Close += new System.EventHandler(this.findScroller1_Close);
			this.findScroller1.SeekPrevious += new System.EventHandler(this.findScroller1_SeekPrevious);
			this.findScroller1.SeekNext += new System.EventHandler(this.findScroller1_SeekNext);
			// 
			// ucLogMonitor
			// 
			this.AutoScaleMode = System.Windows.Forms.AutoScaleMode.Inherit;
			this.Controls.Add(this.tlpMain);
			this.Name = "ucLogMonitor";
			this.Size = new System.Drawing.Size(905, 275);
			this.Load += new System.EventHandler(this.LogMonitor_Load);
			((System.ComponentModel.ISupportInitialize)(this.dgvLog)).EndInit();
			this.tlpMain.ResumeLayout(false);
			this.pnlToolbar.ResumeLayout(false);
			this.pnlToolbar.PerformLayout();
			this.contextMenu.ResumeLayout(false);
			this.ResumeLayout(false);
		}
		#endregion

	}
}
