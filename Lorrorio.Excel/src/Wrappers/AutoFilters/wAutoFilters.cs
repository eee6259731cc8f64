/*
 * Saves the AutoFilters of every worksheet in a workbook and reapplies them later. Store clears
 * the list and captures each worksheet whose AutoFilterMode is on, then turns that sheet's
 * AutoFilter off. Restore reapplies the captured filters in list order. Restore therefore needs an
 * earlier Store, and between the two calls the worksheets stay unfiltered.
 */
using System;
using System.Collections.Generic;
using Lorrorio.Core;
using Microsoft.Office.Interop.Excel;

namespace Lorrorio.Excel.Wrappers.AutoFilters {

  public class wAutoFilters : List<wAutoFilter> {

    public ReturnCode Restore() {
      if (State.IsTracing) 
        Log.Trace();
      
      try {
        foreach (wAutoFilter filter in this)
          filter.Restore();
    
        return ReturnCode.Success;
      }
      catch (Exception ex) {
        // The log call's result becomes the returned code.
        return Log.Exception(ex);   
      }   
    }
   
    public ReturnCode Store(Workbook workbook) {
      // The real name is read only when tracing. Otherwise this placeholder is what each
      // wAutoFilter stores as its WorkbookName and what gets logged.
      string workbookName = "Turn on Tracing to see the workbook name"; 

      if (State.IsTracing) {
        workbookName = workbook.Name;

        Log.Trace(workbookName);  
      }

      try {
        Clear();

        foreach (Worksheet worksheet in workbook.Worksheets)
          AcquireAutoFilter(worksheet, workbookName);

        return ReturnCode.Success; 
      }
      catch (Exception ex) {
        return Log.Exception(ex,"workbookName", workbookName);   
      }
    }

    /// <summary>
    /// AutoFilterMode is cleared only after the snapshot is added. If capture throws, the error is
    /// logged and the sheet keeps its filter.
    /// </summary>
    void AcquireAutoFilter(Worksheet worksheet, string workbookName) {
      bool worksheetFilterMode = worksheet.AutoFilterMode;

      if (!worksheetFilterMode)
        return;
      
      string worksheetName = worksheet.Name;
        
      if (State.IsTracing)
        Log.Trace(worksheetName,
                  "workbookName",       workbookName, 
                  "worksheetFilterMode", worksheetFilterMode);

      try {
        AutoFilter autoFilter = worksheet.AutoFilter;
        if (autoFilter == null)
          return;

        wAutoFilter wAutoFilter = new wAutoFilter(autoFilter, worksheetName, workbookName);   

        Add(wAutoFilter);   

        worksheet.AutoFilterMode = false;
      }
      catch (Exception ex) {
        Log.Exception(ex, 
                      "worksheetName", worksheetName,
                      "workbookName", workbookName);
      }
    }
  }
}
