using System.Windows.Forms;

namespace Lorrorio.CoreUI.UserControls
{
    /// <summary>
    /// A TableLayoutPanel drawn double-buffered (see Ctl.NoFlickerControlStyle).
    /// </summary>
    public class NoFlickerTableLayoutPanel : TableLayoutPanel
    {
        public NoFlickerTableLayoutPanel()
        {
            if (Ctl.DoubleBuffer) SetStyle(Ctl.NoFlickerControlStyle, true);
        }

        /// <summary>
        /// Puts the control alone in the cell, filling it.
        /// </summary>
        public void DockControl(Control control, int column, int row, int columnSpan, int rowSpan)
        {
            var existing = GetControlFromPosition(column, row);
            if (existing != null && existing != control) Controls.Remove(existing);
            control.Dock = DockStyle.Fill;
            Controls.Add(control, column, row);
            SetColumnSpan(control, columnSpan);
            SetRowSpan(control, rowSpan);
        }
    }
}
