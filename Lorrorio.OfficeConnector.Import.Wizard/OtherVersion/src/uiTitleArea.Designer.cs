#pragma warning disable 1591

using System.ComponentModel;

using System;
using System.Diagnostics;
using System.Drawing;
using System.Runtime.CompilerServices;
using System.Windows.Forms;
using Microsoft.VisualBasic.CompilerServices;

namespace Lorrorio.OC.Import.Wizard
{
	[global::Microsoft.VisualBasic.CompilerServices.DesignerGenerated()]
	internal partial class uiTitleArea : System.Windows.Forms.UserControl
	{
		//UserControl overrides dispose to clean up the component list.
		[DebuggerNonUserCode()]
		protected override void Dispose(bool disposing)
		{
			try {
				if (disposing && components != null) {
					components.Dispose();
				}
			} finally {
				base.Dispose(disposing);
			}
		}

		//Required by the Windows Form Designer
		private System.ComponentModel.IContainer components;

		[System.Diagnostics.DebuggerStepThrough()]
		private void InitializeComponent()
		{
			this.tlpTitleDesc = new System.Windows.Forms.TableLayoutPanel();
			this.pnlTitleDesc = new System.Windows.Forms.Panel();
			this.lblTitleDesc = new System.Windows.Forms.Label();
			this.lblTitle = new System.Windows.Forms.Label();
			this.picIcon = new System.Windows.Forms.PictureBox();
			this.tlpTitleDesc.SuspendLayout();
			this.pnlTitleDesc.SuspendLayout();
			((System.ComponentModel.ISupportInitialize)this.picIcon).BeginInit();
			this.SuspendLayout();
			//tlpTitleDesc
			this.tlpTitleDesc.ColumnCount = 4;
			this.tlpTitleDesc.ColumnStyles.Add(new System.Windows.Forms.ColumnStyle(System.Windows.Forms.SizeType.Absolute, 5f));
			this.tlpTitleDesc.ColumnStyles.Add(new System.Windows.Forms.ColumnStyle(System.Windows.Forms.SizeType.Absolute, 70f));
			this.tlpTitleDesc.ColumnStyles.Add(new System.Windows.Forms.ColumnStyle(System.Windows.Forms.SizeType.Absolute, 5f));
			this.tlpTitleDesc.ColumnStyles.Add(new System.Windows.Forms.ColumnStyle(System.Windows.Forms.SizeType.Percent, 100f));
			this.tlpTitleDesc.Controls.Add(this.pnlTitleDesc, 3, 1);
			this.tlpTitleDesc.Controls.Add(this.picIcon, 1, 1);
			this.tlpTitleDesc.Dock = System.Windows.Forms.DockStyle.Fill;
			this.tlpTitleDesc.Location = new System.Drawing.Point(0, 0);
			this.tlpTitleDesc.Name = "tlpTitleDesc";
			this.tlpTitleDesc.RowCount = 3;
			this.tlpTitleDesc.RowStyles.Add(new System.Windows.Forms.RowStyle(System.Windows.Forms.SizeType.Percent, 50f));
			this.tlpTitleDesc.RowStyles.Add(new System.Windows.Forms.RowStyle(System.Windows.Forms.SizeType.Absolute, 70f));
			this.tlpTitleDesc.RowStyles.Add(new System.Windows.Forms.RowStyle(System.Windows.Forms.SizeType.Percent, 50f));
			this.tlpTitleDesc.Size = new System.Drawing.Size(590, 101);
			this.tlpTitleDesc.TabIndex = 2;
			//pnlTitleDesc
			this.pnlTitleDesc.Controls.Add(this.lblTitleDesc);
			this.pnlTitleDesc.Controls.Add(this.lblTitle);
			this.pnlTitleDesc.Dock = System.Windows.Forms.DockStyle.Fill;
			this.pnlTitleDesc.Location = new System.Drawing.Point(83, 21);
			this.pnlTitleDesc.Margin = new System.Windows.Forms.Padding(3, 6, 3, 3);
			this.pnlTitleDesc.Name = "pnlTitleDesc";
			this.pnlTitleDesc.Size = new System.Drawing.Size(504, 61);
			this.pnlTitleDesc.TabIndex = 3;
			//lblTitleDesc
			this.lblTitleDesc.Anchor = AnchorStyles.Bottom | AnchorStyles.Left | AnchorStyles.Right;
			this.lblTitleDesc.Location = new System.Drawing.Point(3, 25);
			this.lblTitleDesc.Name = "lblTitleDesc";
			this.lblTitleDesc.Size = new System.Drawing.Size(498, 36);
			this.lblTitleDesc.TabIndex = 1;
			this.lblTitleDesc.Text = "Identify the type of information you would like to import.";
			//lblTitle
			this.lblTitle.Anchor = AnchorStyles.Top | AnchorStyles.Left | AnchorStyles.Right;
			this.lblTitle.Font = new System.Drawing.Font("Microsoft Sans Serif", 9.75f, System.Drawing.FontStyle.Bold, System.Drawing.GraphicsUnit.Point, Conversions.ToByte("0"));
			this.lblTitle.Location = new System.Drawing.Point(3, 7);
			this.lblTitle.Name = "lblTitle";
			this.lblTitle.Size = new System.Drawing.Size(501, 16);
			this.lblTitle.TabIndex = 0;
			this.lblTitle.Text = "Type of Import";
			//picIcon
			this.picIcon.Anchor = AnchorStyles.Left | AnchorStyles.Right;
			this.picIcon.Image = global::Lorrorio.OC.Import.Wizard.My.Resources.Resources.OCI_Logo;
			this.picIcon.Location = new System.Drawing.Point(8, 18);
			this.picIcon.Name = "picIcon";
			this.picIcon.Size = new System.Drawing.Size(64, 64);
			this.picIcon.SizeMode = System.Windows.Forms.PictureBoxSizeMode.StretchImage;
			this.picIcon.TabIndex = 0;
			this.picIcon.TabStop = false;
			//uiTitleArea
			this.AutoScaleDimensions = new System.Drawing.SizeF(6f, 13f);
			this.AutoScaleMode = System.Windows.Forms.AutoScaleMode.Font;
			this.Controls.Add(this.tlpTitleDesc);
			this.Name = "uiTitleArea";
			this.Size = new System.Drawing.Size(590, 101);
			this.tlpTitleDesc.ResumeLayout(false);
			this.pnlTitleDesc.ResumeLayout(false);
			((System.ComponentModel.ISupportInitialize)this.picIcon).EndInit();
			this.ResumeLayout(false);

		}
		private TableLayoutPanel _tlpTitleDesc;

		internal virtual TableLayoutPanel tlpTitleDesc {
			get { return _tlpTitleDesc; }
			[MethodImpl(MethodImplOptions.Synchronized)]
			set {
				PaintEventHandler value_Paint = tlpTitleDesc_Paint;
				if (_tlpTitleDesc != null) {
					_tlpTitleDesc.Paint -= value_Paint;
				}
				_tlpTitleDesc = value;
				if (_tlpTitleDesc != null) {
					_tlpTitleDesc.Paint += value_Paint;
				}
			}
		}
		internal virtual Panel pnlTitleDesc { get; [MethodImpl(MethodImplOptions.Synchronized)]
		set; }
		internal virtual Label lblTitleDesc { get; [MethodImpl(MethodImplOptions.Synchronized)]
		set; }
		internal virtual Label lblTitle { get; [MethodImpl(MethodImplOptions.Synchronized)]
		set; }
		internal virtual PictureBox picIcon { get; [MethodImpl(MethodImplOptions.Synchronized)]
		set; }
	}
}
#pragma warning restore 1591
