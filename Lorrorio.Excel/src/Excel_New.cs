/*
 * Converts between Excel cell references in text form and live Interop ranges, and wraps a set of
 * workbook and worksheet chores on a running Excel instance. Reference strings are split into
 * workbook, sheet and cell parts by the Extract* parsers, and IsValidCellReference uses those
 * parts to resolve a string back to a Range. ColumnLetter and ColumnNumber convert between column
 * numbers and letters in both directions. CellAddress builds addresses from numbers, and
 * SelectRange relies on it to qualify a picked range with its sheet. Most members trap their own
 * exceptions and return an empty string, false, zero or a ReturnCode instead of throwing, so
 * callers must check results rather than rely on exceptions.
 */
namespace Lorrorio.Excel
{
    using System;
    using System.Data;
    using System.Globalization;
    using System.Linq;
    using System.Linq.Expressions;
    using System.Windows.Forms;
    using System.IO;
    using Lorrorio.Core;
    using Lorrorio.Core.Utility;
    using Lorrorio.Coreless;
    using Lorrorio.CoreUI;
    // Office Object Library PIA Assemblies
    using Microsoft.Office.Core;
    using Excel = Microsoft.Office.Interop.Excel;
    using System.Text.RegularExpressions;

    /// <summary>
    /// Stateless collection of static helpers: every member works only on the Excel objects and
    /// strings passed in, so calls can be made in any order.
    /// </summary>
    public class Excel_New
    {
        // -------------------------------------------------------------------------------------------
        #region Range Selection
        // -------------------------------------------------------------------------------------------
        public static ReturnCode SelectRange(Excel.Application application, out Excel.Range range, ref string address, string dialogTitle = "", string promptText = "")
        {
            try
            {
                // Excel is brought to the front first so the InputBox dialog opened next is
                // visible to the user.
                XLApplication.BringToFront(application);
                // The current address is offered as the dialog's default, and the user's pick
                // comes back as a Range or null.
                range = GetSelectedRange(application, ref address, dialogTitle, promptText);
                if (range == null)
                {
                    return ReturnCode.UserCanceled;
                }

                // The picked range is compared with the sheet of the current selection,
                // case-insensitively, to decide whether the returned address needs a sheet prefix.
                if (string.Compare(range.Worksheet.Name, application.Selection.Worksheet.Name, StringComparison.InvariantCultureIgnoreCase) == 0)
                {
                  // range is relative to active sheet - return without qualifying with worksheet name
                  address = range.Address[Type.Missing, Type.Missing, Excel.XlReferenceStyle.xlA1, Type.Missing, Type.Missing];
                }
                else
                {
                  // range is NOT on same worksheet as ActiveCell - do qualify with worksheet name
                  address = CellAddress(range.Column, range.Row, range.Worksheet.Name, true, true);
                  // A single cell gets no ":" part, so picking one cell on sheet "Data" at column
                  // 2, row 3 yields "Data!$B$3".
                  if (range.Rows.Count > 1 || range.Columns.Count > 1)
                  {
                    // The far corner is the top-left cell plus the size minus one: a 2-row by
                    // 3-column pick starting at B3 gives "$D$4", so the full address is
                    // "Data!$B$3:$D$4".
                    address += ":" + CellAddress(range.Column + range.Columns.Count - 1, range.Row + range.Rows.Count - 1, "", true, true);
                  }
                }

                return ReturnCode.OK;
            }
            catch
            {
                // Only the dialog call is guarded inside GetSelectedRange; any other failure here
                // is rethrown to the caller unchanged.
                throw;
            }
        }

        // -------------------------------------------------------------------------------------------
        // Use application.InputBox so user can specify **A cell or range**
        private static Excel.Range GetSelectedRange(Excel.Application application, ref string address, string dialogTitle, string promptText)
        {
            try
            {
              // The last argument, 8, makes Excel's InputBox return a Range. A cancelled dialog or
              // any failure in the call or cast ends in the catch below, and the resulting null is
              // reported by SelectRange as UserCanceled.
              return (Excel.Range)application.InputBox(promptText, dialogTitle, address ?? string.Empty, Type.Missing, Type.Missing, Type.Missing, Type.Missing, 8);
            }
            catch
            {
              return null;
            }
        }
        // -------------------------------------------------------------------------------------------
        #endregion // Range Selection
        // -------------------------------------------------------------------------------------------

        // -------------------------------------------------------------------------------------------
        #region CellReference
        // -------------------------------------------------------------------------------------------
        public static string CellAddress(int column, int row, string sheet = "", bool columnAbsolute = false, bool rowAbsolute = false)
        {
            try
            {
                // Parts are appended left to right: quoted sheet, "!", optional "$" and column
                // letters, optional "$" and row. For example, column 3, row 7, sheet "My Sheet"
                // and both flags set gives "'My Sheet'!$C$7"; an empty sheet drops the prefix,
                // giving "$C$7".
                return "" +
                  (sheet.IndexOf(" ") > 0 ? "'" : "") +               // sheet part [sheet]
                  sheet +
                  (sheet.Contains(" ") ? "'" : "") +
                  (!string.IsNullOrEmpty(sheet) ? "!" : "") +          // sheet part ![sheet]!
                  (columnAbsolute ? "$" : "") + ColumnLetter(column) + // column part $[col]
                  (rowAbsolute ? "$" : "") + row;                      // row part $[row]
            }
            catch (Exception ex)
            {
                // A null sheet makes the string calls above throw, and the method logs the
                // arguments and returns an empty string.
                Log.Exception(ex, "column", column, "row", row, "sheet", sheet, "columnAbsolute", columnAbsolute, "rowAbsolute", rowAbsolute);
                return string.Empty;
            }
        }

