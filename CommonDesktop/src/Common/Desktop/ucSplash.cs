using System.Drawing;
using System.Windows.Forms;

namespace Lorrorio.Common.Desktop
{
	/// <summary>
	/// Shows a tab's splash image, centred, while the tab's page is being loaded.
	/// </summary>
	public class ucSplash : UserControl
	{
		public ucSplash(Image splashImage)
		{
			this.BackColor = SystemColors.Window;
			this.Controls.Add(new PictureBox { Image = splashImage, SizeMode = PictureBoxSizeMode.CenterImage, Dock = DockStyle.Fill });
		}
	}
}
