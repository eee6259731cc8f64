/*
 * Static helpers for WinForms ListView controls: selecting rows by key or index, ghosting and
 * checking rows, fitting column widths, a wrap-around text search, saving and restoring check and
 * selection state, sort icons and copying selected rows. Column sizing runs from AutoResizeColumns
 * into zzAutoSizeToContents or zzAutoSizeEvenly and ends in FillRemainingColWidth. That method
 * subtracts an estimated scrollbar and border width from zzOtherElementsWidth. A zero-width column
 * is treated as hidden throughout. Most methods catch exceptions, log them through Log.Exception
 * and return a ReturnCode or an empty string instead of throwing.
 */
using System;
using System.Collections.Generic;
using System.Drawing;
using System.Windows.Forms;
using Lorrorio.Core;

namespace Lorrorio.CoreUI.Controls
{
    public class ListViewHelper
    {
        #region Selection

        public static void SetGhostedState(ListViewItem item, bool isGhosted)
        {
            // Ghosting is stored only in ForeColor, so IsGhostedState reads it back by comparing
            // with GrayText; any other colour counts as not ghosted.
            item.ForeColor = isGhosted ? SystemColors.GrayText : SystemColors.WindowText;
        }

        public static bool IsGhostedState(ListViewItem item)
        {
            return item.ForeColor == SystemColors.GrayText;
        }

        /// <summary>
        /// The selected item is discarded; only its Text is returned.
        /// </summary>
        public static string SetSelectedItem(ListView listView, string key, bool checkIfPossible = true)
        {
            ListViewItem selectedItem = null; // pass in a null object to be used afterwards

            return SetSelectedItem(listView, ref selectedItem, key, checkIfPossible); // return the Text for the item
        }

        public static string SetSelectedItem(ListView listView, int index = 0, bool checkIfPossible = true)
        {
            ListViewItem selectedItem = null; // pass in a null object to be used afterwards

            return SetSelectedItem(listView, ref selectedItem, index, checkIfPossible); // return the Text for the item
        }

        public static string SetSelectedItem(ListView listView, ref ListViewItem selectedItem, string key, bool checkIfPossible = true)
        {
            try
            {
                // An empty or unknown key falls back to selecting the first row (index 0).
                if (string.IsNullOrEmpty(key) || !listView.Items.ContainsKey(key)) { return SetSelectedItem(listView, ref selectedItem, 0, checkIfPossible); }

                selectedItem = listView.Items[key];

                return zzSetSelection(listView, checkIfPossible, selectedItem);
            }
            catch (Exception ex)
            {
                Log.Exception(ex);
                return string.Empty;
            }
        }

        public static string SetSelectedItem(ListView listView, ref ListViewItem selectedItem, int index = 0, bool checkIfPossible = true)
        {
            try
            {
                // An empty list returns an empty string and leaves selectedItem untouched; an
                // index past the end throws and is logged, also giving an empty string.
                if (listView.Items.Count == 0) { return string.Empty; }
                selectedItem = listView.Items[index];

                return zzSetSelection(listView, checkIfPossible, selectedItem);
            }
            catch (Exception ex)
            {
                Log.Exception(ex);
                return string.Empty;
            }
        }
        #endregion

        public static void CheckAll(ListView listView, bool value)
        {
            foreach (ListViewItem listViewItem in listView.Items)
            {
                listViewItem.Checked = value;
            }
        }

        public static ReturnCode CheckList_ItemClick(ListView lvwCheckList, ListViewItem item, bool clickingWithMouse, ref ListViewItem lastSelectedItem)
        {
            bool checkToggled = false;
            return CheckList_ItemClick(lvwCheckList, item, clickingWithMouse, ref lastSelectedItem, ref checkToggled);     
        }
        /// <summary>
        /// A mouse click on the row that was already selected toggles its check, while the first
        /// click on a row only selects it. lastSelectedItem is then replaced with the first
        /// selected row, so callers must pass the same variable on every click.
        /// </summary>
        public static ReturnCode CheckList_ItemClick(ListView lvwCheckList, ListViewItem item, bool clickingWithMouse, ref ListViewItem lastSelectedItem, ref bool checkToggled)
        {
            // this fugly bit is needed to overcome some nasty focus side-effects
            if (clickingWithMouse && item == lastSelectedItem) { item.Checked = !item.Checked; checkToggled = true; }
            lastSelectedItem = lvwCheckList.SelectedItems[0];

            return ReturnCode.Successful;
        }

