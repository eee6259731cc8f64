/*
 * Identifies Excel query tables for a workbook and refreshes them. It formats their names, finds
 * the one the current selection overlaps, and falls back to a pick-list dialog when the selection
 * gives no answer. TryGetSelected drives the lookup: it first checks that the workbook has any
 * queries, then scans every worksheet's query tables for an intersection with the selection, and
 * only then shows the dialog. Parameter handling compares the WHERE part of the old and new
 * command text. Parameters are dropped only when that part differs.
 */
#region Namespaces

using System;
using System.Windows.Forms;
using Lorrorio.Core;
using Lorrorio.Core.Utility;
using Microsoft.Office.Interop.Excel;
using DataTable = System.Data.DataTable;
using Lorrorio.CoreUI;
using Lorrorio.Excel.Forms;
using Lorrorio.Excel.Model;
using Log = Lorrorio.Core.Log;

#endregion

namespace Lorrorio.Excel
{
    public static class XLQueryTable
    {
        public static string Name(QueryTable queryTable)
        {
            // Returned unchanged when queryTable is null: the NullReferenceException from reading
            // Name lands in the general catch, which skips the ListObject fallback.
            var result = "Not set";
            try
            {
                result = queryTable.Name;
            }
            catch (System.Runtime.InteropServices.COMException exc)
            {
                // A COM failure reports its HRESULT instead of a name, so callers always get some
                // text.
                result = string.Format("ErrorCode {0}", exc.ErrorCode);
            }
            catch (Exception)
            {
                if (queryTable != null)
                    result = queryTable.ListObject.Name;
            }
            return result;
        }

        public static string WorkbookName(QueryTable queryTable)
        {
            // In the Excel object model a query table's Parent is its worksheet and that sheet's
            // Parent is the workbook; any null link yields null rather than throwing.
            return queryTable?.Parent?.Parent?.Name;
        }

        public static string WorksheetName(QueryTable queryTable)
        {
            return queryTable?.Parent?.Name;
        }

        public static string QualifyName(QueryTable queryTable)
        {
            try
            {
                // Produces text such as "[Book1.xlsx]'Sheet1'!Query1".
                return $"[{WorkbookName(queryTable)}]'{WorksheetName(queryTable)}'!{Name(queryTable)}";
            }
            catch
            {
                return "Unable to determine query range name";
            }
        }

        public static int ParameterCount(QueryTable queryTable)
        {
            try
            {
                return queryTable.Parameters.Count;
            }
            catch
            {
                return 0;
            }
        }

        public static void Refresh(QueryTable queryTable)
        {
            var tracker = new IntervalTracker();
            // The false argument makes Excel refresh synchronously, so the elapsed time traced
            // next covers the whole query run.
            queryTable.Refresh(false);
            tracker.TraceTimeElapsed("Refresh of " + queryTable.Name);
        }

        /// <summary>
        /// The ref names are both input and output: they are overwritten either from the selection
        /// match or from the dialog choice. qt is null whenever false is returned.
        /// </summary>
        public static bool TryGetSelected(ref string sheetName, ref string queryName, out
            QueryTable qt, Workbook workbook)
        {
            qt = null;

            if (!XLWorkbook.ContainsQueryTables(workbook))
            {
                Messaging.AuditMessage("There are no queries in this workbook.");
                return false;
            }

            if (GetSelectedQueryRange(workbook, ref sheetName, ref queryName, out qt) == ReturnCode.Success)
                return true;

            // The dialog appears only when the selection does not overlap any query table; a
            // cancel ends the lookup with false.
            if (ShowSelector(workbook, ref sheetName, ref queryName) != ReturnCode.Success)
                return false;

            // Indexes by the names the dialog returned; an unknown name would throw here, since
            // nothing catches it.
            dynamic result = workbook.Sheets[sheetName].QueryTables[queryName];
            qt = result;
            return true;
        }

        private static ReturnCode GetSelectedQueryRange(Workbook workbook, ref string sheet,
            ref string queryTableName, out QueryTable queryTable)
        {
            try
            {
                if (!XLHelper.CurrentSelectionIsRange(workbook, out Range range))
                {
                    queryTable = null;
                    // NotRange tells a non-range selection, such as a chart or shape, apart from a
                    // range that simply matches no query.
                    return ReturnCode.NotRange;
                }

                return FindIntersectingQueryTable(workbook, range, out sheet, out queryTableName, out queryTable);
            }
            catch (Exception exc)
            {
                queryTable = null;
                // The code returned by Log.Exception becomes the method's result, so the caller
                // sees a non-Success value.
                return Log.Exception(exc);
            }
        }