        public static string ColumnLetter(int column)
        {
            try
            {
                // Zero and negative column numbers have no letters, so an empty string is returned
                // for them.
                if (column <= 0)
                  return string.Empty;

                string result = string.Empty;
                // Bijective base 26 with no zero digit: each pass peels off the lowest letter and
                // removes it from x before dividing.
                for (int x = column, remainder; x > 0; x = (x - remainder) / 26)
                {
                    // Subtracting one before the modulo maps 1..26 to A..Z. For column 28:
                    // remainder 1 gives "B", then x = 27/26 = 1, remainder 0 gives "A", so the
                    // result is "AB". For column 26, remainder 25 gives "Z" and x becomes 0, so
                    // the result is "Z".
                    remainder = (x - 1) % 26;
                    result = ((char)(65 + remainder)).ToString() + result;
                }
                return result;
            }
            catch (Exception ex)
            {
                Log.Exception(ex, "column", column);
                return string.Empty;
            }
        }
        // -------------------------------------------------------------------------------------------
        #endregion // CellReference
        // -------------------------------------------------------------------------------------------

        // -------------------------------------------------------------------------------------------
        #region Is*
        //---------------------------------------------------------------------------------------------
        public static bool IsFillDownLocation(Excel.Workbook workbook, string address)
        {
          // Convenience overload for callers that do not need to know which query table matched.
          Excel.QueryTable queryTable = null;
          return IsFillDownLocation(workbook, address, ref queryTable);
        }
        // -------------------------------------------------------------------------------------------
        public static bool IsFillDownLocation(Excel.Workbook workbook, string address, ref Excel.QueryTable queryTable)
        {
          try
          {
            Excel.Worksheet worksheet = null;
            if (XLWorksheet.GetWorksheetForAddress(workbook, ref worksheet, ref address) != ReturnCode.OK)
            {
              return false;
            }

            // A sheet without query tables cannot hold query results, so the column walk below is
            // skipped.
            if (worksheet.QueryTables.Count < 1)
            {
              return false;
            }

            // Start at the address and move left past cells with a formula
            Excel.Range range = worksheet.Range[address, Type.Missing];
            // Walks left one cell at a time until a cell holds no formula. A fill-down formula
            // column sits to the right of query data, so the first plain cell decides the answer.
            while (true)
            {
              if (!range.HasFormula)
              {
                // Only the first cell without a formula is tested; whatever it returns ends the
                // walk.
                if (zzIsRangeInQueryResults(range, worksheet, ref queryTable))
                {
                  return true;
                }
                else
                {
                  return false; // no data in this column
                }
              }
              // Moving left from column A makes Excel raise an error, which the outer catch turns
              // into false.
              range = range.get_Offset(0, -1);
            }
          }
          catch
          {
            // Any failure, whether worksheet lookup, range parsing or COM, is treated as "not a
            // fill-down location".
            return false;
          }
        }
        // -------------------------------------------------------------------------------------------
        private static bool zzIsRangeInQueryResults(Excel.Range range, Excel.Worksheet worksheet, ref Excel.QueryTable queryTable)
        {
          try
          {
            // Tables are checked in the collection's order, and the first one whose results
            // overlap the range wins.
            foreach (Excel.QueryTable table in worksheet.QueryTables)
            {
              // queryTable is set before the test, so after a match it holds the matching table.
              // When nothing matches, it is left pointing at the last table examined, not null.
              queryTable = table;
              // Application.Intersect returns null when the two ranges share no cells.
              if (range.Application.Intersect(queryTable.ResultRange, range) != null)
              {
                return true;
              }
            }

            return false; // No query columns found
          }
          catch (Exception ex)
          {
            Log.Exception(ex);
            return false;
          }
        }
        // -------------------------------------------------------------------------------------------
        public static void ActivateCell(Excel.Application application, string address)
        {
          try
          {
            Excel.Worksheet worksheet = null;
            XLWorksheet.GetWorksheetForAddress(application.ActiveWorkbook, ref worksheet, ref address);
            // The sheet is activated first because a range can only be activated on the active
            // sheet. The return code of the lookup is ignored, so an unresolved worksheet makes
            // this line throw, and the exception is only logged.
            worksheet.Activate();    // bring worksheet to front
            worksheet.Range[address].Activate(); // set selection cell to address
          }
          catch (Exception ex)
          {
            Log.Exception(ex, "address", address);
          }
        }
        // -------------------------------------------------------------------------------------------        
        //   Normal (A1) or R1C1 Syntax. Reference can include workbook name, worksheet name, 
        //   cell name, defined name, and miscellaneous information to identify the location 
        //   in a workbook. Cannot include trailing path for external workbook. Following ref 
        //   types are accepted: RefersTo, LocalCell, SheetCell, WorkbookSheetCell, FilePathWorkbook
        //   Can also pass reference containing #Error, which will have value property filled with error value
        public static bool IsValidCellReference(Excel.Workbook workbook, string cellRef)
        {
          Excel.Range range;
          return IsValidCellReference(workbook, cellRef, out range);
        }
        // -------------------------------------------------------------------------------------------
        public static bool IsValidCellReference(Excel.Workbook workbook, string cellRef, ref object value)
        {
          Excel.Range range;
          return IsValidCellReference(workbook, cellRef, ref value, out range);
        }
        // -------------------------------------------------------------------------------------------
        public static bool IsValidCellReference(Excel.Workbook workbook, string cellRef, out Excel.Range cell)
        {
          object dummy = null;
          return IsValidCellReference(workbook, cellRef, ref dummy, out cell);
        }
        // -------------------------------------------------------------------------------------------
        public static bool IsValidCellReference(Excel.Workbook workbook, string cellRef, ref object value, out Excel.Range cell)
        {
          try
          {
            string localCell = string.Empty, sheet = string.Empty, name = string.Empty;
            Excel.Name definedName;

            // A defined name takes precedence over parsing, so a name that looks like an address
            // still resolves through the name.
            if (XLRange.NameExists(workbook, cellRef, out definedName))
            {
              // RefersTo text such as "=Sheet1!$A$1" loses its leading '=' and is then resolved
              // through Application.Range, which accepts sheet-qualified text.
              name = Convert.ToString(definedName.RefersTo).Substring(1); // has leading '='
              cell = workbook.Application.Range[name];
              value = cell.Value2;
              return true;
            }

            // Splits the text into cell, sheet and workbook parts; empty parts mean "current" in
            // the two lookups below.
            if (ExtractCellReference(cellRef, ref localCell, ref sheet, ref name) != ReturnCode.OK)
            {
              cell = null;
              return false;
            }
            
            // A workbook part selects an open workbook by name, and a missing one makes the
            // indexer throw, which yields false.
            Excel.Workbook remoteWorkbook = string.IsNullOrEmpty(name) ?
              workbook : workbook.Application.Workbooks[name];
            // With no sheet part the reference is read against the workbook's active sheet, so a
            // bare "B2" depends on which sheet is active.
            Excel.Worksheet remoteSheet = string.IsNullOrEmpty(sheet) ? 
              remoteWorkbook.ActiveSheet : remoteWorkbook.Worksheets[sheet];
            
            cell = remoteSheet.Range[localCell];
            value = cell.Value2;
            return true;
          }
          catch
          {
            cell = null;
            return false;
          }
        }
        // -------------------------------------------------------------------------------------------
        #endregion // Is*
        //---------------------------------------------------------------------------------------------