        public static string GetCheckedItemsKeyList(ListView lvwList)
        {
            string keyList = string.Empty;
            foreach (ListViewItem listViewItem in lvwList.Items)
            {
                // Builds a comma-separated list of each checked item's Name as returned by
                // Str.Quote; the comma in front of the first entry is trimmed at the end, and no
                // checked items give an empty string.
                if (listViewItem.Checked) { keyList += "," + Lorrorio.Core.Utility.Str.Quote(listViewItem.Name, "\""); }
            }

            return keyList.TrimStart(',');
        }

        public static string KeyStr(object value, bool makeKey = true)
        {
            // With makeKey, 42 becomes "k42"; without it, the first character is dropped, so "k42"
            // gives "42", whatever that first character is.
            return makeKey ? "k" + value : value.ToString().Substring(1);
        }

        #region Column Widths

        public static ReturnCode AutoResizeColumns(ListView lvwList, bool fitToData = true)
        {
            // When called from another thread, the call is rerun on the control's UI thread and
            // its result returned.
            if (lvwList.InvokeRequired)
                return (ReturnCode)lvwList.Invoke(new Func<ReturnCode>(() => AutoResizeColumns(lvwList, fitToData)));

            Log.Trace(lvwList.Name);
            // fitToData false splits the width evenly across visible columns; true sizes each
            // column to its content.
            return !fitToData ? zzAutoSizeEvenly(lvwList) : zzAutoSizeToContents(lvwList);
        }

        private static ReturnCode zzAutoSizeToContents(ListView lvwList)
        {
            int colIndex = -1;
            int lastVisibleCol = -1;

            try
            {
                // Zero-width columns are skipped, so lastVisibleCol ends at the highest visible
                // index, and that column then takes the leftover width.
                for (colIndex = 0; colIndex < lvwList.Columns.Count; colIndex++) { if (AutoResizeColumn(lvwList, colIndex)) { lastVisibleCol = colIndex; } }

               return lastVisibleCol < 0 ? ReturnCode.Successful: FillRemainingColWidth(lvwList, lastVisibleCol);
            }
            catch (Exception ex)
            {
                return Log.Exception(ex, "colIndex", colIndex, "lastVisibleCol", lastVisibleCol);
            }
        }

        public static bool AutoResizeColumn(ListView lvwList, int index)
        {
            // A zero width marks a hidden column, which is left hidden.
            if (lvwList.Columns[index].Width < 1) { return false; }
            lvwList.AutoResizeColumn(index, ColumnHeaderAutoResizeStyle.ColumnContent);
            var contentWidth = lvwList.Columns[index].Width;
            // Sizes to content, then to header, and keeps the wider: content 120 and header 80
            // ends at 120, because the header width applied last is overwritten.
            lvwList.AutoResizeColumn(index, ColumnHeaderAutoResizeStyle.HeaderSize);
            if (contentWidth > lvwList.Columns[index].Width) { lvwList.Columns[index].Width = contentWidth; }

            return true;
        }

        #region SelectedItems
        public static string GetSelectedItemKey(ListView lvwList)
        {
            // Reads the focused item, which can differ from the selected ones; no focused item
            // gives an empty string.
            return lvwList.FocusedItem == null ? string.Empty : lvwList.FocusedItem.Name;
        }
        public static string GetSelectedItemText(ListView lvwList, int subItem = 0)
        {
            try
            {
                // A subItem of 0 or below reads the item's own Text.
                return subItem < 1 ? lvwList.SelectedItems[0].Text : lvwList.SelectedItems[0].SubItems[subItem].Text;
            }
            catch (ArgumentOutOfRangeException)
            {
                return string.Empty;
            } // no selected row
            catch (NullReferenceException)
            {
                return string.Empty;
            } // selected row has no items
        }
        #endregion

