/*
 * Event data that carries the column header a user clicked, such as for a right-click on a column
 * header.
 */
using System;
using System.Windows.Forms;

namespace Lorrorio.CoreUI.UserControls.ListView
{
    public class ColumnHeaderEventArgs : EventArgs
    {
        public ColumnHeaderEventArgs(ColumnHeader columnHeader)
        {
            ClickedColumn = columnHeader;
        }

        public ColumnHeader ClickedColumn { get; private set; }
    }
}