        //---------------------------------------------------------------------------------------------
        #region Parse Cell Reference String
        //---------------------------------------------------------------------------------------------
        // If ref is not valid cell reference, return the ref without $ or !. Note: check for 
        // $ before checking if fully qualified, b/c Window store ref on external worksheets
        // without the "!" - '[book3.xlsx]Sheet1'$A$1 instead [book3.xlsx]Sheet1!$A$1
        public static string ExtractValidCellRef(Excel.Workbook workbook, string cellRef)
        {
          Excel.Range range;
          if (!IsValidCellReference(workbook, cellRef, out range))
          {
            // Only invalid references are stripped of "$"; valid ones come back exactly as given,
            // for example "$A$1" stays "$A$1" while an unresolvable "Foo$1" becomes "Foo1".
            cellRef = cellRef.Replace("$", string.Empty);
          }
          return cellRef;
        }
        // -------------------------------------------------------------------------------------------
        public static ReturnCode ExtractCellReference(string fullReference, ref string cell, ref string sheet)
        {
          // Ignore the workbook, since it will never be needed at the call sites we currently have
          string workBook = null;
          return ExtractCellReference(fullReference, ref cell, ref sheet, ref workBook);
        }
        // -------------------------------------------------------------------------------------------
        public static ReturnCode ExtractCellReference(string fullReference, ref string cell, ref string sheet, ref string workBook)
        {
          // Workbook will be "" for cells on the currently active workbook
          workBook = ExtractWorkbookName(fullReference);
          // Sheet will be "" on the currently active worksheet...
          sheet = ExtractSheetName(fullReference);
          // Have to scan from the right, as there may be a "!" in the sheet name
          int point = fullReference.LastIndexOf("!");
          // Cell will be the whole string if there is no "!" or "[...]"
          cell = fullReference.Substring(point + 1);

          // All three parts are filled from the string alone, without consulting Excel, so OK is
          // returned even for text that names no real cell.
          return ReturnCode.OK;

        }
        // -------------------------------------------------------------------------------------------
        public static string ExtractSheetName(string reference)
        {
          int startIndex = -1;
          int endIndex = -1;
          try
          {
            // Starts after the last "]" so a bracketed workbook name is skipped. For
            // "[Book1.xlsx]Sheet1!$A$1", startIndex is 10 and the "!" is found at 17, so
            // Substring(11, 6) gives "Sheet1".
            startIndex = reference.LastIndexOf("]"); // any external workbook
            // A quoted sheet name ends in "'!", which is preferred so the search stops at the
            // closing quote rather than at a "!" inside the name.
            endIndex = reference.IndexOf("'!", startIndex + 1); // mixed case worksheet name
            if (endIndex == -1)
            {
              endIndex = reference.IndexOf("!", startIndex + 1); // no special characters in sheet name
              if (endIndex == -1)
              {
                return string.Empty; // no sheet specified
              }
            }
            else
            {
              // With no "]" before a quoted name, startIndex is moved from -1 to 0 so the opening
              // quote is skipped. For "'My Sheet'!A1", endIndex is 9 and Substring(1, 8) gives "My
              // Sheet".
              if (startIndex == -1)
              {
                startIndex++;
              }
            }

            // Take the sheet name between the "] and the !
            return reference.Substring(startIndex + 1, endIndex - startIndex - 1);
          }
          catch (Exception ex)
          {
            // A null reference ends here, and the method logs and returns an empty string.
            Log.Exception(ex, "reference", reference, "startIndex", startIndex, "endIndex", endIndex);
            return string.Empty;
          }
        }
        // -------------------------------------------------------------------------------------------
        public static string ExtractWorkbookName(string reference)
        {
          try
          {
            // Without a "[" there is no workbook part; "Sheet1!A1" gives an empty string.
            int startIndex = reference.IndexOf("[");
            if (startIndex == -1)
            {
              return "";
            }
            // The name is the text strictly between the first "[" and the next "]", so
            // "[Book1.xlsx]Sheet1!A1" gives "Book1.xlsx".
            int endIndex = reference.IndexOf("]", startIndex);
            if (endIndex == -1)
            {
              return "";
            }
            // Take the workbook name between the square brackets - need to strip off leading "[" and trailing "]"
            return reference.Substring(startIndex + 1, endIndex - startIndex - 1);
          }
          catch (Exception ex)
          {
            Log.Exception(ex, "reference", Str.Quote(reference));
            return string.Empty;
          }
        }
        //---------------------------------------------------------------------------------------------
        #endregion // Parse Cell Reference String
        //---------------------------------------------------------------------------------------------
        //---------------------------------------------------------------------------------------------
        #region Range Names
        //---------------------------------------------------------------------------------------------
        public static ReturnCode GetCellName(ref string cellName, string address, Excel.Workbook workbook)
        {
          try
          {
            Excel.Worksheet worksheet = null;
            // The address is passed by ref, so the lookup may update it before XLRange.Get uses it
            // below.
            if (XLWorksheet.GetWorksheetForAddress(workbook, ref worksheet, ref address) != ReturnCode.OK)
            {
              // When the address does not resolve to a worksheet, OK is returned and cellName is
              // left unchanged.
              return ReturnCode.OK;
            }

            Excel.Range range = XLRange.Get(address, worksheet);

            // The first qualifying name in the workbook's Names order is the one returned.
            foreach (Excel.Name name in workbook.Names)
            {
              // The text test is a coarse filter: it is a substring match on the sheet name, and
              // only names that refer to exactly one cell pass on to the intersection check.
              if ((Convert.ToString(name.RefersTo).Contains(worksheet.Name)) && name.RefersToRange.Cells.Count == 1)
              {
                // A name counts when its single cell overlaps the range at the address, so a
                // multi-cell address can match a name on any of its cells.
                if (workbook.Application.Intersect(workbook.Application.Range[name.RefersTo], range) != null)
                {
                  cellName = name.Name;
                  return ReturnCode.OK;
                }
              }
            }

            // Not found
            return ReturnCode.Failed;
          }
          //---------------------------------------------------------------------------------------------
          catch (Exception ex)
          //---------------------------------------------------------------------------------------------
          {
            // Any failure returns the ReturnCode that Log.Exception produces, not Failed.
            return Log.Exception(ex);
          }
        }
        //---------------------------------------------------------------------------------------------
        #endregion // Range Names
        //---------------------------------------------------------------------------------------------