        /// <summary>
        /// The shorter overloads default to a Fixed3D border and no check boxes.
        /// </summary>
        public static ReturnCode FormatListView(ListView listview) { return FormatListView(listview, BorderStyle.Fixed3D); }
        public static ReturnCode FormatListView(ListView listview, BorderStyle borderStyle) { return FormatListView(listview, borderStyle, false); }
        public static ReturnCode FormatListView(ListView listview, bool checkList) { return FormatListView(listview, BorderStyle.Fixed3D, checkList); }
        public static ReturnCode FormatListView(ListView listview, BorderStyle borderStyle, bool checkList)
        {
            try
            {
                // Sets a detail view with no header, full-row selection and a selection that stays
                // visible when focus leaves.
                listview.BorderStyle = borderStyle;
                listview.CheckBoxes = checkList;
                listview.HideSelection = false;
                listview.FullRowSelect = true;
                listview.GridLines = false;
                listview.HeaderStyle = ColumnHeaderStyle.None;
                listview.LabelEdit = false;
                listview.View = View.Details;

                return ReturnCode.Successful;
            }
            catch (Exception ex)
            {
                return Log.Exception(ex, "borderStyle", borderStyle, "checkList", checkList);
            }
        }

        public static int GetCheckedItemCount(ListView lvwList, bool checkedCount = true)
        {
            // With checkedCount false, the unchecked count is returned: 10 items with 3 checked
            // gives 7.
            return checkedCount ? lvwList.CheckedItems.Count : lvwList.Items.Count - lvwList.CheckedItems.Count;
        }

        public static bool ItemExists(ListView listView, int index)
        {
            ListViewItem item;
            return ItemExists(listView, index, out item);
        }
        public static bool ItemExists(ListView listView, int index, out ListViewItem item)
        {
            try
            {
                // An index out of range throws and is caught, giving false with item set to null.
                item = listView.Items[index];
                return item != null;
            }
            catch
            {
                item = null;
                return false;
            }
        }

        public static bool ItemExists(ListView listView, string key)
        {
            ListViewItem item;
            return ItemExists(listView, key, out item);
        }
        public static bool ItemExists(ListView listView, string key, out ListViewItem item)
        {
            try
            {
                // The string indexer returns null when no item has that key, which gives false.
                item = listView.Items[key];
                return item != null;
            }
            catch
            {
                item = null;
                return false;
            }
        }
        #endregion

        #region Private Selection

        private static string zzSetSelection(ListView listViewItem, bool checkIfPossible, ListViewItem selectedItem)
        {
            // Focuses, selects and scrolls the row into view, and checks it only when
            // checkIfPossible is set and the list shows check boxes.
            selectedItem.Focused = true;
            selectedItem.Selected = true;
            selectedItem.EnsureVisible();

            if (checkIfPossible && listViewItem.CheckBoxes) { selectedItem.Checked = true; }
            return selectedItem.Text;
        }

        #endregion

        #region Private Column Widths