        public static ReturnCode FindIntersectingQueryTable(Workbook workbook, Range selection)
        {
            return FindIntersectingQueryTable(workbook, selection, out string _, out string _, out QueryTable _);
        }

        public static ReturnCode FindIntersectingQueryTable(Workbook workbook, Range selection, out QueryTable qt)
        {
            string sheetName = string.Empty;
            string queryName = string.Empty;
            return FindIntersectingQueryTable(workbook, selection, out sheetName, out queryName, out qt);
        }

        public static ReturnCode FindIntersectingQueryTable(Workbook workbook, Range selection, out string sheet,
            out string queryTableName)
        {
            return FindIntersectingQueryTable(workbook, selection, out sheet, out queryTableName, out QueryTable _);
        }

        /// <summary>
        /// Worksheets are searched in workbook order and the first sheet with an overlapping query
        /// table wins. All three outputs are null on Failure, including when the workbook has no
        /// worksheets.
        /// </summary>
        public static ReturnCode FindIntersectingQueryTable(Workbook workbook, Range selection, out string sheet,
            out string queryTableName, out QueryTable queryTable)
        {
            try
            {
                ReturnCode result = ReturnCode.Success;
                foreach (Worksheet worksheet in workbook.Worksheets)
                {
                    result = zzFindIntersectingQueryTableInSheet(
                        workbook.Application, worksheet, selection,
                        out sheet, out queryTableName, out queryTable);

                    if (result == ReturnCode.Success)
                        return result;
                }
            }
            catch (Exception exc)
            {
                Log.Exception(exc);
            }
            sheet = null;
            queryTableName = null;
            queryTable = null;
            return ReturnCode.Failure;
        }

        private static ReturnCode zzFindIntersectingQueryTableInSheet(Microsoft.Office.Interop.Excel.Application excel, Worksheet worksheet,
            Range selection, out string sheet, out string queryTableName, out QueryTable queryTable)
        {
            try
            {
                // The first query table on this sheet whose ResultRange overlaps the selection is
                // returned; later overlaps are never looked at.
                foreach (QueryTable qt in worksheet.QueryTables)
                {
                    // Application.Intersect returns null when the ranges share no cell, which is
                    // what the null test relies on.
                    dynamic intersection = excel.Intersect(qt.ResultRange, selection);
                    if (intersection != null)
                    {
                        sheet = worksheet.Name;
                        queryTableName = qt.Name;
                        queryTable = qt;
                        return ReturnCode.Success;
                    }
                }
            }
            catch { }
            // Reached both when nothing overlaps and when any exception ends the scan, so an error
            // on one sheet reads as "no match" and the outer loop moves on.
            sheet = null;
            queryTableName = null;
            queryTable = null;

            return ReturnCode.Failure;
        }

        private static ReturnCode ShowSelector(
            Workbook workbook, ref string sheetName, ref string queryName)
        {
            try
            {
                using (var frm = new frmList("Select QueryTable", new QueryTablesDataTable(workbook)))
                {
                    if (frm.ShowDialog() != DialogResult.OK)
                        return ReturnCode.None;

                    sheetName = frm.SheetName;
                    queryName = frm.QueryName;
                    return ReturnCode.Success;
                }
            }
            catch (Exception exc)
            {
                return Messaging.HandleUnexpected(exc, nameof(queryName), queryName, nameof(sheetName), sheetName);
            }
        }


        public static void DeleteParametersIfChanged(QueryTable queryTable, string newSql)
        {
            // Only the text from "where" onward is compared. For example, "SELECT a FROM t WHERE
            // x=?" and "select b from t where x=?" both reduce to WHERE clauses that match
            // ignoring case, so the parameters are kept.
            dynamic currentSql = GetWhereClauseText(queryTable.CommandText);
            dynamic sql = GetWhereClauseText(newSql);
            if (string.Compare(currentSql, sql, StringComparison.OrdinalIgnoreCase) != 0)
                DeleteParameters(queryTable);
        }

        private static void DeleteParameters(QueryTable queryTable)
        {
            try
            {
                queryTable.Parameters.Delete();
            }
            catch (Exception exc)
            {
                Log.Exception(exc, queryTable.Name);
                // Rethrows after logging with the query name, so DeleteParametersIfChanged's
                // caller sees the failure.
                throw;
            }
        }

        private static string GetWhereClauseText(string sql)
        {
            int whereIx = sql.IndexOf("where", StringComparison.OrdinalIgnoreCase);
            // Text with no "where" returns empty, as does text where it sits at position 0. Two
            // such strings compare equal.
            if (whereIx < 1)
                return string.Empty;

            return sql.Substring(whereIx);
        }
    }
}
