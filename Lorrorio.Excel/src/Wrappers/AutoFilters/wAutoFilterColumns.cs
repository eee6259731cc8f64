/*
 * A collection of column snapshots. Its Add overload builds a wAutoFilterColumn, which reads that
 * column's filter settings right away.
 */
using Lorrorio.Core.Collections;
using Microsoft.Office.Interop.Excel;

namespace Lorrorio.Excel.Wrappers.AutoFilters {
  class wAutoFilterColumns : SimpleCollection<wAutoFilterColumn> {
    public void Add(AutoFilter autoFilter, int columnIndex, string worksheetName, string workbookName) {
      Add( new wAutoFilterColumn(autoFilter, columnIndex, worksheetName, workbookName) ); 
    }
  }
}