        //---------------------------------------------------------------------------------------------
        #region Autofilter
        //---------------------------------------------------------------------------------------------
        // Avoid inconsitencies with autofilters after table is added or removed
        public static void ReapplyAutoFilters(dynamic workbookOrWorksheet)
        {
          try
          {
            // The argument is dynamic, so either a Worksheet or a Workbook can be passed; anything
            // not recognised as a worksheet is handled as a workbook.
            if (IsWorkSheet(workbookOrWorksheet))
            {
              // worksheet
              zzReapplyAutoFilter(workbookOrWorksheet);
            }
            else
            {
              // workbook
              foreach (Excel.Worksheet sheet in workbookOrWorksheet.Worksheets)
              {
                // Each sheet is handled separately, and a failure on one is trapped inside
                // zzReapplyAutoFilter, so the loop carries on to the next.
                zzReapplyAutoFilter(sheet);
              }
            }
          }
          catch (Exception ex)
          {
            Log.Exception(ex);
          }
        }
        //---------------------------------------------------------------------------------------------
        private static bool IsWorkSheet(dynamic workbookOrWorksheet)
        {
          try
          {
            // Workbook and Worksheet are both COM objects, and thus may have the same type name
            if (workbookOrWorksheet.GetType().Name == "Worksheet")
            {
              return true;
            }
            else
            {
              // A generic COM wrapper reports this type name for both kinds of object, so the
              // assignment below to Excel.Worksheet is used as the test, and a failed conversion
              // lands in the catch.
              if (workbookOrWorksheet.GetType().Name == "__ComObject")
              {
                // conversion fails if it is not a worksheet
                Excel.Worksheet worksheet = workbookOrWorksheet;
                // Reached only when the dynamic conversion to Worksheet succeeded.
                return true;
              }
            }

            // Any other runtime type name is taken to be a workbook.
            return false; // assume it is a workbook
          }
          catch
          {
            return false; // assume it is a workbook
          }
        }
        // -------------------------------------------------------------------------------------------
        private static void zzReapplyAutoFilter(object worksheet)
        {
          try
          {
            dynamic api = worksheet;
            // A sheet without an autofilter has no AutoFilter object, so there is nothing to
            // reapply.
            if (api.AutoFilter == null)
            {
              return; // protected?
            }

            // ApplyFilter re-evaluates the existing filter criteria against the current cell
            // contents.
            api.AutoFilter.ApplyFilter();
          }
          catch (Exception ex)
          {
            // Failures are only traced, not logged as exceptions, so one sheet's problem does not
            // interrupt ReapplyAutoFilters.
            Log.Trace(ex.Message);
          }
        }
        //---------------------------------------------------------------------------------------------
        #endregion // Autofilter
        //---------------------------------------------------------------------------------------------
        
