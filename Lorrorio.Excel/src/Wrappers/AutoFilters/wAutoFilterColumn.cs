/*
 * Records one AutoFilter column's settings (whether it is on, its criteria count, its criteria and
 * its operator) and reapplies them to a range later. Store reads Excel's Filter object once, at
 * construction. Restore picks the AutoFilter call that matches the stored Count. Key is the column
 * index as text.
 */
using System;
using Lorrorio.Core;
using Lorrorio.Core.Collections;
using Lorrorio.CoreUI;
using Lorrorio.CoreUI.UserControls;
using Microsoft.Office.Interop.Excel;

namespace Lorrorio.Excel.Wrappers.AutoFilters {

  class wAutoFilterColumn : IKeyedItem {

    int Index;
    int Count;
    object Criteria1;
    object Criteria2;
    bool? FilterOn;
    XlAutoFilterOperator Operator;

    public string WorksheetName { get; private set; }
    public string WorkbookName  { get; private set; }

    public object[] MemberState {
      get {
        return new object[] {
                  "WorkbookName", WorkbookName,
                  "WorksheetName", WorksheetName,
                  "Index", Index,
                  "Count", Count,
                  "Criteria1", Criteria1,
                  "Criteria2", Criteria2,
                  "FilterOn", FilterOn,
                  "Operator", Operator };
      }
    }

    public string Key {
      get { return Index.ToString(); }
    }

    public wAutoFilterColumn(AutoFilter autoFilter, int columnIndex, string worksheetName, string workbookName) {
      WorksheetName = worksheetName;
      WorkbookName = workbookName;
      Store(autoFilter, columnIndex);
    }

    /// <summary>
    /// When the filter is off, Count stays 0, so Restore calls AutoFilter with only the field
    /// number.
    /// </summary>
    void Store(AutoFilter autoFilter, int index) {
      Index = index;

      try {
        Filter filter = autoFilter.Filters[Index];

        FilterOn = filter.On;
        if (FilterOn == false)
          return;

        Count = filter.Count;
        // Count 0 alerts and returns before any criteria are read. Count 2 also reads Criteria2,
        // and every other count reads only Criteria1 and Operator.
        switch (Count) {
          case 0:
            Messaging.DeveloperAlert("Excel Filter Count == 0");
            return;
          case 2: // Between and Not Between
            Criteria2 = filter.Criteria2;
            break;
        }

        Criteria1 = filter.Criteria1; 
        Operator  = filter.Operator;
      }
      catch (Exception ex) {
        Log.Exception(ex, MemberState);
      }
      finally {
        // Runs whether Store finished, returned early or failed, so every column's state is
        // traced.
        Log.Trace(MemberState);   
      }  
    }

    public void Restore(Range range) {
      Log.Trace(MemberState);

      try {
        XLApplication.WaitForCalculations( range.Application );
        
        // For example, Count 2 passes both criteria with the operator. Any count above 2 passes
        // the operator only when Criteria1 is an array of selected values.
        switch (Count) {
          case 0:
            range.AutoFilter(Index);
            break;
          case 1:  // Single criteria
            range.AutoFilter(Index, Criteria1);
            break;
          case 2:
            range.AutoFilter(Field: Index, Criteria1: Criteria1, Operator: Operator,  Criteria2: Criteria2);
            break;
          default:  // element
            if ( Criteria1.GetType().IsArray )
              // Multiple criteria
              range.AutoFilter(Index, Criteria1, Operator);    
            else
              range.AutoFilter(Index, Criteria1);    
            break;

        }
      }
      catch (Exception ex) {
        Log.Exception(ex, MemberState);
      }
    }
  }
}
