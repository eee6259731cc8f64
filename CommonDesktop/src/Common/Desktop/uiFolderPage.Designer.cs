namespace Lorrorio.Common.Desktop
{
    partial class uiFolderPage
    {
        private System.ComponentModel.IContainer components = null;

        protected override void Dispose(bool disposing)
        {
            if (disposing && (components != null)) {
                components.Dispose();
            }
            base.Dispose(disposing);
        }

        #region Component Designer generated code

        private void InitializeComponent()
        {
            this.components = new System.ComponentModel.Container();
            System.ComponentModel.ComponentResourceManager resources = new System.ComponentModel.ComponentResourceManager(typeof(uiFolderPage));
            this.tlpMain = new System.Windows.Forms.TableLayoutPanel();
            this.listFileView = new Lorrorio.Common.Desktop.FileListView.FileListView();
            this.toolStrip1 = new System.Windows.Forms.ToolStrip();
            this.tsBtnOpenFile = new System.Windows.Forms.ToolStripButton();
            this.tsBtnOpenFolder = new System.Windows.Forms.ToolStripButton();
            this.toolStripSeparator1 = new System.Windows.Forms.ToolStripSeparator();
            this.tsLblView = new System.Windows.Forms.ToolStripLabel();
            this.tsBtnDetails = new System.Windows.Forms.ToolStripButton();
            this.tsBtnIcon = new System.Windows.Forms.ToolStripButton();
            this.statusStrip1 = new System.Windows.Forms.StatusStrip();
            this.toolStripStatusCountLabel = new System.Windows.Forms.ToolStripStatusLabel();
            this.toolStripStatusLabel = new System.Windows.Forms.ToolStripStatusLabel();
            this.ucFinder = new Lorrorio.CoreUI.UserControls.ucFinder();
            this.imageListColumnHeader = new System.Windows.Forms.ImageList(this.components);
            this.toolTip1 = new System.Windows.Forms.ToolTip(this.components);
            this.tlpMain.SuspendLayout();
            this.toolStrip1.SuspendLayout();
            this.statusStrip1.SuspendLayout();
            this.SuspendLayout();
            // 
            // tlpMain
            // 
            this.tlpMain.ColumnCount = 2;
            this.tlpMain.ColumnStyles.Add(new System.Windows.Forms.ColumnStyle(System.Windows.Forms.SizeType.Percent, 50F));
            this.tlpMain.ColumnStyles.Add(new System.Windows.Forms.ColumnStyle(System.Windows.Forms.SizeType.Percent, 50F));
            this.tlpMain.Controls.Add(this.listFileView, 0, 1);
            this.tlpMain.Controls.Add(this.toolStrip1, 0, 0);
            this.tlpMain.Controls.Add(this.statusStrip1, 0, 2);
            this.tlpMain.Controls.Add(this.ucFinder, 1, 0);
            this.tlpMain.Dock = System.Windows.Forms.DockStyle.Fill;
            this.tlpMain.Location = new System.Drawing.Point(0, 0);
            this.tlpMain.Name = "tlpMain";
            this.tlpMain.RowCount = 3;
            this.tlpMain.RowStyles.Add(new System.Windows.Forms.RowStyle(System.Windows.Forms.SizeType.Absolute, 25F));
            this.tlpMain.RowStyles.Add(new System.Windows.Forms.RowStyle(System.Windows.Forms.SizeType.Percent, 100F));
            this.tlpMain.RowStyles.Add(new System.Windows.Forms.RowStyle(System.Windows.Forms.SizeType.Absolute, 20F));
            this.tlpMain.RowStyles.Add(new System.Windows.Forms.RowStyle(System.Windows.Forms.SizeType.Absolute, 20F));
            this.tlpMain.Size = new System.Drawing.Size(550, 200);
            this.tlpMain.TabIndex = 0;
            // 
            // listFileView
            // 
            this.listFileView.AutoArrange = false;
            this.tlpMain.SetColumnSpan(this.listFileView, 2);
            this.listFileView.Dock = System.Windows.Forms.DockStyle.Fill;
            this.listFileView.FullRowSelect = true;
            this.listFileView.HideSelection = false;
            this.listFileView.ListenToGroupHeaderClicks = false;
            this.listFileView.Location = new System.Drawing.Point(3, 25);
            this.listFileView.Margin = new System.Windows.Forms.Padding(3, 0, 3, 3);
            this.listFileView.MultiSelect = false;
            this.listFileView.Name = "listFileView";
            this.listFileView.Size = new System.Drawing.Size(544, 152);
            this.listFileView.StretchLastColumn = true;
            this.listFileView.TabIndex = 3;
            this.toolTip1.SetToolTip(this.listFileView, "Right-click for more options");
            this.listFileView.UseCompatibleStateImageBehavior = false;
            this.listFileView.View = System.Windows.Forms.View.Details;
            this.listFileView.DoubleClick += new System.EventHandler(this.listFileView_DoubleClick);
            // 
            // toolStrip1
            // 
            this.toolStrip1.BackgroundImageLayout = System.Windows.Forms.ImageLayout.None;
            this.toolStrip1.Dock = System.Windows.Forms.DockStyle.Fill;
            this.toolStrip1.GripMargin = new System.Windows.Forms.Padding(0);
            this.toolStrip1.GripStyle = System.Windows.Forms.ToolStripGripStyle.Hidden;
            this.toolStrip1.Items.AddRange(new System.Windows.Forms.ToolStripItem[] {
            this.tsBtnOpenFile,
            this.tsBtnOpenFolder,
            this.toolStripSeparator1,
            this.tsLblView,
            this.tsBtnDetails,
            this.tsBtnIcon});
            this.toolStrip1.Location = new System.Drawing.Point(3, 0);
            this.toolStrip1.Margin = new System.Windows.Forms.Padding(3, 0, 3, 0);
            this.toolStrip1.Name = "toolStrip1";
            this.toolStrip1.RenderMode = System.Windows.Forms.ToolStripRenderMode.System;
            this.toolStrip1.Size = new System.Drawing.Size(269, 25);
            this.toolStrip1.TabIndex = 1;
            this.toolStrip1.TabStop = true;
            this.toolStrip1.Text = "toolStrip1";
            // 
            // tsBtnOpenFile
            // 
            this.tsBtnOpenFile.Image = global::Lorrorio.Common.Desktop.Properties.Resources.Forward;
            this.tsBtnOpenFile.ImageTransparentColor = System.Drawing.Color.Magenta;
            this.tsBtnOpenFile.Name = "tsBtnOpenFile";
            this.tsBtnOpenFile.Size = new System.Drawing.Size(75, 22);
            this.tsBtnOpenFile.Text = "&Open file";
            this.tsBtnOpenFile.Click += new System.EventHandler(this.openToolStripMenuItem_Click);
            // 
            // tsBtnOpenFolder
            // 
            this.tsBtnOpenFolder.Image = global::Lorrorio.Common.Desktop.Properties.Resources.FileOpen;
            this.tsBtnOpenFolder.ImageTransparentColor = System.Drawing.Color.Magenta;
            this.tsBtnOpenFolder.Name = "tsBtnOpenFolder";
            this.tsBtnOpenFolder.Size = new System.Drawing.Size(90, 22);
            this.tsBtnOpenFolder.Text = "Open &folder";
            this.tsBtnOpenFolder.Click += new System.EventHandler(this.openContainingFolderToolStripMenuItem_Click);
            // 
            // toolStripSeparator1
            // 
            this.toolStripSeparator1.Name = "toolStripSeparator1";
            this.toolStripSeparator1.Size = new System.Drawing.Size(6, 25);
            // 
            // tsLblView
            // 
            this.tsLblView.Name = "tsLblView";
            this.tsLblView.Size = new System.Drawing.Size(35, 22);
            this.tsLblView.Text = "&View:";
            // 
            // tsBtnDetails
            // 
            this.tsBtnDetails.CheckOnClick = true;
            this.tsBtnDetails.DisplayStyle = System.Windows.Forms.ToolStripItemDisplayStyle.Image;
            this.tsBtnDetails.Image = global::Lorrorio.Common.Desktop.Properties.Resources.details;
            this.tsBtnDetails.ImageTransparentColor = System.Drawing.Color.Magenta;
            this.tsBtnDetails.Name = "tsBtnDetails";
            this.tsBtnDetails.Size = new System.Drawing.Size(23, 22);
            this.tsBtnDetails.Text = "Details view";
            this.tsBtnDetails.Click += new System.EventHandler(this.mnuDetail_Click);
            // 
            // tsBtnIcon
            // 
            this.tsBtnIcon.CheckOnClick = true;
            this.tsBtnIcon.DisplayStyle = System.Windows.Forms.ToolStripItemDisplayStyle.Image;
            this.tsBtnIcon.Image = global::Lorrorio.Common.Desktop.Properties.Resources.icon_view;
            this.tsBtnIcon.ImageTransparentColor = System.Drawing.Color.Magenta;
            this.tsBtnIcon.Name = "tsBtnIcon";
            this.tsBtnIcon.Size = new System.Drawing.Size(23, 22);
            this.tsBtnIcon.Text = "Icon view";
            this.tsBtnIcon.Click += new System.EventHandler(this.mnuIcon_Click);
            // 
            // statusStrip1
            // 
            this.statusStrip1.BackgroundImageLayout = System.Windows.Forms.ImageLayout.None;
            this.tlpMain.SetColumnSpan(this.statusStrip1, 2);
            this.statusStrip1.Dock = System.Windows.Forms.DockStyle.Fill;
            this.statusStrip1.GripMargin = new System.Windows.Forms.Padding(0);
            this.statusStrip1.Items.AddRange(new System.Windows.Forms.ToolStripItem[] {
            this.toolStripStatusCountLabel,
            this.toolStripStatusLabel});
            this.statusStrip1.LayoutStyle = System.Windows.Forms.ToolStripLayoutStyle.Flow;
            this.statusStrip1.Location = new System.Drawing.Point(0, 180);
            this.statusStrip1.Name = "statusStrip1";
            this.statusStrip1.Size = new System.Drawing.Size(550, 20);
            this.statusStrip1.SizingGrip = false;
            this.statusStrip1.TabIndex = 4;
            this.statusStrip1.Text = "statusStrip1";
            // 
            // toolStripStatusCountLabel
            // 
            this.toolStripStatusCountLabel.Name = "toolStripStatusCountLabel";
            this.toolStripStatusCountLabel.Size = new System.Drawing.Size(118, 15);
            this.toolStripStatusCountLabel.Text = "toolStripStatusLabel1";
            // 
            // toolStripStatusLabel
            // 
            this.toolStripStatusLabel.AutoToolTip = true;
            this.toolStripStatusLabel.DoubleClickEnabled = true;
            this.toolStripStatusLabel.IsLink = true;
            this.toolStripStatusLabel.LinkBehavior = System.Windows.Forms.LinkBehavior.HoverUnderline;
            this.toolStripStatusLabel.Name = "toolStripStatusLabel";
            this.toolStripStatusLabel.Size = new System.Drawing.Size(112, 15);
            this.toolStripStatusLabel.Text = "toolStripStatusLabel";
            this.toolStripStatusLabel.ToolTipText = "Click the link to copy the file location to the clip board.";
            this.toolStripStatusLabel.Click += new System.EventHandler(this.openContainingFolderToolStripMenuItem_Click);
            // 
            // ucFinder
            // 
            this.ucFinder.AutoValidate = System.Windows.Forms.AutoValidate.EnablePreventFocusChange;
            this.ucFinder.Dock = System.Windows.Forms.DockStyle.Fill;
            this.ucFinder.Location = new System.Drawing.Point(278, 3);
            this.ucFinder.Margin = new System.Windows.Forms.Padding(3, 3, 3, 0);
            this.ucFinder.Name = "ucFinder";
            this.ucFinder.Size = new System.Drawing.Size(269, 22);
            this.ucFinder.TabIndex = 2;
            this.ucFinder.FilterTextChanged += new System.EventHandler<Lorrorio.Core.StringEventArgs>(this.ucFinder_FilterTextChanged);
            // 
            // imageListColumnHeader
            // 
            this.imageListColumnHeader.Images.AddRange(new System.Drawing.Image[] { Properties.Resources.Ascending, Properties.Resources.Descending, Properties.Resources.None });
            this.imageListColumnHeader.TransparentColor = System.Drawing.Color.Transparent;
            this.imageListColumnHeader.Images.SetKeyName(0, "SortAsc.png");
            this.imageListColumnHeader.Images.SetKeyName(1, "SortDesc.png");
            this.imageListColumnHeader.Images.SetKeyName(2, "SortNone.png");
            // 
            // uiFolderPage
            // 
            this.AutoScaleDimensions = new System.Drawing.SizeF(6F, 13F);
            this.AutoScaleMode = System.Windows.Forms.AutoScaleMode.Font;
            this.Controls.Add(this.tlpMain);
            this.Name = "uiFolderPage";
            this.Size = new System.Drawing.Size(550, 200);
            this.Resize += new System.EventHandler(this.uiFolderPage_Resize);
            this.tlpMain.ResumeLayout(false);
            this.tlpMain.PerformLayout();
            this.toolStrip1.ResumeLayout(false);
            this.toolStrip1.PerformLayout();
            this.statusStrip1.ResumeLayout(false);
            this.statusStrip1.PerformLayout();
            this.ResumeLayout(false);
        }

        #endregion

        private System.Windows.Forms.TableLayoutPanel tlpMain;
        protected Lorrorio.Common.Desktop.FileListView.FileListView listFileView;
        private System.Windows.Forms.ImageList imageListColumnHeader;
        private System.Windows.Forms.ToolStrip toolStrip1;
        private System.Windows.Forms.StatusStrip statusStrip1;
        private System.Windows.Forms.ToolStripStatusLabel toolStripStatusLabel;
        private System.Windows.Forms.ToolStripStatusLabel toolStripStatusCountLabel;
        private Lorrorio.CoreUI.UserControls.ucFinder ucFinder;
        private System.Windows.Forms.ToolStripSeparator toolStripSeparator1;
        private System.Windows.Forms.ToolStripButton tsBtnDetails;
        private System.Windows.Forms.ToolStripButton tsBtnIcon;
        private System.Windows.Forms.ToolTip toolTip1;
        private System.Windows.Forms.ToolStripButton tsBtnOpenFile;
        private System.Windows.Forms.ToolStripButton tsBtnOpenFolder;
        private System.Windows.Forms.ToolStripLabel tsLblView;
    }
}
