/*
 * Shows a header band for the current wizard step: a 70x70 icon from the project resources next to
 * a bold title over a description, and a dark gray line drawn along the bottom edge. UpdateTitle
 * replaces both label texts, so the designer texts only show until it is first called.
 */
using System;
using System.ComponentModel;
using System.Drawing;
using System.Windows.Forms;
using Lorrorio.OC.Import.Wizard.Properties;

//=====================================================================================================================
namespace Lorrorio.OC.Import.Wizard.Controls
{
//=====================================================================================================================
// Description: This user control shows the icon, title and description of the current wizard step.
//---------------------------------------------------------------------------------------------------------------------
internal class ucTitleArea : UserControl
{
//=====================================================================================================================
private IContainer components;
/// <summary>
/// The table has columns of 5, 70, 5, fill and 5 pixels and rows of 10, 70 and 10 pixels. The icon
/// sits in cell (1,1) and the title panel in cell (3,1), which leaves a margin around both.
/// </summary>
private Lorrorio.CoreUI.UserControls.NoFlickerTableLayoutPanel tlpTitleDesc;
private PictureBox picIcon;
private Panel pnlTitleDesc;
private Label lblTitle;
private Label lblTitleDesc;

//---------------------------------------------------------------------------------------------------------------------
public ucTitleArea()
{
	InitializeComponent();
} //ucTitleArea

//---------------------------------------------------------------------------------------------------------------------
internal void UpdateTitle(string svTitle, string svDescription)
{
	// The title label is docked at the top with a fixed height of 29. The description label fills
	// whatever height of the 70-pixel panel is left.
	lblTitle.Text = svTitle;
	lblTitleDesc.Text = svDescription;
} //UpdateTitle

//---------------------------------------------------------------------------------------------------------------------
private void tlpTitleDesc_Paint(object sender, PaintEventArgs e)
{
	// The coordinates come from the user control's own size, not the table's. At the designer size
	// of 588x99, the line runs from x 0 to 587 at y 98.
	int Y = this.Height - 1;
	int lvRightSide = this.Width - 1;

	e.Graphics.DrawLine(Pens.DarkGray, new Point(0, Y), new Point(lvRightSide, Y));
} //tlpTitleDesc_Paint
//---------------------------------------------------------------------------------------------------------------------
protected override void Dispose(bool disposing)
{
	// Only the components container is disposed here. Child controls are released by the base
	// Dispose.
	if (disposing && (components != null))
	{
		components.Dispose();
	} //if

	base.Dispose(disposing);
} //Dispose

//---------------------------------------------------------------------------------------------------------------------
private void InitializeComponent()
{
			this.tlpTitleDesc = new Lorrorio.CoreUI.UserControls.NoFlickerTableLayoutPanel();
			this.picIcon = new System.Windows.Forms.PictureBox();
			this.pnlTitleDesc = new System.Windows.Forms.Panel();
			this.lblTitleDesc = new System.Windows.Forms.Label();
			this.lblTitle = new System.Windows.Forms.Label();
			this.tlpTitleDesc.SuspendLayout();
			((System.ComponentModel.ISupportInitialize)(this.picIcon)).BeginInit();
			this.pnlTitleDesc.SuspendLayout();
			this.SuspendLayout();
			// 
			// tlpTitleDesc
			// 
			this.tlpTitleDesc.ColumnCount = 5;
			this.tlpTitleDesc.ColumnStyles.Add(new System.Windows.Forms.ColumnStyle(System.Windows.Forms.SizeType.Absolute, 5F));
			this.tlpTitleDesc.ColumnStyles.Add(new System.Windows.Forms.ColumnStyle(System.Windows.Forms.SizeType.Absolute, 70F));
			this.tlpTitleDesc.ColumnStyles.Add(new System.Windows.Forms.ColumnStyle(System.Windows.Forms.SizeType.Absolute, 5F));
			this.tlpTitleDesc.ColumnStyles.Add(new System.Windows.Forms.ColumnStyle(System.Windows.Forms.SizeType.Percent, 100F));
			this.tlpTitleDesc.ColumnStyles.Add(new System.Windows.Forms.ColumnStyle(System.Windows.Forms.SizeType.Absolute, 5F));
			this.tlpTitleDesc.Controls.Add(this.picIcon, 1, 1);
			this.tlpTitleDesc.Controls.Add(this.pnlTitleDesc, 3, 1);
			this.tlpTitleDesc.Dock = System.Windows.Forms.DockStyle.Fill;
			this.tlpTitleDesc.Location = new System.Drawing.Point(0, 0);
			this.tlpTitleDesc.Margin = new System.Windows.Forms.Padding(0);
			this.tlpTitleDesc.Name = "tlpTitleDesc";
			this.tlpTitleDesc.RowCount = 3;
			this.tlpTitleDesc.RowStyles.Add(new System.Windows.Forms.RowStyle(System.Windows.Forms.SizeType.Absolute, 10F));
			this.tlpTitleDesc.RowStyles.Add(new System.Windows.Forms.RowStyle(System.Windows.Forms.SizeType.Absolute, 70F));
			this.tlpTitleDesc.RowStyles.Add(new System.Windows.Forms.RowStyle(System.Windows.Forms.SizeType.Absolute, 10F));
			this.tlpTitleDesc.Size = new System.Drawing.Size(588, 99);
			this.tlpTitleDesc.TabIndex = 0;
			this.tlpTitleDesc.Paint += new System.Windows.Forms.PaintEventHandler(this.tlpTitleDesc_Paint);
			// 
			// picIcon
			// 
			this.picIcon.Image = global::Lorrorio.OC.Import.Wizard.Properties.Resources.OCI_Logo;
			this.picIcon.Location = new System.Drawing.Point(5, 10);
			this.picIcon.Margin = new System.Windows.Forms.Padding(0);
			this.picIcon.Name = "picIcon";
			this.picIcon.Size = new System.Drawing.Size(70, 70);
			this.picIcon.SizeMode = System.Windows.Forms.PictureBoxSizeMode.Zoom;
			this.picIcon.TabIndex = 0;
			this.picIcon.TabStop = false;
			// 
			// pnlTitleDesc
			// 
			this.pnlTitleDesc.Controls.Add(this.lblTitleDesc);
			this.pnlTitleDesc.Controls.Add(this.lblTitle);
			this.pnlTitleDesc.Dock = System.Windows.Forms.DockStyle.Fill;
			this.pnlTitleDesc.Location = new System.Drawing.Point(80, 10);
			this.pnlTitleDesc.Margin = new System.Windows.Forms.Padding(0);
			this.pnlTitleDesc.Name = "pnlTitleDesc";
			this.pnlTitleDesc.Size = new System.Drawing.Size(503, 70);
			this.pnlTitleDesc.TabIndex = 1;
			// 
			// lblTitleDesc
			// 
			this.lblTitleDesc.Dock = System.Windows.Forms.DockStyle.Fill;
			this.lblTitleDesc.Location = new System.Drawing.Point(0, 29);
			this.lblTitleDesc.Name = "lblTitleDesc";
			this.lblTitleDesc.Size = new System.Drawing.Size(503, 41);
			this.lblTitleDesc.TabIndex = 1;
			this.lblTitleDesc.Text = "Identify the type of information you would like to import.";
			// 
			// lblTitle
			// 
			this.lblTitle.Dock = System.Windows.Forms.DockStyle.Top;
			this.lblTitle.Font = new System.Drawing.Font("Microsoft Sans Serif", 9.75F, System.Drawing.FontStyle.Bold);
			this.lblTitle.Location = new System.Drawing.Point(0, 0);
			this.lblTitle.Name = "lblTitle";
			this.lblTitle.Size = new System.Drawing.Size(503, 29);
			this.lblTitle.TabIndex = 0;
			this.lblTitle.Text = "Type of Import";
			this.lblTitle.TextAlign = System.Drawing.ContentAlignment.MiddleLeft;
			// 
			// ucTitleArea
			// 
			this.AutoScaleDimensions = new System.Drawing.SizeF(6F, 13F);
			this.AutoScaleMode = System.Windows.Forms.AutoScaleMode.Font;
			this.BorderStyle = System.Windows.Forms.BorderStyle.FixedSingle;
			this.Controls.Add(this.tlpTitleDesc);
			this.Name = "ucTitleArea";
			this.Size = new System.Drawing.Size(588, 99);
			this.tlpTitleDesc.ResumeLayout(false);
			((System.ComponentModel.ISupportInitialize)(this.picIcon)).EndInit();
			this.pnlTitleDesc.ResumeLayout(false);
			this.ResumeLayout(false);

}
//=====================================================================================================================
}
//=====================================================================================================================
} //Lorrorio.OC.Import.Wizard.Controls
//=====================================================================================================================
