/*
 * Shows a title and description beside an icon, lets callers replace both texts through
 * UpdateTitle, and draws a dark gray bottom border whenever the layout panel paints.
 */
using System.Drawing;
using System.Windows.Forms;

namespace Lorrorio.OC.Import.Wizard
{
	internal partial class uiTitleArea : System.Windows.Forms.UserControl
	{
		public uiTitleArea()
		{
			InitializeComponent();
		}

		internal void UpdateTitle(string svTitle, string svDescription)
		{
			lblTitle.Text = svTitle;
			lblTitleDesc.Text = svDescription;
		}

		private void tlpTitleDesc_Paint(object sender, PaintEventArgs e)
		{
			// Subtracting one puts the line on the last visible pixel row; at a height of 101 it
			// is drawn at y = 100.
			int viHeight = this.Height - 1;
			int viWidth = this.Width - 1;

			e.Graphics.DrawLine(Pens.DarkGray, new Point(0, viHeight), new Point(viWidth, viHeight));
		}
	}
}