        /// <summary>
        /// Divides the usable width among visible columns: width 400 minus 20 for scrollbar and
        /// border over 3 visible columns gives 126 each, and FillRemainingColWidth then widens the
        /// last visible column to 128 to take the pixels lost to integer division.
        /// </summary>
        private static ReturnCode zzAutoSizeEvenly(ListView lvwList)
        {
            int columnCount = 0;
            int colWidth = 0;

            try
            {
                var rc = zzGetVisibleColCount(lvwList, ref columnCount);
                if (rc != ReturnCode.Successful)
                {
                    Log.Exception(new Exception("zzGetVisibleColCount returned " + rc));
                    return rc;
                }
                // With no visible columns, or no width left after the deduction, every column
                // stays unchanged and the method still reports success.
                if (columnCount < 1) { return rc; }

                colWidth = (lvwList.Width - zzOtherElementsWidth(lvwList)) / columnCount;
                if (colWidth <= 0) { return rc; }

                foreach (ColumnHeader column in lvwList.Columns) { if (column.Width > 0) { column.Width = colWidth; } }

                FillRemainingColWidth(lvwList);

                return ReturnCode.Successful;
            }
            catch (Exception ex)
            {
                return Log.Exception(ex, "columnCount", columnCount, "colWidth", colWidth);
            }
        }
        /// <summary>
        /// Adds to the count passed in rather than resetting it, so the caller must start it at 0.
        /// </summary>
        private static ReturnCode zzGetVisibleColCount(ListView lvwList, ref int visibleCols)
        {
            try
            {
                foreach (ColumnHeader column in lvwList.Columns) { if (column.Width > 0) { visibleCols++; } }

                return ReturnCode.Successful;
            }
            catch (Exception ex)
            {
                return Log.Exception(ex, "visibleCols", visibleCols);
            }
        }

        // Stretches the specified column width to fill the space remaining in the ListView
        public static ReturnCode FillRemainingColWidth(ListView lvwList, int stretchCol = -1, int minWidth = 20)
        {
            int colIndex = 0;
            int colCount = 0;
            int otherColWidths = 0;
            int lastColWidth = 0;

            try
            {
                colCount = lvwList.Columns.Count;
                if (colCount < 1) { return ReturnCode.Successful; }

                // A stretchCol of -1 means the last visible column.
                if (stretchCol == -1) { stretchCol = zzLastVisibleCol(lvwList); }

                for (colIndex = 0; colIndex < colCount; colIndex++)
                {
                    if (colIndex == stretchCol) { continue; }
                    otherColWidths += lvwList.Columns[colIndex].Width;
                }

                // List width 500, other columns 300 and 22 of scrollbar and border leaves 178 for
                // the stretched column.
                lastColWidth = lvwList.Width - (otherColWidths + zzOtherElementsWidth(lvwList));
                // If less than minWidth (20 by default) is left, the column keeps its current
                // width instead of being squeezed.
                if (lastColWidth < minWidth) { return ReturnCode.Successful; }

                if (lvwList.Columns[stretchCol].Width != lastColWidth) { lvwList.Columns[stretchCol].Width = lastColWidth; }

                return ReturnCode.Successful;
            }
            catch (Exception ex)
            {
                return Log.Exception(ex, "stretchCol", stretchCol, "colIndex", colIndex, "colCount", colCount, "minWidth", minWidth, "lastColWidth", lastColWidth, "otherColWidths", otherColWidths);
            }
        }

        // Calculates the width in pixels of all the potential column width things other than normal column widths and the vertical scroller
        static int zzOtherElementsWidth(ListView listView)
        {
            // The scrollbar width is counted only when the rows are estimated to overflow the
            // visible area.
            int width = zzIsVerticalScrollVisible(listView) ? SystemInformation.VerticalScrollBarWidth : 0;

            switch (listView.BorderStyle)
            {
                case BorderStyle.FixedSingle:
                    { width += SystemInformation.BorderSize.Width; break; }
                case BorderStyle.Fixed3D:
                    { width += SystemInformation.Border3DSize.Width; break; }
                default:
                    { break; }
            }

            // Two extra pixels are reserved on top of the scrollbar and border widths.
            width += 2;
            return width;
        }

        // Determines if the vertical scrollbar will be visible based on the list content and the ListView's height
        static bool zzIsVerticalScrollVisible(ListView listView)
        {
            var rows = listView.Items.Count;
            if (rows < 1) { return false; }

            var listViewHeight = listView.DisplayRectangle.Height;
            var rowHeight = zzGetRowHeight(listView);

            // Assumes every row is as tall as the first: 20 rows of 17 pixels is 340, so a display
            // area 300 pixels high counts as scrolling.
            return rows * rowHeight >= listViewHeight;
        }

