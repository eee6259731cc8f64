/*
 * Worksheet helpers: read the name of a range's sheet, and split a sheet-qualified address into
 * its worksheet and cell part.
 */
using System;

using Lorrorio.Core;
using Microsoft.Office.Interop.Excel;


namespace Lorrorio.Excel {

  public static class XLWorksheet {

    public static string Name(Range range) { 
      try { 
        return range.Worksheet.Name; 
      }
      catch (Exception ex) { 
        Log.Exception(ex); 
        throw; 
      }
    }

    /// <summary>
    /// Example: "Data!B2" gives sheetEnd 4, the Data worksheet and address "B2". With no '!' or one
    /// at index 0, the active sheet is used and the address is left as is. An unknown sheet name is
    /// logged and returned as a code, with the address unchanged.
    /// </summary>
    public static ReturnCode GetWorksheetForAddress(
                                Workbook workbook, 
                                ref Worksheet worksheet, 
                                ref string address) {
      int sheetEnd = 0;
      try {
        sheetEnd = address.IndexOf("!");
        if (sheetEnd > 0) {
          worksheet = workbook.Worksheets[address.Substring(0, sheetEnd)];
          address = address.Substring(sheetEnd + 1);
        }
        else
          worksheet = workbook.ActiveSheet;
      
        return ReturnCode.Success;
      }     
      catch (Exception ex) {
        return Log.Exception(ex, "address", address, "sheetEnd", sheetEnd);
      }
    }
  }
}