        //---------------------------------------------------------------------------------------------
        #region Workbook/Worksheet Various
        //---------------------------------------------------------------------------------------------
        public static string WorkbookName(Excel.Workbook workbook, bool logErrors = true, bool includePath = true, bool includeName = true, bool includeExtension = true)
        {
          // A null workbook yields an empty string before any COM call is made.
          if (workbook == null)
          {
            return string.Empty; // e.g. Addin workbook
          }

          return zzWorkbookName(workbook, logErrors, includePath, includeName, includeExtension);
        }
        // -------------------------------------------------------------------------------------------
        private static string zzWorkbookName(Excel.Workbook workbook, bool logErrors, bool includePath, bool includeName, bool includeExt)
        {
          string path = string.Empty;
          try
          {
            // Path is captured before the other reads so the catch can log it; it is empty for a
            // workbook that has never been saved.
            path = workbook.Path;

            string book = workbook.Name; // with extension but without path
            // Without a path, the name-only and extension-only choices leave the name untouched,
            // so an unsaved workbook keeps its bare name.
            bool hasPath = !string.IsNullOrEmpty(path);

            // Either name or ext can exclude the path if its the only thing specified
            if (!(includeName & includeExt))
            {
              // Name without extension: "C:\Data" with "Report.xlsx" gives "C:\Data\Report", or
              // just "Report" when the path is excluded.
              if (includeName)
              {
                if (hasPath)
                {
                  book = System.IO.Path.GetFileNameWithoutExtension(book);
                }
              }
              else if (includeExt) // ext only
              {
                if (hasPath)
                {
                  // Handle special case where path is desired but name not supplied
                  book = System.IO.Path.GetExtension(book);
                  // Extension only with the path kept becomes a wildcard file pattern, for example
                  // "C:\Data\*.xlsx"; without the path it is just ".xlsx".
                  if (includePath)
                  {
                    book = @"*" + book;
                  }
                }
              }
              else // !name && !extension
              {
                // With neither name nor extension, Path.Combine below returns the folder alone,
                // for example "C:\Data".
                book = string.Empty;
              }
            }

            // The non-short-circuit "&" gives the same result as "&&" here, because both operands
            // are plain bools.
            if (includePath & hasPath)
            {
              book = System.IO.Path.Combine(path, book);
            }

            return book;
          }
          catch (Exception ex)
          {
            // Errors are logged when the caller asks for it or when tracing is on, and an empty
            // string is returned either way.
            if (logErrors || Lorrorio.Core.State.IsTracing)
            {
              Log.Exception(ex, "path", path);
            }
            return string.Empty;
          }
        }
        //---------------------------------------------------------------------------------------------
        public static void UpdateStatus(string text, Excel.Workbook workbook)
        {
          try
          {
            // Null and empty text are treated alike, and both clear the status bar.
            if (string.IsNullOrEmpty(text))
            {
              // Setting StatusBar to false hands the bar back to Excel's own messages rather than
              // showing an empty string.
              workbook.Application.StatusBar = false;
            }
            else
            {
              workbook.Application.StatusBar = text;
            }
          }
          catch
          {
          }
        }
        //---------------------------------------------------------------------------------------------
        public static bool WorksheetExists(Excel.Workbook workbook, string sheetName)
        {
            Excel.Worksheet worksheet;

            return WorksheetExists(workbook, sheetName, out worksheet);
        }
        // -------------------------------------------------------------------------------------------
        public static bool WorksheetExists(Excel.Workbook workbook, string sheetName, out Excel.Worksheet worksheet)
        {
            try
            {
                // Sheet name can be index of string - Excel handles conversion
                worksheet = workbook.Worksheets[sheetName];
                // Reaching this line means the indexer found the sheet; a missing name makes it
                // throw instead.
                return true;
            }
            catch
            {
                // The out parameter is always assigned, and it is null whenever false is returned.
                worksheet = null;
                return false;
            }
        }
        //---------------------------------------------------------------------------------------------
        #endregion // Workbook/Worksheet Various
        //---------------------------------------------------------------------------------------------

