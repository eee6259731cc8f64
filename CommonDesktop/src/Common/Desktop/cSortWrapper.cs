/*
 * Pairs a ListViewItem with a column index so that SortComparer can order rows by that column. The
 * comparer reads the left item's column to choose how to compare: column 1 is compared as dates,
 * column 3 as sizes converted to bytes, and any other column as plain strings. The result is
 * negated for descending order.
 */
using System;
using System.Windows.Forms;
using Lorrorio.Core;

namespace Lorrorio.Common.Desktop
{
  public class cSortWrapper
  {
    public ListViewItem omSortItem;
    public int imSortColumn;

    public cSortWrapper(ListViewItem ovItem, int ivColumn)
    {
      omSortItem = ovItem;
      imSortColumn = ivColumn;
    }

    ~cSortWrapper()
    {
    }

    public String Text
    {
      get { return omSortItem.SubItems[imSortColumn].Text; }
    }

    public class SortComparer : System.Collections.IComparer
    {
      private bool bmAscending;
      
      public SortComparer(bool bvAscending)
      {
        bmAscending = bvAscending;
      }
      
      public int Compare(Object x, Object y)
      {
        cSortWrapper lvLeft = (cSortWrapper)x;
        cSortWrapper lvRight = (cSortWrapper)y;
        String lvLeftItem = lvLeft.omSortItem.SubItems[lvLeft.imSortColumn].Text;
        String lvRightItem = lvRight.omSortItem.SubItems[lvRight.imSortColumn].Text;
        // This is a sign multiplier: if the left value is smaller, CompareTo gives -1, and a
        // descending sort turns that into 1.
        int lvAscending = (bmAscending ? 1 : -1);
        
        // Only the left wrapper's column is checked, so both wrappers are expected to carry the
        // same column.
        switch (lvLeft.imSortColumn)
        {
          case 1:
            DateTime lvLeftDate = Convert.ToDateTime(lvLeft.Text);
            DateTime lvRightDate = Convert.ToDateTime(lvRight.Text);
            return lvLeftDate.CompareTo(lvRightDate) * lvAscending;
            
          case 3: // File size
            double lvLeftSize = zGetActualSize(lvLeftItem);
            double lvRightSize = zGetActualSize(lvRightItem);

            return lvLeftSize.CompareTo(lvRightSize) * lvAscending;
            
          default:
            return lvLeftItem.CompareTo(lvRightItem) * lvAscending;
        }
      }

      private double zGetActualSize(String svValue)
      {
        // Size text must be an integer, one space, then a unit. "12 KB" splits into 12 and "KB",
        // while "1.5 MB" or text with no space throws. The failing value is logged and the
        // exception is rethrown to the sort.
        try
        {
          int lvFirstSpace = svValue.IndexOf(" ");
          int lvSize = Convert.ToInt32(svValue.Substring(0, lvFirstSpace));
          String lvSizing = svValue.Substring(lvFirstSpace+1);
          
          return iFileSize.ConvertToBytes(lvSize, iFileSize.LookupConvTo(lvSizing));
        }
        catch (Exception ex) { Log.Exception(ex, "Value", svValue); throw; }
      }
    }
  }
}
