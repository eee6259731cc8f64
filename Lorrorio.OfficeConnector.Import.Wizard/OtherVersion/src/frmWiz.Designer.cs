using Lorrorio.CoreUI;

namespace Lorrorio.OC.Import.Wizard
{
	partial class frmWiz : System.Windows.Forms.Form
	{
		private System.ComponentModel.IContainer components;

		internal System.Windows.Forms.TableLayoutPanel TableLayoutPanel1;
		internal uiTitleArea UiTitleArea1;
		internal System.Windows.Forms.Panel pnlButtons;
		internal System.Windows.Forms.Button cmdFinish;
		internal System.Windows.Forms.Button cmdNext;
		internal System.Windows.Forms.Button cmdBack;
		internal System.Windows.Forms.Button cmdCancel;
		internal uiImportType uiImportType1;
		internal uiRecordType uiRecordType1;
		internal uiParentRecord uiParentRecord1;
		internal uiColumns uiColumns1;
		internal uiValues uiValues1;
		internal uiCustomLayout uiCustomLayout1;
		internal uiNav uiNav1;

		[System.Diagnostics.DebuggerNonUserCode]
		protected override void Dispose(bool disposing)
		{
			try
			{
				if (disposing && components != null)
				{
					components.Dispose();
				}
			}
			finally
			{
				base.Dispose(disposing);
			}
		}

