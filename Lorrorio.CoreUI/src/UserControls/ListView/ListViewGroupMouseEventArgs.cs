/*
 * Mouse event data for a list view group, adding the group under the pointer to the button,
 * position, click count and wheel delta.
 */
using System.Windows.Forms;
using System.Drawing;

namespace Lorrorio.CoreUI.UserControls.ListView
{
    public class ListViewGroupMouseEventArgs : MouseEventArgs
    {
        public ListViewGroupMouseEventArgs(MouseButtons button, Point point, ListViewGroup group, int clicks = 1, int delta = 0) :
            base(button, clicks, point.X, point.Y, delta)
        {
            Group = group;
        }

        public ListViewGroup Group { get; private set; }
    }
}
