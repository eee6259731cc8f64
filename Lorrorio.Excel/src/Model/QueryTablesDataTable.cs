/*
 * Builds a two-column string table with one row per query table: the worksheet name and the query
 * table name. Rows come from a single worksheet or from every worksheet of a workbook. Both
 * filling constructors chain to the parameterless one so the columns exist before rows are added.
 */
using Lorrorio.Core;
using System;

using Microsoft.Office.Interop.Excel;

namespace Lorrorio.Excel.Model {
  public class QueryTablesDataTable : Lorrorio.Core.Data.DT {
    const string cWorksheetColumn = "Worksheet";
    const string cQueryColumn = "QueryTable Name";

    public QueryTablesDataTable()
      : base() {
      Columns.Add(cWorksheetColumn, typeof(string));
      Columns.Add(cQueryColumn, typeof(string));
   }

    public QueryTablesDataTable(Workbook workbook)
      : this() {
      zzPopulateQueryTablesDT(workbook);
    }

    public QueryTablesDataTable(Worksheet worksheet)
      : this() {
      zzPopulateQueryTablesDT(worksheet);
    }

    private void zzPopulateQueryTablesDT(Workbook workbook) {
      try {
        // Each worksheet call catches its own errors, so a failing sheet is logged and the loop
        // moves on to the next one.
        foreach (Worksheet worksheet in workbook.Worksheets)
          zzPopulateQueryTablesDT(worksheet);
      }
      catch (Exception ex) { Log.Exception(ex); }
    }

    private void zzPopulateQueryTablesDT(Worksheet worksheet) {
      // Declared outside the try so the catch can log the last names read. This shows which sheet
      // and query table enumeration stopped at, keeping the rows added before the failure.
      string sheetName = null;
      string queryName = null;
      try {
        sheetName = worksheet.Name;
        foreach (QueryTable queryTable in worksheet.QueryTables) {
          queryName = queryTable.Name;
          Rows.Add(new object[] { sheetName, queryName });
        }
      }
      catch (Exception ex) {
        Log.Exception(ex, "sheetName", sheetName,
                        "queryName", queryName);
      }
    }
  }
}