        // Returns the height of the first row in the listview to estimate the total of row heights in the list
        static int zzGetRowHeight(ListView listView)
        {
            try
            {
                var rc = listView.Items[0].Bounds;
                return rc.Height;
            }
            catch (Exception)
            {
                // 10 is the fallback height when the first row's bounds can't be read.
                return 10;
            }
        }

        // Get the index of the last column with a non-zero width
        static int zzLastVisibleCol(ListView lvwList)
        {
            int colIndex = 0;

            colIndex = lvwList.Columns.Count-1;
            for(;colIndex >=0; colIndex--)
            {
                if (lvwList.Columns[colIndex].Width > 0) { return colIndex; }
            }

            // The loop ends at -1 when every column has zero width.
            return colIndex;
        }
        #endregion


        // perfoms a "wrapping" forwards or backwards search for the item
        public static ReturnCode FindItemContaining(ListView lvwList, string textToFind, ref bool found, ref int itemIndex, bool searchBackwards = false)
        {
            ListViewItem item = null;
            return FindItemContaining(lvwList, textToFind, ref found, ref item, ref itemIndex, searchBackwards);
        }

        public static ReturnCode FindItemContaining(ListView lvwList, string textToFind, ref bool found, ref ListViewItem item, ref int itemIndex, bool searchBackwards = false)
        {
            // Steps one row at a time from the first selected row, wrapping at the ends, until a
            // row contains the text or the index comes back to where it started.
            int index = 0;
            int itemCount = 0;
            int startIndex = index;

            try
            {
                itemCount = lvwList.Items.Count;
                if (itemCount < 1) { return ReturnCode.Successful; }

                if (lvwList.SelectedItems.Count == 0) { index = searchBackwards ? 1 : itemCount; }
                else { index = lvwList.SelectedItems[0].Index; }
                startIndex = index;

                do
                {
                    zzIncrementLoopCounter(ref index, itemCount, searchBackwards);
                    // The index is moved before each test, so the starting row itself is tested
                    // last, after a full lap.
                    if (zzFindInItem(lvwList, index, textToFind) == ReturnCode.Successful) 
                    { 
                        found = true; 
                        itemIndex = index; 
                        // found, itemIndex and item are set only on a match; with no match, they
                        // keep the caller's values.
                        item = lvwList.Items[index];
                        return ReturnCode.Successful; 
                    }
                }
                while (index != startIndex);

                return ReturnCode.Successful;
            }
            catch (Exception ex)
            {
                return Log.Exception(ex, "textToFind", textToFind, "itemIndex", itemIndex, "found", found, "index", index, "itemCount", itemCount, "startIndex", startIndex);
            }
        }

        // returns success on a case-insensitive match
        static ReturnCode zzFindInItem(ListView lvwList, int itemIndex, string textToFind)
        {
            try
            {
                int index = 0;
                var item = lvwList.Items[itemIndex];

                // A case-insensitive, invariant-culture substring test on the item's own text
                // comes first.
                if (item.Text.IndexOf(textToFind, StringComparison.InvariantCultureIgnoreCase) >= 0) { return ReturnCode.Successful; }

                // Scans subitems from column 1, skipping zero-width columns. The loop exits only
                // on a match, and running past the last column or subitem throws, which the catch
                // turns into ReturnCode.Exception, meaning no match.
                do
                {
                    index++;
                }
                while (lvwList.Columns[index].Width <= 0 || item.SubItems[index].Text.IndexOf(textToFind, StringComparison.InvariantCultureIgnoreCase) < 0);
                return ReturnCode.Successful;
            }
            catch 
            {
                return ReturnCode.Exception;
            }
        }

