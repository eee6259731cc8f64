using Lorrorio.Core;
using System;

using Microsoft.Office.Interop.Excel;

namespace Lorrorio.Excel {
  public static class XLListObject {

    /// <summary>
    /// The first table (list object) on the selection's worksheet whose cells overlap the
    /// selection; Failure with a null table when there is none.
    /// </summary>
    public static ReturnCode FindIntersectingListObject(Workbook workbook, Range selection, out ListObject listObject) {
      try {
        foreach (ListObject table in selection.Worksheet.ListObjects) {
          if (workbook.Application.Intersect(table.Range, selection) != null) {
            listObject = table;
            return ReturnCode.Success;
          }
        }
      }
      catch (Exception ex) {
        Log.Exception(ex);
      }
      listObject = null;
      return ReturnCode.Failure;
    }
  }
}
