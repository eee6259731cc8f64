/*
 * Extends the WinForms ListView so that mouse button messages over group headers are raised as
 * GroupMouseDown, GroupMouseUp and GroupMouseDoubleClick events, and button messages outside the
 * item area are swallowed, with a right button opening the ContextMenuStrip. WndProc screens each
 * message through IsMouseMessageHandled, which first runs GroupInfo's native hit test and then the
 * managed HitTest. Each column width change made while the list is visible calls
 * ListViewHelper.FillRemainingColWidth, guarded by a flag against re-entry.
 */
using System;
using System.Windows.Forms;
using System.Drawing;
using Lorrorio.CoreUI.Controls;

namespace Lorrorio.CoreUI.UserControls
{
    public class StandardListView : ListView
    {
        public StandardListView()
        {
            // Painting happens only in WM_PAINT and is double buffered, which reduces flicker
            // while columns resize.
            SetStyle(ControlStyles.AllPaintingInWmPaint | ControlStyles.OptimizedDoubleBuffer, true);
            ColumnWidthChanged += StandardListView_ColumnWidthChanged;
        }

        /// <summary>
        /// These hold the SortOrder names "Ascending", "Descending" and "None"; they are static but
        /// not readonly, so any code can reassign them.
        /// </summary>
        public static string SortAsc = SortOrder.Ascending.ToString();
        public static string SortDesc = SortOrder.Descending.ToString();
        public static string SortNone = SortOrder.None.ToString();

        void StandardListView_ColumnWidthChanged(object sender, ColumnWidthChangedEventArgs e)
        {
            // The flag is set only around the helper call below; if the helper resizes a column,
            // the event fires again and returns here instead of recursing.
            if (mAvoidRecursiveColumnWidthChanges)
                return;

            // A hidden list skips the fill until a later width change happens while it is visible.
            if (!Visible)
                return;

            mAvoidRecursiveColumnWidthChanges = true;
            ListViewHelper.FillRemainingColWidth(this);
            mAvoidRecursiveColumnWidthChanges = false;
        }
        bool mAvoidRecursiveColumnWidthChanges;

        /// <summary>
        /// A message reported as handled never reaches base.WndProc, so the native control gets no
        /// default processing for it.
        /// </summary>
        protected override void WndProc(ref Message wm)
        {
            if (IsMouseMessageHandled(wm))
                return;

            base.WndProc(ref wm);
        }
        /// <summary>
        /// mousePoint is decoded from lParam by the group hit test even when that test returns
        /// false, so it is valid for the later checks.
        /// </summary>
        private bool IsMouseMessageHandled(Message wm)
        {
            if (!MousePointer.IsButtonMessage(wm.Msg))
                return false;

            // Mouse message was recognized as group mouse event?
            if (IsGroupMouseEventRaised(wm, out Point mousePoint))
                return true;

            // Mouse message is a right button ListView click that should
            // be handled by ContextMenuStrip?
            if (!IsClickOutsideClientArea(mousePoint))
                return false;

            if (MousePointer.IsRightButtonDownOrUp(wm.Msg))
                ShowContextMenuStrip(mousePoint);

            // Every button message outside the client area is consumed, down, up or double click,
            // left or right; only a right button down or up also shows the menu.
            return true;
        }

        /// <summary>
        /// Uses the managed HitTest; None is grouped with the four outside locations and is treated
        /// the same way.
        /// </summary>
        private bool IsClickOutsideClientArea(Point mouseLocation)
        {
            HitTestInfo hti = HitTest(mouseLocation);
            switch (hti.Location)
            {
                case ListViewHitTestLocations.None:
                case ListViewHitTestLocations.BelowClientArea:
                case ListViewHitTestLocations.RightOfClientArea:
                case ListViewHitTestLocations.LeftOfClientArea:
                case ListViewHitTestLocations.AboveClientArea:
                    return true;
                default:
                    return false;
            }
        }
        private void ShowContextMenuStrip(Point mouseLocation)
        {
            // With no menu assigned nothing is shown, yet the caller still consumes the message.
            ContextMenuStrip?.Show(this, mouseLocation);
        }

        #region Group events

        /// <summary>
        /// Wraps the native list-view hit test, whose flags can report group header hits.
        /// </summary>
        private class GroupInfo
        {
            /// <summary>
            /// http://msdn.microsoft.com/en-us/library/ms644995(v=vs.85).aspx
            /// </summary>
            [Flags]
            internal enum LVHITTESTFLAGS : uint
            {
                LVHT_NOWHERE = 0x00000001,
                LVHT_ONITEMICON = 0x00000002,
                LVHT_ONITEMLABEL = 0x00000004,
                LVHT_ONITEMSTATEICON = 0x00000008,
                LVHT_ONITEM = (LVHT_ONITEMICON | LVHT_ONITEMLABEL | LVHT_ONITEMSTATEICON),
                LVHT_ABOVE = 0x00000008,
                LVHT_BELOW = 0x00000010,
                LVHT_TORIGHT = 0x00000020,
                LVHT_TOLEFT = 0x00000040,
                LVHT_EX_GROUP_HEADER = 0x10000000,
                LVHT_EX_GROUP_FOOTER = 0x20000000,
                LVHT_EX_GROUP_COLLAPSE = 0x40000000,
                LVHT_EX_GROUP_BACKGROUND = 0x80000000,
                LVHT_EX_GROUP_STATEICON = 0x01000000,
                LVHT_EX_GROUP_SUBSETLINK = 0x02000000,
            }