        //---------------------------------------------------------------------------------------------
        #region Worksheet X
        //---------------------------------------------------------------------------------------------
        public static void ActivateWorksheetByCodeName(Excel.Workbook workbook, string codeName)
        {
            int sheetIndex = 0;
            try
            {
                // Worksheets are indexed from 1, and the loop stops at the first sheet whose
                // CodeName matches.
                for (sheetIndex = 1; sheetIndex <= workbook.Worksheets.Count; sheetIndex++)
                {
                    Excel.Worksheet sheet = workbook.Worksheets[sheetIndex];
                    // The match is an exact, case-sensitive string comparison. When no sheet
                    // matches, nothing is activated and no error is raised.
                    if (sheet.CodeName == codeName)
                    {
                        sheet.Activate();
                        break;
                    }
                }
            }
            catch (Exception ex)
            {
                Log.Exception(ex, "sheets", (object)sheetIndex, "codeName", codeName);
            }
        }
        // -------------------------------------------------------------------------------------------
        public static void GetFileExtension(Excel.Workbook workbook, ref string fileExtension, ref int excelFileFormat)
        {
          // Figure out what version of excel
          if (Cast.ToInt(Str.ExtractStrList(workbook.Application.Version, 1, ".", "\"")) < 12)                   
          {
            // The major version taken from Application.Version picks this branch on its own,
            // without looking at the workbook's file format, and this is the only branch that
            // returns early.
            fileExtension = "xls";
            excelFileFormat = -4143;
            return;
          }
          else if (workbook.FileFormat == Excel.XlFileFormat.xlOpenXMLWorkbookMacroEnabled)
          {
            // Each branch sets the extension and the numeric format as a pair, so the two always
            // describe the same kind of file.
            excelFileFormat = 52;
            fileExtension = "xlsm";
          }
          else if (workbook.FileFormat == Excel.XlFileFormat.xlExcel8 && workbook.HasVBProject) // binary xls with code stream
          {
            // A binary workbook that carries a VB project gets the same pair as a macro-enabled
            // workbook.
            excelFileFormat = 52;
            fileExtension = "xlsm";
          }
          else if (workbook.FileFormat == Excel.XlFileFormat.xlExcel8) // binary xls
          {
            // A binary workbook without a VB project keeps the binary extension.
            excelFileFormat = 56;
            fileExtension = "xls";
          }
          else
          {
            // Every other format falls back to the plain workbook pair.
            excelFileFormat = 51;
            fileExtension = "xlsx";
          }
        }
        // -------------------------------------------------------------------------------------------
        public static bool IsEquivalentCellReference(Excel.Worksheet worksheet, string ref1, string ref2)
        {
          string normalCell1 = string.Empty;
          string normalCell2 = string.Empty;

          try
          {
            // Both references are normalised through Excel into absolute A1 form, so "b2" and
            // "$B$2" compare equal as "$B$2".
            normalCell1 = worksheet.Range[ref1]
              .get_Address(Type.Missing, Type.Missing, Excel.XlReferenceStyle.xlA1);
            normalCell2 = worksheet.Range[ref2]
              .get_Address(Type.Missing, Type.Missing, Excel.XlReferenceStyle.xlA1);

            // The comparison is on Excel's normalised address text, and it is case-sensitive.
            if (string.Compare(normalCell1, normalCell2) == 0)
            {
              return true;
            }
            else
            {
              return false;
            }
          }
          catch (Exception ex)
          {
            Log.Exception(ex, "ref1", ref1, "ref2", ref2, "normalRef1", normalCell1, "normalRef2", normalCell2);
            // Reached when either reference cannot be resolved on this worksheet, for example a
            // reference that includes a workbook; the values read so far are logged.
            return false; // doesn't work with [workbook] but shouldn't error anyway
          }
        }
        //---------------------------------------------------------------------------------------------
        #endregion // Worksheet X
        //---------------------------------------------------------------------------------------------

        //---------------------------------------------------------------------------------------------
        #region ParseRangeReference
        //---------------------------------------------------------------------------------------------
        // Extract row from [Book1]Sheet1!$A1$2
        public static int ExtractRowNumber(string reference)
        {
          int pos = 0;
          string result = string.Empty;
          int row;

          try
          {
            // Find first number in reference and return substring from there
            pos = reference.IndexOf("!") + 1;
            // The scan starts after the last "!" or, with no "!", at index 0, and skips characters
            // until a digit. For "Sheet1!$B$12" it skips "$B$" and converts "12".
            while (!int.TryParse(reference.Substring(pos, 1), out row))
            {
              pos++;
            }
            // Everything from the first digit to the end is handed to Cast.ToInt.
            return Cast.ToInt(reference.Substring(pos));

          }
          catch (Exception ex)
          {
            // A reference with no digit after the start position runs Substring past the end, and
            // the method logs and returns 0.
            Log.Exception(ex, "reference", reference, "pos", pos, "result", result);
            return 0;
          }

        }
        // -------------------------------------------------------------------------------------------
        // Extract $A from [Book1]Sheet1!$A1$2
        public static string ExtractColumn(string reference)
        {
          int pos = 0;
          string result = string.Empty;
          int row;

          try
          {
            // Collect characters up to the first number in reference
            pos = reference.IndexOf("!") + 1;
            // Collects every character before the first digit, so "Sheet1!$B$12" gathers "$B$".
            while (!int.TryParse(reference.Substring(pos, 1), out row))
            {
              result = result + reference.Substring(pos, 1);
              pos++;
            }
            // Dollar signs are removed, so "$B$" becomes "B"; a reference with no digit fails in
            // the loop and yields an empty string.
            return result.Replace("$", "");
          }

          catch (Exception ex)
          {
            Log.Exception(ex, "reference", reference, "pos", pos, "result", result);
            return string.Empty;
          }
        }
        // -------------------------------------------------------------------------------------------
        public static int ColumnNumber(string column)
        {
          int colIndex = 0;
          int power = 0;
          int result = 0;

          try
          {
            // Upper-casing lets "ab" and "AB" give the same number.
            char[] colLetters = column.ToUpper().ToCharArray();

            for (colIndex = colLetters.Length - 1; colIndex >= 0; colIndex--)
            {
              // Letters are read from the right, each worth (code − 64) times a power of 26. For
              // "AB": B gives 2 × 1 and A gives 1 × 26, for a total of 28, the inverse of
              // ColumnLetter.
              result += (((int)colLetters[colIndex]) - 64) * (int)Math.Pow(26, power);
              power++;
            }

            // An empty string skips the loop and gives 0.
            return result;
          }
          catch (Exception ex)
          {
            Log.Exception(ex, "column", column, "colIndex", colIndex, "power", power, "result", result);
            return 0;
          }
        }
        // -------------------------------------------------------------------------------------------
        #endregion // ParseRangeReference
        // -------------------------------------------------------------------------------------------  