        // increments/decrements the itemIndex wrap the value if it is out-of-bounds
        static void zzIncrementLoopCounter(ref int itemIndex, int itemsCount, bool searchBackwards)
        {
            try
            {
                // Stepping back below 0 jumps to itemsCount, and stepping forward above itemsCount
                // jumps to 0.
                if (searchBackwards) { itemIndex--; if (itemIndex < 0) { itemIndex = itemsCount; } }
                else { itemIndex++; if (itemIndex > itemsCount) { itemIndex = 0; } }
            }
            catch (Exception ex)
            {
                Log.Exception(ex, "itemIndex", itemIndex, "itemsCount", itemsCount, "searchBackwards", searchBackwards);
            }
        }

        #region Get/Set Items Properties

        public static ReturnCode GetListViewItemsProperties(ref List<iListViewItemProperties> items, ListView.ListViewItemCollection listViewItems)
        {
            try
            {
                // Replaces whatever list the caller passed with a new one holding one snapshot per
                // row: Name as Key, Checked, Selected and Tag.
                items = new List<iListViewItemProperties>();

                foreach (ListViewItem listItem in listViewItems)
                {
                    var properties = zzCreateListViewItemProperties(listItem);
                    items.Add(properties);
                }

                return ReturnCode.Successful;
            }
            catch (Exception ex)
            {
                return Log.Exception(ex);
            }
        }

        /// <summary>
        /// Restores rows by Key, so they are matched by Name whatever their order, then scrolls the
        /// last restored row into view. The first failure is logged and stops the loop, leaving the
        /// rows before it already restored.
        /// </summary>
        public static void SetListViewItemsProperties(List<iListViewItemProperties> items, ListView.ListViewItemCollection listViewItems)
        {
            try
            {
                string lastKey = string.Empty;
                foreach (var item in items)
                {
                    listViewItems[item.Key].Checked = item.Checked;
                    listViewItems[item.Key].Selected = item.Selected;
                    lastKey = item.Key;
                }

                listViewItems[lastKey].EnsureVisible();
            }
            catch (Exception ex)
            {
                Log.Exception(ex);
            }
        }

        static iListViewItemProperties zzCreateListViewItemProperties(ListViewItem listItem)
        {
            return new iListViewItemProperties { Checked = listItem.Checked, Key = listItem.Name, Selected = listItem.Selected, Tag = listItem.Tag };
        }

        #endregion

        #region Column Sort Icons

        // SortOrder setting for zero width columns (clears column icon if present)
        public static void SetColumnHeaderSortIcon(ListView lvwListView, int colIndex, SortOrder order)
        {
            if (lvwListView.Columns[colIndex].Width == 0) { order = SortOrder.None; }
            ListViewColumnHeaderHelper.SetColumnHeaderSortIcon(lvwListView, colIndex, order);
        }

        #endregion
        public static string GetSelectedContent(ListView listView)
        {
            string content = "";

            // Each selected row becomes one line of its column texts joined by tabs, such as "a",
            // tab, "b" and a newline; one subitem is read per column.
            foreach (ListViewItem item in listView.SelectedItems)
            {
                for (int counter = 0; counter < listView.Columns.Count; counter++) { content += item.SubItems[counter].Text + "\t"; }
                content = content.TrimEnd('\t');
                content += Environment.NewLine;
            }

            return content;
        }

        public static void CopyToClipboard(object copyItem)
        {
            // Any object is turned into text before it goes on the clipboard.
            Clipboard.SetText(Convert.ToString(copyItem));
        }
    }

    /// <summary>
    /// Snapshot of one row's key, check, selection and Tag, taken and reapplied by the
    /// Get/SetListViewItemsProperties pair; its internal constructor and members limit creating and
    /// reading it to this assembly.
    /// </summary>
    public class iListViewItemProperties
    {
        internal string Key { get; set; }
        internal bool Checked { get; set; }
        internal bool Selected { get; set; }
        internal object Tag { get; set; }

        internal iListViewItemProperties()
        {
        }
    }
}