            /// <summary>
            /// Field order and types follow the native LVHITTESTINFO layout, because the struct is
            /// passed by reference to SendMessage.
            /// </summary>
            private struct LVHITTESTINFO
            {
                public Point point;
                public LVHITTESTFLAGS flags;
                public int item;
                public int iSubItem;
                public int group;
            }

            private const int LVM_FIRST = 0x1000;
            private const int LVM_HITTEST = (LVM_FIRST + 18);
            private const int LVM_SUBITEMHITTEST = (LVM_FIRST + 57);

            [System.Runtime.InteropServices.DllImport("User32.dll")]
            static extern int SendMessage(IntPtr handle, int msg, int param,
                ref LVHITTESTINFO lParam);

            private static Point CnvLParamToPoint(IntPtr lParam)
            {
                // X is the low 16 bits and Y the next 16, each cast to short so coordinates stay
                // signed; lParam 0x0014000A gives (10, 20), and a low word of 0xFFFF gives X = -1.
                return new Point(unchecked((short)lParam.ToInt64()), unchecked((short)(lParam.ToInt64() >> 16)));
            }
            public static bool IsHitOnGroup(IntPtr handle, Message message, 
                out Point mousePoint, out int groupIndex)
            {
                groupIndex = -1;
                mousePoint = CnvLParamToPoint(message.LParam);
                var htinfo = new LVHITTESTINFO() { point = mousePoint };
                // A -1 result counts as no group hit and leaves groupIndex at -1.
                if (SendMessage(handle, LVM_SUBITEMHITTEST, -1, ref htinfo) == -1)
                    return false;
                // The item field is taken as the group index and later indexes Groups directly.
                groupIndex = htinfo.item;
                // Only the header flag counts, so footer, collapse button or background hits
                // return false and go on to the client-area check.
                return (htinfo.flags & LVHITTESTFLAGS.LVHT_EX_GROUP_HEADER) != 0;
            }
        }

        public event EventHandler<ListViewGroupMouseEventArgs> GroupMouseDown;
        public event EventHandler<ListViewGroupMouseEventArgs> GroupMouseUp;
        public event EventHandler<ListViewGroupMouseEventArgs> GroupMouseDoubleClick;

        private bool IsGroupMouseEventRaised(Message wm)
        {
            return IsGroupMouseEventRaised(wm, out Point _);
        }
        /// <summary>
        /// Returns true for any button message over a group header, even one that matches none of
        /// the three branches, so it is still kept from the native control; the branches are tried
        /// in order, so at most one event is raised.
        /// </summary>
        private bool IsGroupMouseEventRaised(Message wm, out Point point)
        {
            if (!GroupInfo.IsHitOnGroup(Handle, wm, out point, out int groupIndex))
                return false;

            if (MousePointer.IsButtonDown(wm.Msg, out MouseButtons button))
                OnGroupMouseDown(NewListViewGroupMouseEventArgs(button, point, groupIndex));

            else if (MousePointer.IsButtonUp(wm.Msg, out button))
                OnGroupMouseUp(NewListViewGroupMouseEventArgs(button, point, groupIndex));

            else if (MousePointer.IsDoubleClick(wm.Msg, out button))
                OnGroupMouseDoubleClick(NewListViewGroupMouseEventArgs(button, point, groupIndex));

            return true;
        }
        private ListViewGroupMouseEventArgs NewListViewGroupMouseEventArgs(MouseButtons b, Point p, int index)
        {
            // Clicks keeps its default of 1 even for a double click.
            return new ListViewGroupMouseEventArgs(b, p, Groups[index]);
        }

        /// <summary>
        /// Each On method logs the raise and then invokes subscribers; an override that skips base
        /// loses both.
        /// </summary>
        protected virtual void OnGroupMouseDown(ListViewGroupMouseEventArgs e)
        {
            Lorrorio.Core.Log.TraceRaiseEvent(this, "GroupMouseDown");
            GroupMouseDown?.Invoke(this, e);
        }
        protected virtual void OnGroupMouseUp(ListViewGroupMouseEventArgs e)
        {
            Lorrorio.Core.Log.TraceRaiseEvent(this, "GroupMouseUp");
            GroupMouseUp?.Invoke(this, e);
        }
        protected virtual void OnGroupMouseDoubleClick(ListViewGroupMouseEventArgs e)
        {
            Lorrorio.Core.Log.TraceRaiseEvent(this, "GroupMouseDoubleClick");
            GroupMouseDoubleClick?.Invoke(this, e);
        }

        #endregion Group events
    }
    /// <summary>
    /// MouseEventArgs extended with the group under the pointer; Group is set only by the
    /// constructor.
    /// </summary>
    public class ListViewGroupMouseEventArgs : MouseEventArgs
    {
        public ListViewGroupMouseEventArgs(MouseButtons button, Point point, 
            ListViewGroup group, int clicks = 1, int delta = 0)
            : base(button, clicks, point.X, point.Y, delta)
        {
            Group = group;
        }
        public ListViewGroup Group { get; private set; }
    }
}
