using Lorrorio.CoreUI.UserControls;

namespace Lorrorio.Core.LogMonitor
{
    partial class ucLogMonitor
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
			this.components = new System.ComponentModel.Container();
			System.Windows.Forms.DataGridViewCellStyle dataGridViewCellStyle1 = new System.Windows.Forms.DataGridViewCellStyle();
			this.tlpMain = new Lorrorio.CoreUI.UserControls.NoFlickerTableLayoutPanel();
			this.flpToolBar = new System.Windows.Forms.FlowLayoutPanel();
			this.btnPlayPause = new System.Windows.Forms.Button();
			this.btnClearGrid = new System.Windows.Forms.Button();
			this.btnAutosize = new System.Windows.Forms.Button();
			this.btnCopyAll = new System.Windows.Forms.Button();
			this.btnDeleteLog = new System.Windows.Forms.Button();
			this.btnFindInGrid = new System.Windows.Forms.Button();
			this.chkAutoScroll = new System.Windows.Forms.CheckBox();
			this.chkIsTracing = new System.Windows.Forms.CheckBox();
			this.txtOpenLogFile = new Lorrorio.CoreUI.UserControls.FileBrowserTextBox();
			this.findScroller1 = new Lorrorio.CoreUI.UserControls.FindScroller();
			this.dgvLog = new Lorrorio.CoreUI.UserControls.StandardDataGridView();
			this.contextMenu = new System.Windows.Forms.ContextMenuStrip(this.components);
			this.mnuHideSelectedColumns = new System.Windows.Forms.ToolStripMenuItem();
			this.toolStripSeparator1 = new System.Windows.Forms.ToolStripSeparator();
			this.mnuUserColumns = new System.Windows.Forms.ToolStripMenuItem();
			this.mnuShowAllColumns = new System.Windows.Forms.ToolStripMenuItem();
			this.mnuAutoscroll = new System.Windows.Forms.ToolStripMenuItem();
			this.tlpMain.SuspendLayout();
			this.flpToolBar.SuspendLayout();
			((System.ComponentModel.ISupportInitialize)(this.dgvLog)).BeginInit();
			this.contextMenu.SuspendLayout();
			this.SuspendLayout();
			// 
			// tlpMain
			// 
			this.tlpMain.ColumnCount = 1;
			this.tlpMain.ColumnStyles.Add(new System.Windows.Forms.ColumnStyle(System.Windows.Forms.SizeType.Percent, 100F));
			this.tlpMain.Controls.Add(this.flpToolBar, 0, 0);
			this.tlpMain.Controls.Add(this.findScroller1, 0, 1);
			this.tlpMain.Controls.Add(this.dgvLog, 0, 2);
			this.tlpMain.Dock = System.Windows.Forms.DockStyle.Fill;
			this.tlpMain.Location = new System.Drawing.Point(0, 0);
			this.tlpMain.Margin = new System.Windows.Forms.Padding(0);
			this.tlpMain.Name = "tlpMain";
			this.tlpMain.RowCount = 3;
			this.tlpMain.RowStyles.Add(new System.Windows.Forms.RowStyle());
			this.tlpMain.RowStyles.Add(new System.Windows.Forms.RowStyle(System.Windows.Forms.SizeType.Absolute, 21F));
			this.tlpMain.RowStyles.Add(new System.Windows.Forms.RowStyle(System.Windows.Forms.SizeType.Percent, 100F));
			this.tlpMain.Size = new System.Drawing.Size(807, 294);
			this.tlpMain.TabIndex = 0;
			// 
			// flpToolBar
			// 
			this.flpToolBar.Controls.Add(this.btnPlayPause);
			this.flpToolBar.Controls.Add(this.btnClearGrid);
			this.flpToolBar.Controls.Add(this.btnAutosize);
			this.flpToolBar.Controls.Add(this.btnCopyAll);
			this.flpToolBar.Controls.Add(this.btnDeleteLog);
			this.flpToolBar.Controls.Add(this.btnFindInGrid);
			this.flpToolBar.Controls.Add(this.chkAutoScroll);
			this.flpToolBar.Controls.Add(this.chkIsTracing);
			this.flpToolBar.Controls.Add(this.txtOpenLogFile);
			this.flpToolBar.Dock = System.Windows.Forms.DockStyle.Fill;
			this.flpToolBar.Location = new System.Drawing.Point(0, 0);
			this.flpToolBar.Margin = new System.Windows.Forms.Padding(0);
			this.flpToolBar.MaximumSize = new System.Drawing.Size(0, 28);
			this.flpToolBar.MinimumSize = new System.Drawing.Size(0, 28);
			this.flpToolBar.Name = "flpToolBar";
			this.flpToolBar.Size = new System.Drawing.Size(807, 28);
			this.flpToolBar.TabIndex = 1;
			// 
			// btnPlayPause
			// 
			this.btnPlayPause.Image = global::Lorrorio.Core.LogMonitor.Properties.Resources.Pause;
			this.btnPlayPause.ImageAlign = System.Drawing.ContentAlignment.MiddleLeft;
			this.btnPlayPause.Location = new System.Drawing.Point(0, 0);
			this.btnPlayPause.Margin = new System.Windows.Forms.Padding(0);
			this.btnPlayPause.Name = "btnPlayPause";
			this.btnPlayPause.Padding = new System.Windows.Forms.Padding(3, 0, 0, 0);
			this.btnPlayPause.Size = new System.Drawing.Size(70, 28);
			this.btnPlayPause.TabIndex = 0;
			this.btnPlayPause.Text = "&Pause";
			this.btnPlayPause.TextAlign = System.Drawing.ContentAlignment.MiddleRight;
			this.btnPlayPause.UseVisualStyleBackColor = true;
			this.btnPlayPause.Click += new System.EventHandler(this.btnPlayPause_Click);
			// 
			// btnClearGrid
			// 
			this.btnClearGrid.Image = global::Lorrorio.Core.LogMonitor.Properties.Resources.DeleteAll;
			this.btnClearGrid.ImageAlign = System.Drawing.ContentAlignment.MiddleLeft;
			this.btnClearGrid.Location = new System.Drawing.Point(70, 0);
			this.btnClearGrid.Margin = new System.Windows.Forms.Padding(0);
			this.btnClearGrid.Name = "btnClearGrid";
			this.btnClearGrid.Padding = new System.Windows.Forms.Padding(3, 0, 0, 0);
			this.btnClearGrid.Size = new System.Drawing.Size(67, 28);
			this.btnClearGrid.TabIndex = 1;
			this.btnClearGrid.Text = "&Clear";
			this.btnClearGrid.TextAlign = System.Drawing.ContentAlignment.MiddleRight;
			this.btnClearGrid.UseVisualStyleBackColor = true;
			this.btnClearGrid.Click += new System.EventHandler(this.btnClearGrid_Click);
			// 
			// btnAutosize
			// 
			this.btnAutosize.Image = global::Lorrorio.Core.LogMonitor.Properties.Resources.AutosizeGrid;
			this.btnAutosize.ImageAlign = System.Drawing.ContentAlignment.MiddleLeft;
			this.btnAutosize.Location = new System.Drawing.Point(137, 0);
			this.btnAutosize.Margin = new System.Windows.Forms.Padding(0);
			this.btnAutosize.Name = "btnAutosize";
			this.btnAutosize.Padding = new System.Windows.Forms.Padding(3, 0, 0, 0);
			this.btnAutosize.Size = new System.Drawing.Size(78, 28);
			this.btnAutosize.TabIndex = 2;
			this.btnAutosize.Text = "Autosize";
			this.btnAutosize.TextAlign = System.Drawing.ContentAlignment.MiddleRight;
			this.btnAutosize.UseVisualStyleBackColor = true;
			this.btnAutosize.Click += new System.EventHandler(this.btnAutosize_Click);
			// 
			// btnCopyAll
			// 
			this.btnCopyAll.Image = global::Lorrorio.Core.LogMonitor.Properties.Resources.Copy;
			this.btnCopyAll.ImageAlign = System.Drawing.ContentAlignment.MiddleLeft;
			this.btnCopyAll.Location = new System.Drawing.Point(215, 0);
			this.btnCopyAll.Margin = new System.Windows.Forms.Padding(0);
			this.btnCopyAll.Name = "btnCopyAll";
			this.btnCopyAll.Padding = new System.Windows.Forms.Padding(3, 0, 0, 0);
			this.btnCopyAll.Size = new System.Drawing.Size(78, 28);
			this.btnCopyAll.TabIndex = 3;
			this.btnCopyAll.Text = "Copy All";
			this.btnCopyAll.TextAlign = System.Drawing.ContentAlignment.MiddleRight;
			this.btnCopyAll.UseVisualStyleBackColor = true;
			this.btnCopyAll.Click += new System.EventHandler(this.btnCopyAll_Click);
			// 
			// btnDeleteLog
			// 
			this.btnDeleteLog.Image = global::Lorrorio.Core.LogMonitor.Properties.Resources.DeleteFile;
			this.btnDeleteLog.ImageAlign = System.Drawing.ContentAlignment.MiddleLeft;
			this.btnDeleteLog.Location = new System.Drawing.Point(293, 0);
			this.btnDeleteLog.Margin = new System.Windows.Forms.Padding(0);
			this.btnDeleteLog.Name = "btnDeleteLog";
			this.btnDeleteLog.Padding = new System.Windows.Forms.Padding(3, 0, 0, 0);
			this.btnDeleteLog.Size = new System.Drawing.Size(108, 28);
			this.btnDeleteLog.TabIndex = 4;
			this.btnDeleteLog.Text = "Delete Log File";
			this.btnDeleteLog.TextAlign = System.Drawing.ContentAlignment.MiddleRight;
			this.btnDeleteLog.UseVisualStyleBackColor = true;
			this.btnDeleteLog.Click += new System.EventHandler(this.btnDeleteLog_Click);
			// 
			// btnFindInGrid
			// 
			this.btnFindInGrid.Image = global::Lorrorio.Core.LogMonitor.Properties.Resources.SearchGrid;
			this.btnFindInGrid.ImageAlign = System.Drawing.ContentAlignment.MiddleLeft;
			this.btnFindInGrid.Location = new System.Drawing.Point(401, 0);
			this.btnFindInGrid.Margin = new System.Windows.Forms.Padding(0);
			this.btnFindInGrid.Name = "btnFindInGrid";
			this.btnFindInGrid.Padding = new System.Windows.Forms.Padding(3, 0, 0, 0);
			this.btnFindInGrid.Size = new System.Drawing.Size(53, 28);
			this.btnFindInGrid.TabIndex = 5;
			this.btnFindInGrid.Text = "&Find";
			this.btnFindInGrid.TextAlign = System.Drawing.ContentAlignment.MiddleRight;
			this.btnFindInGrid.UseVisualStyleBackColor = true;
			this.btnFindInGrid.Click += new System.EventHandler(this.btnFindInGrid_Click);
			// 
			// chkAutoScroll
			// 
			this.chkAutoScroll.AutoSize = true;
			this.chkAutoScroll.Location = new System.Drawing.Point(458, 7);
			this.chkAutoScroll.Margin = new System.Windows.Forms.Padding(4, 7, 0, 0);
			this.chkAutoScroll.Name = "chkAutoScroll";
			this.chkAutoScroll.Size = new System.Drawing.Size(75, 17);
			this.chkAutoScroll.TabIndex = 6;
			this.chkAutoScroll.Text = "Auto-scroll";
			this.chkAutoScroll.UseVisualStyleBackColor = true;
			// 
			// chkIsTracing
			// 
			this.chkIsTracing.AutoSize = true;
			this.chkIsTracing.Location = new System.Drawing.Point(537, 7);
			this.chkIsTracing.Margin = new System.Windows.Forms.Padding(4, 7, 0, 0);
			this.chkIsTracing.Name = "chkIsTracing";
			this.chkIsTracing.Size = new System.Drawing.Size(94, 17);
			this.chkIsTracing.TabIndex = 7;
			this.chkIsTracing.Text = "Enable &tracing";
			this.chkIsTracing.UseVisualStyleBackColor = true;
			this.chkIsTracing.CheckedChanged += new System.EventHandler(this.chkIsTracing_CheckedChanged);
			// 
			// txtOpenLogFile
			// 
			this.txtOpenLogFile.AvailableFilters = "";
			this.txtOpenLogFile.BackColor = System.Drawing.SystemColors.Control;
			this.txtOpenLogFile.Location = new System.Drawing.Point(638, 3);
			this.txtOpenLogFile.Margin = new System.Windows.Forms.Padding(7, 3, 0, 3);
			this.txtOpenLogFile.Name = "txtOpenLogFile";
			this.txtOpenLogFile.Size = new System.Drawing.Size(169, 22);
			this.txtOpenLogFile.TabIndex = 8;
			this.txtOpenLogFile.Title = "Open File";
			// 
			// findScroller1
			// 
			this.findScroller1.Location = new System.Drawing.Point(0, 28);
			this.findScroller1.Margin = new System.Windows.Forms.Padding(0);
			this.findScroller1.MaximumSize = new System.Drawing.Size(5000, 21);
			this.findScroller1.MinimumSize = new System.Drawing.Size(80, 21);
			this.findScroller1.Name = "findScroller1";
			this.findScroller1.Size = new System.Drawing.Size(544, 21);
			this.findScroller1.TabIndex = 2;
			this.findScroller1.TextChanged += new System.EventHandler(this.findScroller1_TextChanged);
			this.findScroller1.Close += new System.EventHandler(this.findScroller1_Close);
			this.findScroller1.SeekPrevious += new System.EventHandler(this.findScroller1_SeekPrevious);
			this.findScroller1.SeekNext += new System.EventHandler(this.findScroller1_SeekNext);
			// 
			// dgvLog
			// 
			this.dgvLog.BorderStyle = System.Windows.Forms.BorderStyle.None;
			dataGridViewCellStyle1.Alignment = System.Windows.Forms.DataGridViewContentAlignment.MiddleLeft;
			dataGridViewCellStyle1.BackColor = System.Drawing.SystemColors.Control;
			dataGridViewCellStyle1.Font = new System.Drawing.Font("Microsoft Sans Serif", 8.25F, System.Drawing.FontStyle.Regular, System.Drawing.GraphicsUnit.Point, ((byte)(0)));
			dataGridViewCellStyle1.ForeColor = System.Drawing.SystemColors.WindowText;
			dataGridViewCellStyle1.SelectionBackColor = System.Drawing.SystemColors.Highlight;
			dataGridViewCellStyle1.SelectionForeColor = System.Drawing.SystemColors.HighlightText;
			dataGridViewCellStyle1.WrapMode = System.Windows.Forms.DataGridViewTriState.True;
			this.dgvLog.ColumnHeadersDefaultCellStyle = dataGridViewCellStyle1;
			this.dgvLog.ColumnHeadersHeightSizeMode = System.Windows.Forms.DataGridViewColumnHeadersHeightSizeMode.AutoSize;
			this.dgvLog.Dock = System.Windows.Forms.DockStyle.Fill;
			this.dgvLog.Location = new System.Drawing.Point(0, 49);
			this.dgvLog.Margin = new System.Windows.Forms.Padding(0);
			this.dgvLog.Name = "dgvLog";
			this.dgvLog.Size = new System.Drawing.Size(807, 245);
			this.dgvLog.TabIndex = 3;
			this.dgvLog.CellContentClick += new System.Windows.Forms.DataGridViewCellEventHandler(this.dgvLog_CellContentClick);
			this.dgvLog.ColumnHeaderMouseClick += new System.Windows.Forms.DataGridViewCellMouseEventHandler(this.dgvLog_ColumnHeaderMouseClick);
			this.dgvLog.KeyDown += new System.Windows.Forms.KeyEventHandler(this.dgvLog_KeyDown);
			this.dgvLog.MouseClick += new System.Windows.Forms.MouseEventHandler(this.dgvLog_MouseClick);
			// 
			// contextMenu
			// 
			this.contextMenu.Items.AddRange(new System.Windows.Forms.ToolStripItem[] {
            this.mnuHideSelectedColumns,
            this.mnuUserColumns,
            this.mnuShowAllColumns,
            this.toolStripSeparator1,
            this.mnuAutoscroll});
			this.contextMenu.Name = "contextMenu";
			this.contextMenu.Size = new System.Drawing.Size(190, 120);
			// 
			// mnuHideSelectedColumns
			// 
			this.mnuHideSelectedColumns.Name = "mnuHideSelectedColumns";
			this.mnuHideSelectedColumns.Size = new System.Drawing.Size(189, 22);
			this.mnuHideSelectedColumns.Text = "Hide selected column";
			this.mnuHideSelectedColumns.Click += new System.EventHandler(this.mnuHideSelectedColumns_Click);
			// 
			// toolStripSeparator1
			// 
			this.toolStripSeparator1.Name = "toolStripSeparator1";
			this.toolStripSeparator1.Size = new System.Drawing.Size(186, 6);
			// 
			// mnuUserColumns
			// 
			this.mnuUserColumns.Name = "mnuUserColumns";
			this.mnuUserColumns.Size = new System.Drawing.Size(189, 22);
			this.mnuUserColumns.Text = "Show \"&User\"";
			this.mnuUserColumns.Click += new System.EventHandler(this.mnuUserColumns_Click);
			// 
			// mnuShowAllColumns
			// 
			this.mnuShowAllColumns.Name = "mnuShowAllColumns";
			this.mnuShowAllColumns.Size = new System.Drawing.Size(189, 22);
			this.mnuShowAllColumns.Text = "&Show all columns";
			this.mnuShowAllColumns.Click += new System.EventHandler(this.mnuShowAllColumns_Click);
			// 
			// mnuAutoscroll
			// 
			this.mnuAutoscroll.Name = "mnuAutoscroll";
			this.mnuAutoscroll.Size = new System.Drawing.Size(189, 22);
			this.mnuAutoscroll.Text = "&Autoscroll";
			this.mnuAutoscroll.Click += new System.EventHandler(this.mnuAutoscroll_Click);
			// 
			// ucLogMonitor
			// 
			this.AutoScaleDimensions = new System.Drawing.SizeF(6F, 13F);
			this.AutoScaleMode = System.Windows.Forms.AutoScaleMode.Font;
			this.Controls.Add(this.tlpMain);
			this.Margin = new System.Windows.Forms.Padding(0);
			this.Name = "ucLogMonitor";
			this.Size = new System.Drawing.Size(807, 294);
			this.tlpMain.ResumeLayout(false);
			this.flpToolBar.ResumeLayout(false);
			this.flpToolBar.PerformLayout();
			((System.ComponentModel.ISupportInitialize)(this.dgvLog)).EndInit();
			this.contextMenu.ResumeLayout(false);
			this.ResumeLayout(false);

        }

        #endregion

        private NoFlickerTableLayoutPanel tlpMain;
        private System.Windows.Forms.Button btnPlayPause;
        private System.Windows.Forms.Button btnClearGrid;
        private System.Windows.Forms.Button btnAutosize;
        private System.Windows.Forms.Button btnCopyAll;
        private System.Windows.Forms.FlowLayoutPanel flpToolBar;
        private System.Windows.Forms.Button btnDeleteLog;
        private System.Windows.Forms.Button btnFindInGrid;
        private System.Windows.Forms.CheckBox chkIsTracing;
        private FindScroller findScroller1;
        private StandardDataGridView dgvLog;
        private System.Windows.Forms.ContextMenuStrip contextMenu;
        private System.Windows.Forms.ToolStripMenuItem mnuHideSelectedColumns;
        private System.Windows.Forms.ToolStripMenuItem mnuShowAllColumns;
        private System.Windows.Forms.ToolStripSeparator toolStripSeparator1;
        private System.Windows.Forms.ToolStripMenuItem mnuAutoscroll;
        private System.Windows.Forms.CheckBox chkAutoScroll;
        private FileBrowserTextBox txtOpenLogFile;
        private System.Windows.Forms.ToolStripMenuItem mnuUserColumns;
    }
}