		[System.Diagnostics.DebuggerStepThrough]
		private void InitializeComponent()
		{
			System.ComponentModel.ComponentResourceManager resources = new System.ComponentModel.ComponentResourceManager(typeof(frmWiz));
			this.TableLayoutPanel1 = new System.Windows.Forms.TableLayoutPanel();
			this.UiTitleArea1 = new uiTitleArea();
			this.pnlButtons = new System.Windows.Forms.Panel();
			this.cmdFinish = new System.Windows.Forms.Button();
			this.cmdNext = new System.Windows.Forms.Button();
			this.cmdBack = new System.Windows.Forms.Button();
			this.cmdCancel = new System.Windows.Forms.Button();
			this.uiNav1 = new uiNav();
			this.uiValues1 = new uiValues();
			this.uiColumns1 = new uiColumns();
			this.uiParentRecord1 = new uiParentRecord();
			this.uiRecordType1 = new uiRecordType();
			this.uiImportType1 = new uiImportType();
			this.uiCustomLayout1 = new uiCustomLayout();
			this.TableLayoutPanel1.SuspendLayout();
			this.pnlButtons.SuspendLayout();
			this.SuspendLayout();
			//
			// TableLayoutPanel1
			//
			this.TableLayoutPanel1.Anchor = System.Windows.Forms.AnchorStyles.Top | System.Windows.Forms.AnchorStyles.Bottom | System.Windows.Forms.AnchorStyles.Left;
			this.TableLayoutPanel1.ColumnCount = 5;
			this.TableLayoutPanel1.ColumnStyles.Add(new System.Windows.Forms.ColumnStyle(System.Windows.Forms.SizeType.Absolute, 13F));
			this.TableLayoutPanel1.ColumnStyles.Add(new System.Windows.Forms.ColumnStyle(System.Windows.Forms.SizeType.Absolute, 160F));
			this.TableLayoutPanel1.ColumnStyles.Add(new System.Windows.Forms.ColumnStyle(System.Windows.Forms.SizeType.Absolute, 8F));
			this.TableLayoutPanel1.ColumnStyles.Add(new System.Windows.Forms.ColumnStyle(System.Windows.Forms.SizeType.Percent, 100F));
			this.TableLayoutPanel1.ColumnStyles.Add(new System.Windows.Forms.ColumnStyle(System.Windows.Forms.SizeType.Absolute, 13F));
			this.TableLayoutPanel1.Controls.Add(this.UiTitleArea1, 0, 0);
			this.TableLayoutPanel1.Controls.Add(this.pnlButtons, 1, 4);
			this.TableLayoutPanel1.Controls.Add(this.uiNav1, 1, 2);
			this.TableLayoutPanel1.Location = new System.Drawing.Point(0, 0);
			this.TableLayoutPanel1.Margin = new System.Windows.Forms.Padding(0);
			this.TableLayoutPanel1.Name = "TableLayoutPanel1";
			this.TableLayoutPanel1.RowCount = 6;
			this.TableLayoutPanel1.RowStyles.Add(new System.Windows.Forms.RowStyle(System.Windows.Forms.SizeType.Absolute, 66F));
			this.TableLayoutPanel1.RowStyles.Add(new System.Windows.Forms.RowStyle(System.Windows.Forms.SizeType.Absolute, 12F));
			this.TableLayoutPanel1.RowStyles.Add(new System.Windows.Forms.RowStyle(System.Windows.Forms.SizeType.Percent, 100F));
			this.TableLayoutPanel1.RowStyles.Add(new System.Windows.Forms.RowStyle(System.Windows.Forms.SizeType.Absolute, 12F));
			this.TableLayoutPanel1.RowStyles.Add(new System.Windows.Forms.RowStyle(System.Windows.Forms.SizeType.Absolute, 24F));
			this.TableLayoutPanel1.RowStyles.Add(new System.Windows.Forms.RowStyle(System.Windows.Forms.SizeType.Absolute, 12F));
			this.TableLayoutPanel1.Size = new System.Drawing.Size(508, 386);
			this.TableLayoutPanel1.TabIndex = 0;
			//
			// UiTitleArea1
			//
			this.UiTitleArea1.BackColor = System.Drawing.Color.White;
			this.TableLayoutPanel1.SetColumnSpan(this.UiTitleArea1, 7);
			this.UiTitleArea1.Dock = System.Windows.Forms.DockStyle.Fill;
			this.UiTitleArea1.Location = new System.Drawing.Point(0, 0);
			this.UiTitleArea1.Margin = new System.Windows.Forms.Padding(0);
			this.UiTitleArea1.Name = "UiTitleArea1";
			this.UiTitleArea1.Size = new System.Drawing.Size(508, 66);
			this.UiTitleArea1.TabIndex = 0;
			//
			// pnlButtons
			//
			this.pnlButtons.Anchor = System.Windows.Forms.AnchorStyles.Top | System.Windows.Forms.AnchorStyles.Bottom | System.Windows.Forms.AnchorStyles.Left | System.Windows.Forms.AnchorStyles.Right;
			this.TableLayoutPanel1.SetColumnSpan(this.pnlButtons, 3);
			this.pnlButtons.Controls.Add(this.cmdFinish);
			this.pnlButtons.Controls.Add(this.cmdNext);
			this.pnlButtons.Controls.Add(this.cmdBack);
			this.pnlButtons.Controls.Add(this.cmdCancel);
			this.pnlButtons.Location = new System.Drawing.Point(13, 350);
			this.pnlButtons.Margin = new System.Windows.Forms.Padding(0);
			this.pnlButtons.Name = "pnlButtons";
			this.pnlButtons.Size = new System.Drawing.Size(482, 24);
			this.pnlButtons.TabIndex = 2;
			//
			// cmdFinish
			//
			this.cmdFinish.Anchor = System.Windows.Forms.AnchorStyles.Top | System.Windows.Forms.AnchorStyles.Right;
			this.cmdFinish.Location = new System.Drawing.Point(409, 0);
			this.cmdFinish.Margin = new System.Windows.Forms.Padding(3, 3, 0, 3);
			this.cmdFinish.Name = "cmdFinish";
			this.cmdFinish.Size = new System.Drawing.Size(73, 24);
			this.cmdFinish.TabIndex = 3;
			this.cmdFinish.Text = "&Finish";
			this.cmdFinish.UseVisualStyleBackColor = true;
			this.cmdFinish.Click += new System.EventHandler(this.cmdFinish_Click);
			//
			// cmdNext
			//
			this.cmdNext.Anchor = System.Windows.Forms.AnchorStyles.Top | System.Windows.Forms.AnchorStyles.Right;
			this.cmdNext.Location = new System.Drawing.Point(330, 0);
			this.cmdNext.Margin = new System.Windows.Forms.Padding(3, 0, 3, 0);
			this.cmdNext.Name = "cmdNext";
			this.cmdNext.Size = new System.Drawing.Size(73, 24);
			this.cmdNext.TabIndex = 2;
			this.cmdNext.Text = "&Next >>";
			this.cmdNext.UseVisualStyleBackColor = true;
			this.cmdNext.Click += new System.EventHandler(this.cmdNext_Click);
			//
			// cmdBack
			//
			this.cmdBack.Anchor = System.Windows.Forms.AnchorStyles.Top | System.Windows.Forms.AnchorStyles.Right;
			this.cmdBack.Location = new System.Drawing.Point(251, 0);
			this.cmdBack.Margin = new System.Windows.Forms.Padding(3, 0, 3, 0);
			this.cmdBack.Name = "cmdBack";
			this.cmdBack.Size = new System.Drawing.Size(73, 24);
			this.cmdBack.TabIndex = 1;
			this.cmdBack.Text = "<< &Back";
			this.cmdBack.UseVisualStyleBackColor = true;
			this.cmdBack.Click += new System.EventHandler(this.cmdBack_Click);
			//
			// cmdCancel
			//
			this.cmdCancel.Anchor = System.Windows.Forms.AnchorStyles.Top | System.Windows.Forms.AnchorStyles.Right;
			this.cmdCancel.DialogResult = System.Windows.Forms.DialogResult.Cancel;
			this.cmdCancel.Location = new System.Drawing.Point(172, 0);
			this.cmdCancel.Margin = new System.Windows.Forms.Padding(3, 0, 3, 0);
			this.cmdCancel.Name = "cmdCancel";
			this.cmdCancel.Size = new System.Drawing.Size(73, 24);
			this.cmdCancel.TabIndex = 0;
			this.cmdCancel.Text = "Cancel";
			this.cmdCancel.UseVisualStyleBackColor = true;
			this.cmdCancel.Click += new System.EventHandler(this.cmdCancel_Click);
			//
			// uiNav1
			//
			this.uiNav1.AvailableBackColor = System.Drawing.Color.White;
			this.uiNav1.AvailableForeColor = System.Drawing.Color.Black;
			this.uiNav1.BackColor = System.Drawing.SystemColors.Window;
			this.uiNav1.BorderStyle = System.Windows.Forms.BorderStyle.Fixed3D;
			this.uiNav1.Dock = System.Windows.Forms.DockStyle.Fill;
			this.uiNav1.HoverBackColor = System.Drawing.Color.FromArgb(190, 215, 254);
			this.uiNav1.HoverForeColor = System.Drawing.Color.Black;
			this.uiNav1.Location = new System.Drawing.Point(13, 78);
			this.uiNav1.Margin = new System.Windows.Forms.Padding(0);
			this.uiNav1.Name = "uiNav1";
			this.uiNav1.SelectedBackColor = System.Drawing.Color.FromArgb(49, 106, 197);
			this.uiNav1.SelectedForeColor = System.Drawing.Color.White;
			this.uiNav1.Size = new System.Drawing.Size(160, 260);
			this.uiNav1.TabIndex = 1;
			this.uiNav1.UnavailableBackColor = System.Drawing.Color.White;
			this.uiNav1.UnavailableForeColor = System.Drawing.Color.FromArgb(178, 178, 178);
			this.uiNav1.AfterNavigate += new uiNav.AfterNavigateEventHandler(this.uiNav1_AfterNavigate);
			this.uiNav1.BeforeNavigate += new uiNav.BeforeNavigateEventHandler(this.uiNav1_BeforeNavigate);
			//
			// uiValues1
			//
			this.uiValues1.Location = new System.Drawing.Point(547, 293);
			this.uiValues1.Margin = new System.Windows.Forms.Padding(0);
			this.uiValues1.Name = "uiValues1";
			this.uiValues1.Size = new System.Drawing.Size(122, 47);
			this.uiValues1.TabIndex = 5;
			this.uiValues1.SelectCell += new uiValues.SelectCellEventHandler(this.uiValues1_SelectCell);
			this.uiValues1.ValidateCellReference += new uiValues.ValidateCellReferenceEventHandler(this.uiValues1_ValidateCellReference);
			//
			// uiColumns1
			//
			this.uiColumns1.Location = new System.Drawing.Point(546, 231);
			this.uiColumns1.Margin = new System.Windows.Forms.Padding(0);
			this.uiColumns1.Name = "uiColumns1";
			this.uiColumns1.Size = new System.Drawing.Size(124, 48);
			this.uiColumns1.TabIndex = 4;
			this.uiColumns1.SelectedChanged += new uiColumns.SelectedChangedEventHandler(this.uiColumns1_SelectedChanged);
			//
			// uiParentRecord1
			//
			this.uiParentRecord1.Location = new System.Drawing.Point(546, 126);
			this.uiParentRecord1.Name = "uiParentRecord1";
			this.uiParentRecord1.Size = new System.Drawing.Size(124, 48);
			this.uiParentRecord1.TabIndex = 2;
			this.uiParentRecord1.Change += new uiParentRecord.ChangeEventHandler(this.uiParentRecord1_Change);
			this.uiParentRecord1.SelectCell += new uiParentRecord.SelectCellEventHandler(this.uiParentRecord1_SelectCell);
			//
			// uiRecordType1
			//
			this.uiRecordType1.Location = new System.Drawing.Point(546, 72);
			this.uiRecordType1.Margin = new System.Windows.Forms.Padding(0);
			this.uiRecordType1.Name = "uiRecordType1";
			this.uiRecordType1.Size = new System.Drawing.Size(124, 48);
			this.uiRecordType1.TabIndex = 1;
			this.uiRecordType1.DoubleClick += new uiRecordType.DoubleClickEventHandler(this.uiRecordType1_DoubleClick);
			this.uiRecordType1.SelectionChanged += new uiRecordType.SelectionChangedEventHandler(this.uiRecordType1_SelectionChanged);
			//
			// uiImportType1
			//
			this.uiImportType1.Location = new System.Drawing.Point(546, 18);
			this.uiImportType1.Margin = new System.Windows.Forms.Padding(0);
			this.uiImportType1.Name = "uiImportType1";
			this.uiImportType1.Size = new System.Drawing.Size(124, 48);
			this.uiImportType1.TabIndex = 0;
			this.uiImportType1.DoubleClick += new uiImportType.DoubleClickEventHandler(this.uiImportType_DoubleClick);
			this.uiImportType1.SelectionChanged += new uiImportType.SelectionChangedEventHandler(this.uiImportType1_SelectionChanged);
			//
			// uiCustomLayout1
			//
			this.uiCustomLayout1.Location = new System.Drawing.Point(546, 171);
			this.uiCustomLayout1.Margin = new System.Windows.Forms.Padding(0);
			this.uiCustomLayout1.Name = "uiCustomLayout1";
			this.uiCustomLayout1.Size = new System.Drawing.Size(124, 48);
			this.uiCustomLayout1.TabIndex = 3;
			this.uiCustomLayout1.DoubleClick += new uiCustomLayout.DoubleClickEventHandler(this.uiCustomLayout1_DoubleClick);
			this.uiCustomLayout1.SelectedChanged += new uiCustomLayout.SelectedChangedEventHandler(this.uiCustomLayout1_SelectedChanged);
			//
			// frmWiz
			//
			this.AcceptButton = this.cmdNext;
			this.AutoScaleDimensions = new System.Drawing.SizeF(6F, 13F);
			this.AutoScaleMode = System.Windows.Forms.AutoScaleMode.Font;
			this.CancelButton = this.cmdCancel;
			this.ClientSize = new System.Drawing.Size(692, 386);
			this.Controls.Add(this.uiCustomLayout1);
			this.Controls.Add(this.uiValues1);
			this.Controls.Add(this.uiColumns1);
			this.Controls.Add(this.uiParentRecord1);
			this.Controls.Add(this.uiRecordType1);
			this.Controls.Add(this.uiImportType1);
			this.Controls.Add(this.TableLayoutPanel1);
			this.DataBindings.Add(new System.Windows.Forms.Binding("Location", My.MySettings.Default, "frmMainLocation", true, System.Windows.Forms.DataSourceUpdateMode.OnPropertyChanged));
			this.Icon = (System.Drawing.Icon)resources.GetObject("$this.Icon");
			this.Location = My.MySettings.Default.frmMainLocation;
			this.MinimumSize = new System.Drawing.Size(513, 308);
			this.Name = "frmWiz";
			this.StartPosition = System.Windows.Forms.FormStartPosition.CenterScreen;
			this.Text = "Office Connector Import Wizard";
			this.TableLayoutPanel1.ResumeLayout(false);
			this.pnlButtons.ResumeLayout(false);
			this.ResumeLayout(false);
		}
	}
}
