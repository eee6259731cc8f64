/*
 * Static helpers for Excel workbooks: get the active workbook, add a new one, test for query
 * tables, and find what object an address falls on. The first two log and rethrow errors, while
 * FindIntersectingObject returns a ReturnCode instead. MaxRows is the worksheet row limit of
 * current Excel formats (2^20), and wAutoFilter uses it to limit range resizing.
 */
using Lorrorio.Core;
using System;

using Microsoft.Office.Interop.Excel;

namespace Lorrorio.Excel {
  public static class XLWorkbook {

    public const int MaxRows = 1048576;

    public static Workbook ActiveWorkbook() {
      try {
        return XLApplication.GetInstance().ActiveWorkbook;
      }
      catch (Exception ex) {
        Log.Exception(ex);
        throw;
      }
    }

    public static Workbook New() {
      try { return XLApplication.GetInstance().Workbooks.Add(); }
      catch (Exception ex) { Log.Exception(ex); throw; }
    }
 
    /// <summary>
    /// Stops at the first worksheet with a query table. A workbook with none returns false, and
    /// errors reach the caller.
    /// </summary>
    public static bool ContainsQueryTables(Workbook workbook) {
      foreach (Worksheet worksheet in workbook.Worksheets) {
        if (worksheet.QueryTables.Count > 0)
          return true;
      } 

      return false;
    }

    /// <summary>
    /// Query tables are checked before list objects, so an address on both reports the query table
    /// with the description "query". If neither matches, the ref arguments are left as passed and
    /// CompileError is returned.
    /// </summary>
    public static ReturnCode FindIntersectingObject(
        Workbook ovWorkbook,
        string   svAddress, 
        ref object orObject, 
        ref string srObjectDescription) {
  
      try {
        Lorrorio.Core.Log.Trace("svAddress", svAddress); 
    
        Range    range = null;
        range = ovWorkbook.Application.get_Range(svAddress);
      
        Lorrorio.Core.Log.Trace("svAddress", svAddress); 
        QueryTable       queryTable;

        if (XLQueryTable.FindIntersectingQueryTable(
                                           ovWorkbook, range, out queryTable)
                                          == ReturnCode.Success ) {
          orObject = queryTable;
          srObjectDescription = "query";
          return ReturnCode.Success; 
        }
    
        ListObject listObject;
        if (XLListObject.FindIntersectingListObject(
                                               ovWorkbook, range, out listObject)
                                    == ReturnCode.Success) {
          orObject = listObject;
          srObjectDescription = "table";
          return ReturnCode.Success; 
        }

        Lorrorio.Core.Log.Trace("No Match");

        return ReturnCode.CompileError; 
      }
      catch (Exception ex) {
        return Lorrorio.Core.Log.Exception(ex,
                                "svAddress", svAddress,
                                "srObjectDescription", srObjectDescription);
      }
    }   
  }
}