        // -------------------------------------------------------------------------------------------
        #region Worksheet C/U
        // -------------------------------------------------------------------------------------------
        public static Excel.Worksheet CreateHiddenWorksheet(Excel.Workbook workbook, string sheetName)
        {
          // The active sheet's code name is saved first, because adding a sheet makes the new one
          // active.
          string codeName = workbook.ActiveSheet.CodeName;

          // Add *after* the last sheet
          Excel.Worksheet lastSheet = workbook.Worksheets[workbook.Worksheets.Count];
          // The sheet is added after the last worksheet so existing sheet positions are unchanged.
          Excel.Worksheet newSheet = workbook.Worksheets.Add(After: lastSheet);

          // If Add hands back the last existing sheet, CannotCreateWorksheetException is thrown.
          // There is no catch in this method, so Excel errors from Add or from the Name assignment
          // also reach the caller.
          if (newSheet == lastSheet)
          {
            throw new CannotCreateWorksheetException();
          }

          // Very hidden sheets do not appear in Excel's Unhide dialog and can only be made visible
          // again from code.
          newSheet.Visible = Excel.XlSheetVisibility.xlSheetVeryHidden;
          newSheet.Name = sheetName;

          // A worksheet add makes it the active sheet
          ActivateWorksheetByCodeName(workbook, codeName);

          return newSheet;
        }
        //---------------------------------------------------------------------------------------------
        #endregion // Worksheet X
        //---------------------------------------------------------------------------------------------

        //---------------------------------------------------------------------------------------------
        #region Dates
        // -------------------------------------------------------------------------------------------
        // Query table parameter settings can interfere with cell being updated
        public static bool IsDateParamCell(Excel.Parameter param, out DateTime result)
        {
          result = DateTime.MinValue;

          // Only parameters read from a worksheet range can be checked against a cell value.
          if (param.Type != Excel.XlParameterType.xlRange)
          {
            return false;
          }

          // A source range of more than one cell is rejected, so the value below is always a
          // single scalar.
          if (param.SourceRange.Count != 1)
          {
            return false;
          }

          // Value2 is read, not Value, so an empty cell gives null and the rest of the checks are
          // skipped.
          object value = param.SourceRange.Value2;
          if (value == null)
          {
            return false;
          }

          Type type = value.GetType();

          if (type == typeof(DateTime))
          {
            result = (DateTime)value;
            return true;
          }
          else if (type == typeof(int) || type == typeof(double))
          {
            // Numbers count as dates only when the cell's number format looks like a date format;
            // a plain 45000 in a "0.00" cell stays a number.
            return IsDateDouble(Convert.ToDouble(value), param.SourceRange.NumberFormat, out result);
          }
          else if (type == typeof(string))
          {
            // Text goes through a pattern match and an exact parse against the current culture's
            // short date pattern.
            return IsDateString((string)value, out result);
          }
          else
          {
            return false;
          }

        }
        // -------------------------------------------------------------------------------------------
        // Double values can be dates
        private static bool IsDateDouble(double value, string format, out DateTime result)
        {
          result = DateTime.MinValue;

          // Rejects the value before any conversion when the format has no date letters.
          if (!IsDateFormat(format))
          {
            return false;
          }

          try
          {
            // FromOADate turns Excel's serial day number into a DateTime, and serials outside its
            // range throw the ArgumentException handled below.
            result = DateTime.FromOADate(value);
            return true;
          }
          catch (ArgumentException)
          {
            // Not a valid date
            return false;
          }
          catch (Exception ex)
          {
            Log.Exception(ex);
            return false;
          }
        }
        //---------------------------------------------------------------------------------------------
        private static bool IsDateFormat(string format)
        {
          // Any 'y', upper-case 'M' or 'd' makes the format count as a date. "dd/mm/yyyy" passes
          // on 'd' and 'y', while "0.00" and "hh:mm" do not.
          return format.IndexOfAny(new char[] { 'y', 'M', 'd' }) >= 0;
        }
        // -------------------------------------------------------------------------------------------
        // Strings can be dates
        private static bool IsDateString(string value, out DateTime result)
        {
          result = DateTime.MinValue;

          // The current culture's short date pattern drives both the regex and the exact parse, so
          // the accepted text depends on the machine's regional settings.
          string pattern = CultureInfo.CurrentCulture.DateTimeFormat.ShortDatePattern;

          // regex ensures all 3 components present and no additional characters
          if (!Regex.IsMatch(value, GetDateRegEx(pattern)))
          {
            // The regex check runs before the parse, so text with stray characters or a missing
            // part is rejected without calling TryParseExact.
            return false;
          }

          // The invariant culture is used for the parse itself. For example, "M/d/yyyy" with
          // "3/7/2021" passes the regex and parses to 7 March 2021.
          return DateTime.TryParseExact(value, pattern, CultureInfo.InvariantCulture, DateTimeStyles.None, out result);
        }
        /// <summary>
        /// Builds an anchored regex from a short date pattern by swapping each date token for a
        /// numeric or month-name group.
        /// </summary>
        private static string GetDateRegEx(string format)
        {
          // Convert ShortDatePattern to regex by replacing placeholders with numeric patterns
          string pattern = format.Replace(".", @"\.");
          // Longer tokens are replaced before shorter ones, so "dd" is not consumed as two single
          // "d" tokens. For "dd.MM.yyyy" the dots are escaped first, then the day, year and month
          // groups are inserted.
          pattern = Regex.Replace(pattern, "dd", "(0[1-9]|[12][0-9]|3[01])");
          pattern = Regex.Replace(pattern, "d", "([1-9]|[12][0-9]|3[01])");
          // The four-digit year group accepts only years from 1900 to 2099, and "yyyy" is replaced
          // before "yy" for the same reason as the day tokens.
          pattern = Regex.Replace(pattern, "yyyy", "((19|20)[0-9][0-9])");
          pattern = Regex.Replace(pattern, "yy", "([0-9][0-9])");
          pattern = Regex.Replace(pattern, "MMMM", @"(January|February|March|April|May|June|July|August|September|October|November|December)");
          pattern = Regex.Replace(pattern, "MMM", @"(Jan|Feb|Mar|Apr|May|Jun|Jul|Aug|Sep|Oct|Nov|Dec)");
          // Two-digit months run 01 to 12, and the single "M" form below accepts 1 to 12 without a
          // leading zero.
          pattern = Regex.Replace(pattern, "MM", "(0[1-9]|1[012])");
          pattern = Regex.Replace(pattern, "M", "([1-9]|1[012])");
          // add the regex start and end chars
          return @"^" + pattern + "$";
        }
        // -------------------------------------------------------------------------------------------
        #endregion // Dates
        //---------------------------------------------------------------------------------------------

