/*
 * Extends the WinForms ListView in details view with click-to-sort columns, keyed item insertion,
 * a stretched last column, keyboard shortcuts and its own context menu. When headers are
 * clickable, a hidden zero-width ordinal column stores each item's insertion position. Column
 * clicks then cycle ascending, descending and back to insertion order; without that column they
 * only toggle ascending and descending. OrdinalColumn decides which cycle applies, and
 * ColumnSorter holds the current sort column and order used by Sort. WndProc intercepts
 * right-clicks on column headers and mouse buttons on group headers or empty areas before the base
 * ListView sees them.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Drawing;
using System.Windows.Forms;

using Lorrorio.CoreUI.Controls;
using Lorrorio.CoreUI.UserControls.Menus;
using Lorrorio.Core.Collections;
using Lorrorio.Core.Utility;
using Lorrorio.Coreless;

namespace Lorrorio.CoreUI.UserControls.ListView
{
    public class StandardListView : System.Windows.Forms.ListView
    {
        /// <summary>
        /// TwoState toggles a column between ascending and descending; TriState adds a third click
        /// that restores insertion order through the ordinal column.
        /// </summary>
        private enum SortType
        {
            TwoState,
            TriState
        }

        /// <summary>
        /// Serves as both the key and the text of the hidden ordinal column, so OrdinalColumn can
        /// find that column by name.
        /// </summary>
        private const string StandardOrdinalColumnName = "Original Sort Order (Automagic)";

        /// <summary>
        /// Image keys handed to the ColumnHeader constructor; each equals the name of the matching
        /// SortOrder value.
        /// </summary>
        public static class SortImageKey
        {
            public static string Asc = SortOrder.Ascending.ToString();
            public static string Desc = SortOrder.Descending.ToString();
            public static string None = SortOrder.None.ToString();
        }

        private ListViewColumnSorter mColumnSorter = new ListViewColumnSorter();
        /// <summary>
        /// Placeholder headers so a new control has columns to show; setting ColumnHeaders replaces
        /// them and rebuilds the columns.
        /// </summary>
        private ColumnHeader[] mColumnHeaders =
            new ColumnHeader[] { NewColHeader("Example Column 1"), NewColHeader("Example Column 2") };
        /// <summary>
        /// Explicit ordinal column index; when it is null, the OrdinalColumn getter falls back to
        /// looking the column up by name.
        /// </summary>
        private int? mOrdinalColumn = null;

        /// <summary>
        /// Lets callers stop resizes of the client area from re-stretching the last column, for
        /// example while they resize the control themselves.
        /// </summary>
        [System.ComponentModel.Browsable(false)]
        [System.ComponentModel.DesignerSerializationVisibilityAttribute(System.ComponentModel.DesignerSerializationVisibility.Hidden)]
        public bool IgnoreClientSizeChanged = false;
        /// <summary>
        /// Re-entrancy guard: set while the last column is being stretched, so the width changes
        /// this causes don't start another stretch.
        /// </summary>
        [System.ComponentModel.Browsable(false)]
        [System.ComponentModel.DesignerSerializationVisibilityAttribute(System.ComponentModel.DesignerSerializationVisibility.Hidden)]
        public bool StretchingLastColumn = false;

        /// <summary>
        /// Handlers are attached only after setup, so column and size changes made during InitUi
        /// don't trigger last-column stretching.
        /// </summary>
        public StandardListView()
        {
            InitUi();
            SubscribeToEvents();
        }

        /// <summary>
        /// Reads virtual properties while the base constructor runs, so a subclass override runs
        /// before the subclass constructor body and must not depend on state set there.
        /// </summary>
        private void InitUi()
        {
            try
            {
                base.AutoArrange = true;
                base.BorderStyle = BorderStyle.Fixed3D;
                base.CheckBoxes = ShouldHaveCheckBoxes;
                base.DoubleBuffered = Ctl.DoubleBuffer;
                base.FullRowSelect = true;
                base.HideSelection = false;
                base.LabelEdit = CanEditLabel;     // LabelEdit is set here and not within an overridden virtual property because some have sequence dependencies
                base.LabelWrap = true;
                base.MultiSelect = IsMultiSelect;  // MultiSelect is set here and not within an overridden virtual property because some have sequence dependencies
                StretchLastColumn = true;
                base.View = View.Details;
                // Builds the columns only after the view is switched to details, and adds the
                // ordinal column and the initial sort.
                ApplyColumnHeadings();
                ContextMenuStrip = new ListViewContextMenu(this);
            }
            catch (Exception ex)
            {
                // A failure is reported to the developer and construction goes on with the control
                // only partly configured.
                Messaging.DeveloperAlert(ex);
            }
        }

        private void SubscribeToEvents()
        {
            base.ColumnWidthChanged += OnColumnWidthChanged;
            base.ClientSizeChanged += OnClientSizeChanged;
            base.KeyDown += OnKeyDown;
            base.MouseClick += OnMouseClick;
            base.ColumnClick += OnColumnClick;
        }

        public ListViewItem Add(IKeyedItem tagObject, string text, params string[] subItems)
        {
            return AddOrInsert(tagObject, -1, text, subItems);
        }

        public ListViewItem Add(IKeyedItem tagObject, string text, bool checkIfPossible, params string[] subItems)
        {
            return AddOrInsert(tagObject, -1, text, checkIfPossible, subItems);
        }

        public ListViewItem Add(string text, params string[] subItems)
        {
            return AddOrInsert(-1, text, subItems);
        }

        public ListViewItem Insert(int insertBefore, IKeyedItem tagObject, string text, params string[] subItems)
        {
            return AddOrInsert(tagObject, insertBefore, text, subItems);
        }

        public ListViewItem Insert(int insertBefore, string text, params string[] subItems)
        {
            return AddOrInsert(insertBefore, text, subItems);
        }

        public ListViewItem AddOrInsert(int insertBefore, string text, params string[] subItems)
        {
            var listViewItem = NewListViewItem(text, subItems);
            return AddToListView(insertBefore, listViewItem);
        }

        /// <summary>
        /// Leaves the new item unticked.
        /// </summary>
        public ListViewItem AddOrInsert(IKeyedItem tagObject, int insertBefore, string text, params string[] subItems)
        {
            return AddOrInsert(tagObject, insertBefore, text, false, subItems);
        }

        public ListViewItem AddOrInsert(IKeyedItem tagObject, int insertBefore, string text, bool checkIfPossible, params string[] subItems)
        {
            var listViewItem = NewListViewItem(text, checkIfPossible, subItems);
            // tagObject must not be null, because its Key is read; using the key as the item's
            // Name lets Items[key] find the item.
            UpdateIKeyedItem(listViewItem, tagObject);
            return AddToListView(insertBefore, listViewItem);
        }

        private ListViewItem NewListViewItem(string text, params string[] subItems)
        {
            return NewListViewItem(text, false, subItems);
        }

        /// <summary>
        /// Checked is set even when CheckBoxes is off; it only shows once check boxes are enabled.
        /// </summary>
        private ListViewItem NewListViewItem(string text, bool checkIfPossible, params string[] subItems)
        {
            var result = new ListViewItem(text);
            result.SubItems.AddRange(subItems);
            result.Checked = checkIfPossible;
            return result;
        }

        /// <summary>
        /// The ordinal goes on as the last subitem, so it lands in the ordinal column only if text
        /// and subItems fill every column before it. With the two default columns, text fills
        /// column 0, one subitem fills column 1, and the ordinal becomes subitem 2, which is the
        /// ordinal column.
        /// </summary>
        private void SetSortStyle(ListViewItem item)
        {
            if (SortStyle == SortType.TriState)
            {
                // The ordinal is the item count before this item is added, not the insert
                // position. With three items numbered 0 to 2, inserting at index 0 gives the new
                // item ordinal 3, so in insertion order it sorts last.
                item.SubItems.Add(Items.Count.ToString());
            }
        }

        private ListViewItem AddToListView(int insertBefore, ListViewItem item)
        {
            SetSortStyle(item);
            // Any index of -1 or lower appends; 0 or more inserts before the item at that index.
            return insertBefore > -1 ? Items.Insert(insertBefore, item) : Items.Add(item);
        }

        private ListViewItem UpdateIKeyedItem(ListViewItem item, IKeyedItem tagObject)
        {
            item.Tag = tagObject;
            item.Name = tagObject.Key;
            return item;
        }

        /// <summary>
        /// The ordinal column is always added after the caller's headers, so its index equals the
        /// number of ColumnHeaders.
        /// </summary>
        private void ApplyColumnHeadings()
        {
            Columns.Clear();
            Columns.AddRange(ColumnHeaders);
            AddOrdinalSortColumn();
            InitializeSort();
        }

        /// <summary>
        /// Only clickable headers get an ordinal column. With any other header style, OrdinalColumn
        /// is set to null, which leads to two-state sorting unless ColumnHeaders itself contains a
        /// column with the ordinal name.
        /// </summary>
        private void AddOrdinalSortColumn()
        {
            if (HeaderStyle != ColumnHeaderStyle.Clickable)
            {
                OrdinalColumn = null;
                return;
            }

            var ordinalCol = NewColHeader(StandardOrdinalColumnName);
            // Zero width keeps the column out of sight while its values still drive sorting.
            ordinalCol.Width = 0;
            Columns.Add(ordinalCol);
            OrdinalColumn = ordinalCol.Index;
        }

        /// <summary>
        /// Read once by InitUi during construction; overrides take effect only at that point.
        /// </summary>
        protected virtual bool CanEditLabel => false;

        protected virtual bool ShouldHaveCheckBoxes => false;

        protected virtual bool IsMultiSelect => false;

        /// <summary>
        /// Picks the last entry of the selection, or -1 when nothing is selected.
        /// </summary>
        public int SelectedIndex =>
            SelectedIndices.Count >= 1 ?
                SelectedIndices[SelectedIndices.Count - 1] : -1;

        /// <summary>
        /// Picks the last selected item, or null when nothing is selected.
        /// </summary>
        public ListViewItem SelectedItem =>
            SelectedItems.Count >= 1 ? 
                SelectedItems[SelectedItems.Count - 1] : null;

        public void AutoResizeColumn(string key)
        {
            try
            {
                // An unknown key throws, because ColumnIndex reads Index from the column lookup.
                ListViewHelper.AutoResizeColumn(this, ColumnIndex(key));
            }
            catch (Exception)
            {
                throw;
            }
        }

        public int ColumnIndex(string key)
        {
            return Columns[key].Index;
        }

        public ListViewColumnSorter ColumnSorter 
        {
            get { return mColumnSorter; }
            // Also installs the sorter as the ListView's item sorter, so Sort uses it; assigning
            // null removes custom sorting.
            set
            {
                mColumnSorter = value;
                ListViewItemSorter = mColumnSorter;
            }
        }

        [System.ComponentModel.Browsable(false)]
        [System.ComponentModel.DesignerSerializationVisibilityAttribute(System.ComponentModel.DesignerSerializationVisibility.Hidden)]
        public int? OrdinalColumn
        {
            get
            {
                if (mOrdinalColumn != null)
                {
                    return mOrdinalColumn;
                }
                if (Columns.ContainsKey(StandardOrdinalColumnName))
                {
                    return ColumnIndex(StandardOrdinalColumnName);
                }
                return null;
            }
            set
            {
                // Returns early for an equal value, so only real changes are stored and traced.
                if (mOrdinalColumn == value)
                {
                    return;
                }
                mOrdinalColumn = value;
                Core.Log.Trace(Name, "value", value);
            }
        }

        /// <summary>
        /// Tri-state whenever an ordinal column is known, either set explicitly or found by name;
        /// otherwise two-state.
        /// </summary>
        private SortType SortStyle =>
            OrdinalColumn != null ?
                SortType.TriState : SortType.TwoState;

        /// <summary>
        /// With an ordinal column, this sorts ascending on it, which gives insertion order.
        /// </summary>
        public virtual void InitializeSort()
        {
            var sortColumnIndex = Core.Utility.Cast.ToInt(OrdinalColumn); // If OrdinalColumn has not value, order by the first column
            InitializeSort(sortColumnIndex, OrdinalColumn);
        }

        /// <summary>
        /// Even though null is passed, the getter fallback keeps a present ordinal column, so this
        /// sorts ascending on the given column; the sorter is cleared only when no ordinal column
        /// exists.
        /// </summary>
        public void InitializeSort(string columnHeaderKey)
        {
            InitializeSort(ColumnIndex(columnHeaderKey), null);
        }

        public void InitializeSort(int sortColumnIndex, int? ordinalColumnIndex)
        {
            Core.Log.Trace(Name, "sortColumnIndex", sortColumnIndex, "ordinalColumnIndex", ordinalColumnIndex);

            OrdinalColumn = ordinalColumnIndex;
            SortOrder lastSortOrder;
            // The sorter is removed only when OrdinalColumn still reads null after the assignment
            // above, that is, when no column with the ordinal name exists either.
            if (OrdinalColumn == null)
            {
                // Mark as unsorted
                ColumnSorter = null;
                lastSortOrder = SortOrder.None;
            }
            else
            {
                // Otherwise the sort starts ascending on sortColumnIndex.
                lastSortOrder = SortOrder.Ascending;
                ColumnSorter = new ListViewColumnSorter(sortColumnIndex, lastSortOrder);
            }
            // The sort icon is set on sortColumnIndex in both branches, showing no arrow when the
            // sorter was cleared.
            ListViewHelper.SetColumnHeaderSortIcon(this, sortColumnIndex, lastSortOrder);
        }

        [System.ComponentModel.Browsable(false)]
        [System.ComponentModel.DesignerSerializationVisibilityAttribute(System.ComponentModel.DesignerSerializationVisibility.Hidden)]
        public virtual ColumnHeader[] ColumnHeaders
        {
            get { return mColumnHeaders; }
            set
            {
                mColumnHeaders = value;
                ApplyColumnHeadings();
            }
        }

        /// <summary>
        /// The name is used both as the key for Columns[key] and as the visible text.
        /// </summary>
        public static ColumnHeader NewColHeader(string name)
        {
            return NewColHeader(name, name);
        }

        public static ColumnHeader NewColHeader(string name, HorizontalAlignment horizontalAlignment)
        {
            return NewColHeader(name, name, StandardListView.SortImageKey.None, horizontalAlignment);
        }

        public static ColumnHeader NewColHeader(string name, string text)
        {
            return NewColHeader(name, text, StandardListView.SortImageKey.None);
        }

        /// <summary>
        /// sortImageKey is the header's image key, normally one of the SortImageKey values.
        /// </summary>
        public static ColumnHeader NewColHeader(string name, string text, string sortImageKey)
        {
            return new ColumnHeader(sortImageKey)
            {
                Name = name,
                Text = text
            };
        }

        public static ColumnHeader NewColHeader(string name, string text, string sortImageKey, HorizontalAlignment horizontalAlignment)
        {
            return new ColumnHeader(sortImageKey)
            {
                Name = name,
                Text = text,
                TextAlign = horizontalAlignment
                // Width defaults to 60
            };
        }

        /// <summary>
        /// Routes the click to two-state or tri-state sorting, depending on whether an ordinal
        /// column exists.
        /// </summary>
        private void OnColumnClick(object sender, ColumnClickEventArgs e)
        {
            Core.Log.Trace(Name, "Column", e.Column, "SortColumn", ColumnSorter?.SortColumn, "Order", ColumnSorter?.Order, "SortStyle", SortStyle);

            switch (SortStyle)
            {
                case SortType.TwoState:
                    SortByTwoState(e.Column);
                    break;
                case SortType.TriState:
                    SortByTriState(e.Column);
                    break;
            }
        }

        /// <summary>
        /// For example, clicking column 1 twice sorts it ascending and then descending. Clicking
        /// column 2 next clears column 1's icon and sorts column 2 ascending.
        /// </summary>
        private void SortByTwoState(int clickedColumn)
        {
            if (clickedColumn == ColumnSorter.SortColumn)
            {
                if (ColumnSorter.Order == SortOrder.Ascending)
                {
                    ColumnSorter.Order = SortOrder.Descending;
                }
                else
                {
                    ColumnSorter.Order = SortOrder.Ascending;
                }
            }
            else
            {
                ListViewHelper.SetColumnHeaderSortIcon(this, ColumnSorter.SortColumn, SortOrder.None);
                ColumnSorter.Update(clickedColumn, SortOrder.Ascending);
            }
            PerformSortAction();
        }

        /// <summary>
        /// Each column cycles through three states. A new column sorts ascending, a second click
        /// sorts descending, and a third click clears the column's icon and sorts by the ordinal
        /// column to restore insertion order.
        /// </summary>
        private void SortByTriState(int clickedColumn)
        {
            if (clickedColumn != ColumnSorter.SortColumn)
            {
                ListViewHelper.SetColumnHeaderSortIcon(this, ColumnSorter.SortColumn, SortOrder.None);
                ColumnSorter.Update(clickedColumn, SortOrder.Ascending);
            }
            else if (ColumnSorter.Order == SortOrder.Ascending)
            {
                ColumnSorter.Order = SortOrder.Descending;
            }
            else
            {
                ListViewHelper.SetColumnHeaderSortIcon(this, clickedColumn, SortOrder.None);
                // Value is non-null here because tri-state sorting is chosen only when
                // OrdinalColumn has a value.
                ColumnSorter.Update(OrdinalColumn.Value, SortOrder.Ascending);
            }
            PerformSortAction();
        }

        /// <summary>
        /// Sets the icon for the column now being sorted, sorts, then scrolls the selection back
        /// into view, since sorting can move it off-screen. After a tri-state reset, the icon goes
        /// on the hidden ordinal column.
        /// </summary>
        private void PerformSortAction()
        {
            ListViewHelper.SetColumnHeaderSortIcon(this, ColumnSorter.SortColumn, ColumnSorter.Order);
            Sort();
            ScrollToSelectedItem();
        }

        /// <summary>
        /// Uses the last selected item, matching SelectedItem; does nothing when nothing is
        /// selected.
        /// </summary>
        public void ScrollToSelectedItem()
        {
            var selectedItemCount = this.SelectedItems.Count;
            if (selectedItemCount <= 0)
            {
                return;
            }
            SelectedItems[selectedItemCount - 1].EnsureVisible();
        }

        /// <summary>
        /// Checked by AutosizeLastColumn; the constructor turns it on.
        /// </summary>
        public bool StretchLastColumn { get; set; }

        /// <summary>
        /// When false, mouse buttons on group headers go to the base ListView and raise no group
        /// events.
        /// </summary>
        public bool ListenToGroupHeaderClicks { get; set; }

        public void AutoResizeColumns()
        {
            // Fits the columns to their data by default.
            AutoResizeColumns(true);
        }

        public void AutoResizeColumns(bool fitToData)
        {
            ListViewHelper.AutoResizeColumns(this, fitToData);
        }

        [System.Diagnostics.DebuggerStepThrough]
        protected override void WndProc(ref Message wm)
        {
            if (IsColumnRightClickHandled(wm))
                return;
            if (IsMouseMessageHandled(wm))
                return;
            base.WndProc(ref wm);
        }

        // The return bool indicates whether or not the event was handled
        [System.Diagnostics.DebuggerStepThrough]
        private bool IsColumnRightClickHandled(Message wm)
        {
            // Handle things that this overridden control may not know - e.g. right-click on a column header
            if (wm.Msg == MousePointer.WM_CONTEXTMENU && wm.WParam != Handle)
            {
                // WM_CONTEXTMENU's wParam is the window that was right-clicked, so a value other
                // than this control's handle means a child window such as the header. The cursor
                // is turned into client coordinates here to find the column.
                var pt = PointToClient(Cursor.Position);
                // Adds up column widths in collection order until the total passes the pointer's
                // X. With widths 100 and 80, X = 150 passes 100 without exceeding it and then
                // reaches 180, so the second column is chosen.
                var colEndX = 0;
                foreach (ColumnHeader columnHeader in Columns)
                {
                    colEndX += columnHeader.Width;
                    if (colEndX > pt.X)
                    {
                        RaiseColumnRightClick(columnHeader);
                        return true;
                    }
                }
            }
            // A pointer past the last column's right edge, or any other message, goes on to the
            // base ListView.
            return false;
        }

        private void RaiseColumnRightClick(ColumnHeader clickedColumn)
        {
            Core.Log.TraceRaiseEvent(this, nameof(ColumnRightClick));
            // The event is raised with a null sender, so handlers must rely on ClickedColumn.
            ColumnRightClick?.Invoke(null, new ColumnHeaderEventArgs(clickedColumn));
        }

        [System.Diagnostics.DebuggerStepThrough]
        private bool IsMouseMessageHandled(Message wm)
        {
            if (!MousePointer.IsButtonMessage(wm.Msg))
                return false;
            // mouseLocation is filled in even when no group event is raised, so the hit test below
            // can use it.
            if (IsGroupMouseEventRaised(wm, out var mouseLocation))
                return true;
            // Clicks that hit part of the list go to the base control as usual.
            if (!IsClickOutsideClientArea(mouseLocation))
                return false;
            if (MousePointer.IsRightButtonDownOrUp(wm.Msg))
            {
                ShowContextMenuStrip(mouseLocation);
            }
            // Other clicks are swallowed for every button, so the base ListView never sees them;
            // only the right button shows the menu, at the click point.
            return true;
        }

        /// <summary>
        /// Treats the hit-test locations None, above, below, left of and right of the client area
        /// as outside.
        /// </summary>
        private bool IsClickOutsideClientArea(Point mouseLocation)
        {
            switch (HitTest(mouseLocation).Location)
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

        /// <summary>
        /// Hides the inherited ContextMenuStrip, so this menu is shown only through
        /// ShowContextMenuStrip and never by the base control.
        /// </summary>
        public ListViewContextMenu ContextMenuStrip { get; set; }

        private void ShowContextMenuStrip()
        {
            ShowContextMenuStrip(this.PointToClient(Cursor.Position));
        }

        private void ShowContextMenuStrip(Point position)
        {
            // When the menu is set to null, nothing is shown.
            ContextMenuStrip?.Show(this, position);
        }

        // This doesn't catch all cases; e.g. after an AutoResizeColumns()
        private void OnClientSizeChanged(object sender, EventArgs e)
        {
            // Callers can set IgnoreClientSizeChanged to skip stretching while they resize the
            // control.
            if (IgnoreClientSizeChanged)
                return;
            AutosizeLastColumn();
        }

        private void OnColumnWidthChanged(object sender, ColumnWidthChangedEventArgs e)
        {
            AutosizeLastColumn();
        }

        private void AutosizeLastColumn()
        {
            // The guard returns at once when the stretch below raises ColumnWidthChanged again.
            if (StretchingLastColumn)
                return;
            // Hidden controls aren't stretched.
            if (!Visible)
                return;
            if (!StretchLastColumn)
                return;
            // The flag is raised before the call and lowered after it, so the width changes made
            // by the call don't re-enter this method.
            StretchingLastColumn = true;
            ListViewHelper.FillRemainingColWidth(this, -1, 20);
            StretchingLastColumn = false;
        }

        private void OnKeyDown(object sender, KeyEventArgs e)
        {
            e.Handled = KeyDownIsHandled(e);
        }

        /// <summary>
        /// Tries copy, check-all and the menu key in that order; the first that applies marks the
        /// key as handled.
        /// </summary>
        private bool KeyDownIsHandled(KeyEventArgs e)
        {
            if (!IsCopyHandled(e) &&
                !IsCheckAllHandled(e) &&
                !IsContextMenuHandled(e))
                    return false;
            return true;
        }

        private bool IsCopyHandled(KeyEventArgs e)
        {
            if (!e.Control)
                return false;

            if (e.KeyCode != Keys.C)
                return false;

            // Copies the content of the selected items to the clipboard.
            ListViewHelper.CopyToClipboard(ListViewHelper.GetSelectedContent(this));
            return true;
        }

        private bool IsCheckAllHandled(KeyEventArgs e)
        {
            // Ctrl+A checks items only when check boxes are shown; the Shift key decides the value
            // passed to CheckAll.
            if (!CheckBoxes)
                return false;

            if (!e.Control)
                return false;

            if (e.KeyCode != Keys.A)
                return false;

            ListViewHelper.CheckAll(this, e.Shift.Not());
            return true;
        }

        private bool IsContextMenuHandled(KeyEventArgs e)
        {
            if (e.KeyCode != Keys.Apps)
                return false;

            // The keyboard gives no pointer position, so the menu opens at the centre of the
            // control.
            ShowContextMenuStrip(new Point(this.Size.Width / 2, this.Size.Height / 2));
            return true;
        }

        private void OnMouseClick(object sender, MouseEventArgs e)
        {
            // Right clicks that reach here have passed the WndProc checks and landed on part of
            // the list, so the menu opens at the cursor.
            if (e.Button == MouseButtons.Right)
            {
                // Show the context menu (not just in center) in this list view.
                ShowContextMenuStrip();
            }
        }

        public event EventHandler<ListViewGroupMouseEventArgs> GroupMouseDown;
        public event EventHandler<ListViewGroupMouseEventArgs> GroupMouseUp;
        public event EventHandler<ListViewGroupMouseEventArgs> GroupMouseDoubleClick;
        public event EventHandler<ColumnHeaderEventArgs> ColumnRightClick;

        /// <summary>
        /// Runs the group hit test and discards the pointer position.
        /// </summary>
        private bool IsGroupMouseEventRaised(Message wm)
        {
            Point point;
            return IsGroupMouseEventRaised(wm, out point);
        }

        private bool IsGroupMouseEventRaised(Message wm, out Point point)
        {
            int groupIndex;
            // Not being on a group header always leaves the message unhandled.
            if (!GroupInfo.IsHitOnGroup(Handle, wm, out point, out groupIndex))
            {
                return false;
            }

            // When group clicks aren't wanted, the message goes to the base control, which handles
            // the group header itself.
            if (!ListenToGroupHeaderClicks)
            {
                return false;
            }

            MouseButtons buttons;
            if (MousePointer.IsButtonDown(wm.Msg, out buttons))
            {
                OnGroupMouseDown(NewListViewGroupMouseEventArgs(buttons, point, groupIndex));
            }
            else if (MousePointer.IsButtonUp(wm.Msg, out buttons))
            {
                OnGroupMouseUp(NewListViewGroupMouseEventArgs(buttons, point, groupIndex));
            }
            else if (MousePointer.IsDoubleClick(wm.Msg, out buttons))
            {
                OnGroupMouseDoubleClick(NewListViewGroupMouseEventArgs(buttons, point, groupIndex));
            }
            // Returns true for any button message on a group header while listening, even one that
            // is not a down, up or double-click, so the base control never sees it.
            return true;
        }

        private ListViewGroupMouseEventArgs NewListViewGroupMouseEventArgs(MouseButtons b, Point p, int index)
        {
            return new ListViewGroupMouseEventArgs(b, p, Groups[index]);
        }

        /// <summary>
        /// Win32 hit-testing that finds whether a point in a mouse message lies on a group header.
        /// </summary>
        private class GroupInfo
        {
            private const int LVM_FIRST = 4096;
            private const int LVM_HITTEST = LVM_FIRST + 18;
            /// <summary>
            /// LVM_SUBITEMHITTEST, the list-view message that also fills in group hit-test flags.
            /// </summary>
            private const int LVM_SUBITEMHITTEST = LVM_FIRST + 57;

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
                LVHT_EX_GROUP_SUBSETLINK = 0x02000000
            }

            /// <summary>
            /// Must match the Win32 LVHITTESTINFO layout field for field, because SendMessage fills
            /// it by reference.
            /// </summary>
            private struct LVHITTESTINFO
            {
                public Point point;
                public LVHITTESTFLAGS flags;
                public int item;
                public int iSubItem;
                public int group;
            }

            [System.Runtime.InteropServices.DllImport("User32.dll", EntryPoint = "SendMessage")]
            private static extern int SendMessage(IntPtr handle, int msg, int param, ref LVHITTESTINFO lParam);

            /// <summary>
            /// For example, an lParam of 0xFFFF0010 gives X = 16 and Y = -1.
            /// </summary>
            private static Point CnvLParamToPoint(System.IntPtr lParam)
            {
                // The low word is X and the high word is Y, each read as a signed 16-bit value so
                // negative coordinates stay negative.
                var value = lParam.ToInt64();
                return new Point(unchecked((short)(value & 0xffff)), unchecked((short)((value >> 16) & 0xffff)));
            }

            public static bool IsHitOnGroup(IntPtr handle, Message message, out Point mousePoint, out int groupIndex)
            {
                groupIndex = -1;
                mousePoint = CnvLParamToPoint(message.LParam);
                var pinfo = new LVHITTESTINFO();
                pinfo.point = mousePoint;
                // A -1 result means the point hit no item or subitem, which is treated as no group
                // hit.
                if (SendMessage(handle, LVM_SUBITEMHITTEST, -1, ref pinfo) == -1)
                    return false;
                groupIndex = pinfo.item;
                // Only the group-header flag counts; collapse buttons, footers and group
                // backgrounds do not.
                return (pinfo.flags & LVHITTESTFLAGS.LVHT_EX_GROUP_HEADER) != 0;
            }
        }

        /// <summary>
        /// Overrides should call the base method, or GroupMouseDown is no longer raised.
        /// </summary>
        protected virtual void OnGroupMouseDown(ListViewGroupMouseEventArgs e)
        {
            Core.Log.TraceRaiseEvent(this, nameof(OnGroupMouseDown));
            GroupMouseDown?.Invoke(this, e);
        }

        /// <summary>
        /// Overrides should call the base method, or GroupMouseUp is no longer raised.
        /// </summary>
        protected virtual void OnGroupMouseUp(ListViewGroupMouseEventArgs e)
        {
            Core.Log.TraceRaiseEvent(this, nameof(OnGroupMouseUp));
            GroupMouseUp?.Invoke(this, e);
        }

        /// <summary>
        /// Overrides should call the base method, or GroupMouseDoubleClick is no longer raised.
        /// </summary>
        protected virtual void OnGroupMouseDoubleClick(ListViewGroupMouseEventArgs e)
        {
            Core.Log.TraceRaiseEvent(this, nameof(OnGroupMouseDoubleClick));
            GroupMouseDoubleClick?.Invoke(this, e);
        }
    }
}
