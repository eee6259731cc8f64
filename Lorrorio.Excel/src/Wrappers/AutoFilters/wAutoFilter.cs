/*
 * Captures a worksheet AutoFilter column by column so its criteria can be reapplied later. Capture
 * first grows the filter range by one row, then records each column. Restore waits for
 * calculation, shrinks the range back, and reapplies every column to it. Range is shared between
 * these steps, so Restore relies on a completed capture. Capture errors are logged and rethrown,
 * while restore errors are logged and swallowed.
 */
using System;
using Lorrorio.Core;
using Lorrorio.Core.Collections;
using Lorrorio.CoreUI;
using Lorrorio.CoreUI.UserControls;
using Microsoft.Office.Interop.Excel;

namespace Lorrorio.Excel.Wrappers.AutoFilters {

  public class wAutoFilter {
    AutoFilter  AutoFilter;
    Range       Range;
    wAutoFilterColumns Columns = new wAutoFilterColumns();

    /// <summary>
    /// Any exception, including one from the constructor, yields false with a null wrapper.
    /// </summary>
    public static bool TryGet(out wAutoFilter autoFilter, QueryTable queryTable, string worksheetName) {
      try {
        autoFilter = new wAutoFilter(
                            XLAutoFilter.Get(queryTable),
                            worksheetName,
                            XLQueryTable.WorkbookName(queryTable));
        return true;
      }
      catch {
        autoFilter = null;
        return false;
      }
    }

    /// <summary>
    /// The names are set before Store so MemberState includes them if Store logs a failure.
    /// </summary>
    public wAutoFilter(AutoFilter autoFilter, string worksheetName, string workbookName) {
      WorksheetName = worksheetName;
      WorkbookName = workbookName;

      if (autoFilter == null)
        throw new ArgumentNullException("autoFilter");

      Store(autoFilter);
    }

    void Store(AutoFilter autoFilter) {
      try {
        AutoFilter        = autoFilter;
         //            --  Must check range before expanding to capture filter
         //                settings on the otherwise invisible rows
        ExpandRange();

        // Filters.Count is read once, and columns are numbered from 1 to match Excel's field
        // numbers.
        for (int end = AutoFilter.Filters.Count, column = 1; column <= end; column++)
          Columns.Add(AutoFilter, column, WorksheetName, WorkbookName);
      }
      catch (Exception ex) {
        Log.Exception(ex, MemberState);
        throw;
      }
    }

    public void Restore() {
      try {
        XLApplication.WaitForCalculations(Range.Application);

        // Undoes the one-row growth from ExpandRange; for example, a 10-row range grown to 11 goes
        // back to 10 before the columns are reapplied.
        ShrinkRange();
        RestoreAutoFilterColumns(Range);
      }
      catch (Exception ex) {
        Log.Exception(ex, MemberState);
      }
    }

    /// <summary>
    /// Catching here stops one failing column from stopping the rest only if Restore itself
    /// catches. Each wAutoFilterColumn.Restore already logs its own errors, so the loop normally
    /// reaches every column.
    /// </summary>
    void RestoreAutoFilterColumns(Range range) {
      try {
        foreach (wAutoFilterColumn column in Columns) 
          column.Restore(range);
      }
      catch (Exception ex) {
        Log.Exception(ex, MemberState);
      }
    }

    void ExpandRange() {
      Range = AutoFilter.Range;

      if (CanExpandOrShrink)
        ResizeRows(XLRange.RowCount(Range) + 1);    
    }

    void ShrinkRange() {
      if (State.IsTracing)
        Log.Trace();
      
      if (CanExpandOrShrink)  
        ResizeRows(XLRange.RowCount(Range) - 1 );
    }  

    void ResizeRows(int rowCount) {
      Range = Range.Resize[rowCount, XLRange.ColumnCount(Range)];
    }

    /// <summary>
    /// True only while the range is shorter than a full worksheet, so resizing never asks for more
    /// rows than a sheet has.
    /// </summary>
    bool CanExpandOrShrink {
      get { return XLRange.RowCount(Range) < XLWorkbook.MaxRows;  }
    }  
    
    public string QueryName     { get; protected set; }
    public string WorksheetName { get; protected set; }
    public string WorkbookName  { get; protected set; }
    /// <summary>
    /// Name/value pairs passed to the log. The Range entry is null until ExpandRange has assigned a
    /// range.
    /// </summary>
    protected object[] MemberState {
      get {
         return new object[] {
                    "WorkbookName",  WorkbookName,
                    "WorksheetName", WorksheetName,
                    "QueryName",     QueryName,
                    "Range",         Range?.get_AddressLocal(Type.Missing, Type.Missing, XlReferenceStyle.xlA1),
                    "AutoFilter",    AutoFilter
                };
      }
    }
  }
}
