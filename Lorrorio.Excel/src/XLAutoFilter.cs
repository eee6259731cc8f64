/*
 * Reads AutoFilter information from Excel objects, logging any exception and rethrowing it so
 * callers still see the original failure.
 */
using Lorrorio.Core;
using System;


namespace Lorrorio.Excel
{
    using Excel = Microsoft.Office.Interop.Excel;

    /// <summary>
    /// Static class with helper methods for Excel.AutoFilter.
    /// </summary>
    public static class XLAutoFilter
    {
        public static int Count(Excel.AutoFilter autoFilter)
        {
            try
            {
                // Counts the entries in the filter's Filters collection.
                return autoFilter.Filters.Count;
            }
            catch (Exception ex)
            {
                Log.Exception(ex);
                throw;
            }
        }

        public static Excel.AutoFilter Get(Excel.QueryTable qt)
        {
            try
            {
                // The filter is found through the destination range's worksheet, so this returns
                // the sheet's AutoFilter, whatever range that filter covers.
                return Get(qt.Destination);
            }
            catch (Exception ex)
            {
                Log.Exception(ex);
                throw;
            }
        }

        public static Excel.AutoFilter Get(Excel.Range range)
        {
            try
            {
                return range.Worksheet.AutoFilter;
            }
            catch (Exception ex)
            {
                Log.Exception(ex);
                throw;
            }
        }
    }
}