        //---------------------------------------------------------------------------------------------
        #region Cells
        // -------------------------------------------------------------------------------------------

        // -------------------------------------------------------------------------------------------
        public static object[,] GetRangeValues(Excel.Range range)
        {
          // For a multi-cell range Value2 is a 1-based two-dimensional array. A single-cell range
          // returns a scalar, so the range must span more than one cell.
          return range.Value2;
        }
        // -------------------------------------------------------------------------------------------
        public static string GetRangeValue(Excel.Range range, int row, int column)
        {
          object[,] values = GetRangeValues(range);
          // Row and column are 1-based offsets within the range, and an empty cell converts to an
          // empty string.
          return Convert.ToString(values[row, column]);
        }
        // -------------------------------------------------------------------------------------------
        public static ReturnCode MoveActiveCell(Excel.Worksheet worksheet, int rowOffset = 0, int columnOfffset = 0)
        {
          try
          {
            // The offset is applied to the application's active cell; the worksheet argument is
            // only used to reach the Application.
            worksheet.Application.ActiveCell.get_Offset(rowOffset, columnOfffset).Activate();
            return ReturnCode.OK;
          }
          catch (Exception ex)
          {
            return Log.Exception(ex, "rowOffset", rowOffset, "columnOfffset", columnOfffset);
          }
        }
        // -------------------------------------------------------------------------------------------
        public static ReturnCode LoadWorksheetDataIntoArray(Excel.Worksheet ovSheet, ref Object vraUsedRange)
        {
          int dummy = 0;
          return LoadWorksheetDataIntoArray(ovSheet, ref vraUsedRange, ref dummy);
        }
        // -------------------------------------------------------------------------------------------
        public static ReturnCode LoadWorksheetDataIntoArray(Excel.Worksheet ovSheet, ref Object vraUsedRange, ref int lrnRows)
        {
          ReturnCode lnRetVal = ReturnCode.OK;
          try
          {
            // Only the used range is read, so blank rows and columns outside it are not included.
            Excel.Range loRange = ovSheet.UsedRange;
            // The row count is stored before loading, so it is set even when the load below fails.
            lrnRows = XLRange.RowCount(loRange);

            // The incoming object must be null or a Range; anything else fails the cast and ends
            // in the catch.
            Excel.Range loTempRange = (Excel.Range) vraUsedRange;
            // Tries the indexed Cells form first and falls back to the plain Cells property only
            // when that attempt fails.
            if (!zzTryLoadCellsViaLet(ref loTempRange, loRange))
            {
              Excel.Range loTempRange2 = loTempRange;
              // The fallback result decides the return code.
              if (!zzTryLoadCellsViaSet(ref loTempRange2, loRange))
              {
                lnRetVal = ReturnCode.Failed;
              }
              else
              {
                lnRetVal = ReturnCode.OK;
              }

              // The caller's object is replaced by the cell values, not the Range, so after the
              // call it holds a value array.
              vraUsedRange = loTempRange2.Value2;
            }
            else
            {
              // The first attempt succeeded, so its cells' values are returned and the code stays
              // OK.
              vraUsedRange = loTempRange.Value2;
            }
          }
          //---------------------------------------------------------------------
          catch (Exception ex)
          //---------------------------------------------------------------------
          {
            return Log.Exception(ex, "lrnRows", lrnRows);
          }
          return lnRetVal;
        }
        //---------------------------------------------------------------------
        private static bool zzTryLoadCellsViaLet(ref Excel.Range vraUsedRange, Excel.Range ovRange)
        //---------------------------------------------------------------------
        {
          try
          {
            // Indexing Cells with both arguments missing returns all cells of the used range; a
            // failure is logged and reported as false so the caller can try the plain property.
            vraUsedRange = (Excel.Range)ovRange.Cells[System.Type.Missing, System.Type.Missing];
            return true;
          }
          catch (Exception ex)
          {
            Log.Exception(ex);
            return false;
            // Just trap error and go to Set statement instead
          }
        }
        //---------------------------------------------------------------------
        private static bool zzTryLoadCellsViaSet(ref Excel.Range vraUsedRange, Excel.Range ovRange)
        //---------------------------------------------------------------------
        {
          try
          {
            // Second form of the same request, used only after the indexed form above has failed.
            vraUsedRange = ovRange.Cells;
            return true;
          }
          catch (Exception ex)
          {
            Log.Exception(ex);
            return false;
            // Just trap error and return false
          }
        }
        // -------------------------------------------------------------------------------------------
      #endregion // Cells
      // -------------------------------------------------------------------------------------------
    }
}
