/*
 * Sets sort arrows by sending messages to the list view's header control. It gets the header
 * handle, then for each column it reads the item's format flags, clears both arrow flags, adds the
 * up or down flag on the chosen column only and writes the flags back. A column index outside the
 * columns, or SortOrder.None, leaves every arrow cleared.
 */
using System;
using System.Runtime.InteropServices;
using System.Windows.Forms;

namespace Lorrorio.CoreUI.Controls
{
    /// <summary>
    /// Shows the sort arrow in a list view's column header (Windows header control messages).
    /// </summary>
    public static class ListViewColumnHeaderHelper
    {
        const int LVM_GETHEADER = 0x101F;
        const int HDM_GETITEM = 0x120B;
        const int HDM_SETITEM = 0x120C;
        const int HDI_FORMAT = 0x4;
        const int HDF_SORTUP = 0x400;
        const int HDF_SORTDOWN = 0x200;

        /// <summary>
        /// The sequential layout matches the native header item that HDM_GETITEM fills and
        /// HDM_SETITEM reads, passed by reference.
        /// </summary>
        [StructLayout(LayoutKind.Sequential)]
        struct HDITEM
        {
            public int mask, cxy;
            public IntPtr pszText, hbm;
            public int cchTextMax, fmt;
            public IntPtr lParam;
            public int iImage, iOrder, type;
            public IntPtr pvFilter;
            public int state;
        }

        [DllImport("user32.dll")]
        static extern IntPtr SendMessage(IntPtr hWnd, int msg, IntPtr wParam, IntPtr lParam);

        [DllImport("user32.dll", EntryPoint = "SendMessage")]
        static extern IntPtr SendMessage(IntPtr hWnd, int msg, IntPtr wParam, ref HDITEM item);

        public static void SetColumnHeaderSortIcon(ListView listView, int columnIndex, SortOrder order)
        {
            var header = SendMessage(listView.Handle, LVM_GETHEADER, IntPtr.Zero, IntPtr.Zero);
            for (int i = 0; i < listView.Columns.Count; i++)
            {
                // Masking to HDI_FORMAT makes the get and set touch only fmt, so each column keeps
                // its text, width and image.
                var item = new HDITEM { mask = HDI_FORMAT };
                SendMessage(header, HDM_GETITEM, (IntPtr)i, ref item);
                item.fmt &= ~(HDF_SORTUP | HDF_SORTDOWN);
                if (i == columnIndex && order == SortOrder.Ascending) item.fmt |= HDF_SORTUP;
                if (i == columnIndex && order == SortOrder.Descending) item.fmt |= HDF_SORTDOWN;
                SendMessage(header, HDM_SETITEM, (IntPtr)i, ref item);
            }
        }
    }
}
