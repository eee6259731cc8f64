/*
 * Sorts ListView rows as an IComparer. Compare casts both rows to ListViewItem, gets a column
 * comparison from GetCompareResult and flips its sign with GetRelativeValue according to Order.
 * Column 0 goes to ImageTextComparer, which orders by image index before text. Other columns
 * compare subitem text with NumberCaseInsensitiveComparer, which compares two integer strings as
 * numbers and anything else as strings. SortColumn and Order are shared state set through a
 * constructor, the properties or Update, and a comparison that throws is logged and counted as
 * equal.
 */
using System;
using System.Collections;
using System.Windows.Forms;
using Lorrorio.Core;

namespace Lorrorio.CoreUI.Controls
{
    public class ListViewColumnSorter : IComparer
    {
        #region objectCompare
        /// <summary>
        /// Compares the subitem text of every column except column 0.
        /// </summary>
        private NumberCaseInsensitiveComparer objectCompare;
        /// <summary>
        /// Compares whole items when sorting on column 0, where the item's own text and image live.
        /// </summary>
        private ImageTextComparer firstObjectCompare;
        #endregion

        public ListViewColumnSorter()
        {
            objectCompare = new NumberCaseInsensitiveComparer();
            firstObjectCompare = new ImageTextComparer();
        }

        public ListViewColumnSorter(int index, SortOrder order) : this()
        {
            SortColumn = index;
            Order = order;
        }

        /// <summary>
        /// Any failure while comparing makes the pair equal (0), so one bad row does not abort the
        /// sort.
        /// </summary>
        public virtual int Compare(object x, object y)
        {
            try
            {
                return GetRelativeValue(GetCompareResult((ListViewItem)x, (ListViewItem)y), Order);
            }
            catch (ArgumentOutOfRangeException)
            {

            }
            catch (Exception ex)
            {
                Log.Exception(ex, "SortColumn", SortColumn);
            }
            return 0;
        }

        int GetCompareResult(ListViewItem x, ListViewItem y)
        {
            try
            {
                // SubItems[SortColumn] throws when a row has fewer subitems than the sort column;
                // the catch logs it and treats the rows as equal.
                return SortColumn == 0 ? firstObjectCompare.Compare(x, y) : objectCompare.Compare(x.SubItems[SortColumn].Text, y.SubItems[SortColumn].Text);
            }
            catch (Exception ex)
            {
                Log.Exception(ex, "SortColumn", SortColumn, "Order", Order, "Name", x.ListView.Name);
                return 0;
            }
        }

        // Ascending order returns the compareResult as normal.
        // Descending order returns a negation of the normal compareResult.

        public static int GetRelativeValue(int compareResult, SortOrder Order)
        {
            if (Order == SortOrder.Ascending) { return compareResult; }
            if (Order == SortOrder.Descending) { return -compareResult; }
            // SortOrder.None makes every pair compare equal; otherwise Descending negates, so a
            // result of 1 becomes -1.
            return 0;
        }

        public int SortColumn { get; set; }

        public SortOrder Order { get; set; }

        public void Update(int sortColumn, SortOrder sortOrder)
        {
            SortColumn = sortColumn;
            Order = sortOrder;
        }
    }

    // This will compare the first object which is the text item, if it has a different Image index it sorts by that otherwise it will compare the text

    public class ImageTextComparer : IComparer
    {
        NumberCaseInsensitiveComparer objectCompare;

        public ImageTextComparer()
        {
            objectCompare = new NumberCaseInsensitiveComparer();
        }

        public int Compare(object x, object y)
        {
            var i1 = (ListViewItem)x;
            var ii1 = i1.ImageIndex;
            var i2 = (ListViewItem)y;
            var ii2 = i2.ImageIndex;

            // A lower ImageIndex always sorts first whatever the text, e.g. index 0 before index
            // 2; text decides only between rows with the same index.
            if (ii1 < ii2) { return -1; }
            if (ii1 == ii2) { return objectCompare.Compare(i1.Text, i2.Text); }
            return 1;
        }
    }

    public class NumberCaseInsensitiveComparer : System.Collections.CaseInsensitiveComparer
    {
        public NumberCaseInsensitiveComparer() : base() { }

        /// <summary>
        /// Overload resolution picks this method only for arguments typed as string, as the Text
        /// values passed here are; object arguments go to the inherited case-insensitive Compare.
        /// </summary>
        public int Compare(string x, string y)
        {
            int n1;
            int n2;
            // Both must parse: "10" against "9" compares as 10 above 9, where string order would
            // put "10" first; if either fails to parse, both are compared as text.
            if (int.TryParse(x, out n1) && int.TryParse(y, out n2))
            {
                // The ints are boxed and passed to the inherited object Compare.
                return Compare(n1, n2);
            }
            else
            {
                // String.Compare with no options uses the current culture and is case-sensitive.
                return String.Compare(x, y);
            }
        }
    }
}
