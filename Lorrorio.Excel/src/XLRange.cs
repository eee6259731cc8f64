/*
 * Wraps Excel Range and Name access with counting, lookup and conversion helpers. The count
 * methods forward query tables and worksheets to one Range overload and log then rethrow any
 * failure. Lookups either turn failures into false or null, or return a partly filled table.
 * Named-cell listing uses IsValidNamedRange to keep only defined names that resolve to exactly one
 * cell.
 */
#region Namespaces

using System;
using System.Collections.Generic;
using System.Data;
using Microsoft.Office.Interop.Excel;
using DataTable = System.Data.DataTable;
using Log = Lorrorio.Core.Log;

#endregion

namespace Lorrorio.Excel
{
    public static class XLRange
    {
        public static int ColumnCount(QueryTable qt)
        {
            try
            {
                return ColumnCount(qt.ResultRange);
            }
            catch (Exception exc)
            {
                Log.Exception(exc);
                throw;
            }
        }

        public static int ColumnCount(Worksheet sheet)
        {
            try
            {
                // UsedRange begins at the first used cell, so this counts used columns, not
                // columns from A.
                return ColumnCount(sheet.UsedRange);
            }
            catch (Exception exc)
            {
                Log.Exception(exc);
                throw;
            }
        }

        public static int ColumnCount(Range range)
        {
            try
            {
                return range.Columns.Count;
            }
            catch (Exception exc)
            {
                Log.Exception(exc);
                throw;
            }
        }

        public static int RowCount(QueryTable qt)
        {
            try
            {
                return RowCount(qt.ResultRange);
            }
            catch (Exception exc)
            {
                Log.Exception(exc);
                throw;
            }
        }

        public static int RowCount(Range range)
        {
            try
            {
                return range.Rows.Count;
            }
            catch (Exception exc)
            {
                Log.Exception(exc);
                throw;
            }
        }

        public static bool NameExists(Workbook workbook, string name)
        {
            return NameExists(workbook, name, out Microsoft.Office.Interop.Excel.Name _);
        }

        public static bool NameExists(Workbook workbook, string name, out Microsoft.Office.Interop.Excel.Name namedRange)
        {
            try
            {
                // Names.Item throws when no such name exists; the catch turns that into false with
                // a null namedRange.
                namedRange = workbook.Names.Item(name);
                return true;
            }
            catch
            {
                namedRange = null;
                return false;
            }
        }

        public const string NamedRanges = "NamedRanges";

        public static DataTable NamedCells(Workbook workbook)
        {
            string refersTo = string.Empty;
            var result = new DataTable();
            try
            {
                // Add columns to table
                result.Columns.Add(NamedRanges, typeof(string)).MaxLength = 255;

                foreach (Microsoft.Office.Interop.Excel.Name name in workbook.Names)
                {
                    // Kept outside the try so an exception log shows the last formula read.
                    refersTo = name.RefersTo;
                    if (IsValidNamedRange(name, refersTo, true))
                    {
                        result.Rows.Add(name.Name);
                    }
                }

                // Only the DefaultView is sorted; Rows keep workbook order, so readers wanting
                // sorted names must go through the view.
                result.DefaultView.Sort = $"{NamedRanges} asc";
                return result;
            }
            catch (Exception exc)
            {
                Log.Exception(exc, "name", refersTo);
                // Rows added before the failure are still returned.
                return result;
            }
        }

        /// <summary>
        /// The second argument is the name's RefersTo formula text, not its name.
        /// </summary>
        private static bool IsValidNamedRange(Microsoft.Office.Interop.Excel.Name workbookName, string name,
            bool singleCellsOnly)
        {
            try
            {
                if (name.Contains("#REF!"))
                    return false;

                // RefersToRange throws for names that refer to constants or formulas rather than
                // cells; the catch reports those as not valid.
                int cells = workbookName.RefersToRange.Cells.Count;

                if (singleCellsOnly && cells != 1)
                    return false;

                return true;
            }
            catch
            {
                return false;
            }
        }

        public static int CellCount(Range range)
        {
            return range.Cells.Count;
        }

        public static Range Get(string address, Workbook workbook)
        {
            try
            {
                // A defined name is looked up in the given workbook, wherever it points.
                if (NameExists(workbook, address, out Microsoft.Office.Interop.Excel.Name name))
                    return name.RefersToRange;
                // Plain addresses such as "B2" are resolved on the active sheet. Addresses with
                // "!" such as "Sheet2!B2" go to Application.Range.
                if (!address.Contains("!"))
                    return ((Worksheet)workbook.ActiveSheet).Range[address];
                return workbook.Application.Range[address];
            }
            catch (Exception exc)
            {
                Log.Exception(exc, nameof(address), address, nameof(workbook), workbook);
                return null;
            }
        }

        public static Range Get(string address, Worksheet worksheet)
        {
            try
            {
                return worksheet.Range[address];
            }
            catch (Exception exc)
            {
                Log.Exception(exc, nameof(address), address, nameof(worksheet), worksheet);
                return null;
            }
        }

        public static bool IsRange(object reference)
        {
            return IsRange(reference, out Range _);
        }

        public static bool IsRange(object reference, out Range range)
        {
            try
            {
                if (reference != null)
                {
                    // A non-null object that is not a Range fails this cast with
                    // InvalidCastException, which is swallowed silently. Only unexpected
                    // exceptions are logged.
                    range = (Range)reference;
                    return true;
                }
            }
            catch (InvalidCastException)
            {
            }
            catch (NullReferenceException)
            {
            }
            catch (Exception exc)
            {
                Log.Exception(exc, reference);
            }
            range = null;
            return false;
        }

        public static List<string> ToValuesList(Range range)
        {
            var result = new List<string>();
            // Enumerating a Range yields one single-cell Range per cell.
            foreach (Range r in range)
            {
                AddCellValues(result, r.Value2);
            }
            return result;
        }

        private static void AddCellValues(List<string> list, object values)
        {
            if (values == null)
                return;

            // Each cell's text is split on commas, so a cell holding "a,b" adds two entries, and
            // empty cells add none.
            string vals = Convert.ToString(values);
            list.AddRange(vals.Split(','));
        }
    }
}
