using System;
using System.Data;
using System.Linq;
using System.Collections.Generic;
using System.Xml.Serialization;
using System.Runtime.InteropServices;

namespace Lorrorio.Core.Data
{
    /// <summary>
    /// Standard procedures with DataTables and DataSets.
    /// </summary>
    public class DT : DataTable
    {
        /// <summary>
        /// Copies all data from the source datatable to the destination datatable. 
        /// </summary>
        /// <param name="source">Source DataTable</param>
        /// <param name="destination">Destination DataTable</param>
        /// <returns>Success/Fail</returns>
        public static ReturnCode CopyDataSetData(DataTable source, DataTable destination)
        {
            try
            {
                // A null source counts as empty and returns Success.
                if (NoRecordsExist(source))
                {
                    return ReturnCode.Success;
                }
                foreach (DataRow sourceRow in source.Rows)
                {
                    CopyRecord(sourceRow, destination);
                }
                return ReturnCode.Success;
            }
            catch (Exception x)
            {
                return Log.Exception(x);
            }
        }

        /// <summary>
        /// AcceptChanges runs after every row, so the copied rows are marked Unchanged rather than
        /// Added.
        /// </summary>
        private static void CopyRecord(DataRow sourceRow, DataTable destination)
        {
            try
            {
                // Handle the data
                var destRow = destination.NewRow();
                foreach (DataColumn destCol in destination.Columns)
                {
                    // Only destination columns are copied. A destination column missing from the
                    // source throws and stops the whole copy.
                    CopyFieldData(sourceRow, destRow, destCol.ColumnName);
                }
                destination.Rows.Add(destRow);
                destination.AcceptChanges();
            }
            catch (Exception x)
            {
                Log.Exception(x);
                throw;
            }
        }

        private static void CopyFieldData(DataRow sourceRow, DataRow destRow, string columnName)
        {
            try
            {
                // DBNull becomes an empty string in string columns and stays DBNull in other columns.
                destRow[columnName] = sourceRow[columnName] is System.DBNull ? (destRow.Table.Columns[columnName].DataType == typeof(string) ? (object)string.Empty : System.DBNull.Value) : sourceRow[columnName];
            }
            catch (COMException x)
            {
                Log.Exception(x, "columnName", columnName);
                throw;
            }
        }

        #region Data Table Shortcuts

        /// <summary>
        /// Makes a new datatable, creating all columns on the fly
        /// </summary>
        /// <param name="source">DataTable to be copied from</param>
        /// <param name="destination">DataTable object name to create</param>
        /// <param name="copyData">bool - copy all the data as well</param>
        /// <param name="columnsToUse">If this is empty an empty datatable is created using all the columns in the source, otherwise only those in the column list.</param>
        /// <returns>Success/Fail</returns>
        public static ReturnCode Create(DataTable source, ref DataTable destination, bool copyData, params string[] columnsToUse)
        {
            bool allColumns = false;

            try
            {
                destination = new DataTable();

                if (columnsToUse == null || columnsToUse.Length == 0)
                {
                    allColumns = true;
                }

                foreach (DataColumn col in source.Columns)
                {
                    if (allColumns || columnsToUse.Contains(col.ColumnName))
                    {
                        DataColumn newCol = destination.Columns.Add(col.ColumnName, col.DataType);
                        newCol.AllowDBNull = true;
                        // A MaxLength of 0 is replaced with 255. Unlimited source columns, which
                        // report -1, keep -1.
                        newCol.MaxLength = col.MaxLength == 0 ? 255 : col.MaxLength;
                    }
                }

                if (copyData)
                {
                    return CopyDataSetData(source, destination);
                }

                return ReturnCode.Success;
            }
            catch (Exception x)
            {
                return Log.Exception(x);
            }
        }

        public static bool HasFilteredRecords(DataTable dataTable, string filterSql, out DataRow[] filteredRows, string sortOrder = "")
        {
            filteredRows = ApplyFilter(dataTable, filterSql, sortOrder);
            return RecordsExist(filteredRows);
        }

        public static bool HasFilteredRecords(DataTable dataTable, string filterSql, out DataTable filteredDataTable, string sortOrder = "")
        {
            DataRow[] filteredRows;
            var result = HasFilteredRecords(dataTable, filterSql, out filteredRows, sortOrder);
            // filteredDataTable is null when nothing matches.
            filteredDataTable = result ? filteredRows.CopyToDataTable() : null;
            return result;
        }

        /// <summary>Simple test if there are any records when we apply the filter.</summary>
        /// <param name="dataTable"></param>
        /// <param name="filterSql">Please make sure it is correct sql</param>
        /// <returns></returns>
        public static bool HasFilteredRecords(DataTable dataTable, string filterSql, string sortOrder = "")
        {   // FYI: if there are no records, AND IFs can lead to errors if we burp a little inside a filter.
            DataRow[] filteredRows;
            return HasFilteredRecords(dataTable, filterSql, out filteredRows, sortOrder);
        }

        /// <summary>Returns null if the DataTable has no records.</summary>
        public static DataRow[] ApplyFilter(DataTable dataTable, string filterSql, string sortOrder = "")
        {
            // A null or empty table returns null rather than an empty array, so callers must check
            // for null.
            if (NoRecordsExist(dataTable))
            {
                return null;
            }
            else
            {
                return dataTable.Select(filterSql, sortOrder);
            }
        }

        /// <summary>Never returns null.</summary>
        public static DataTable GetFilteredDataTable(DataTable dataTable, string filterSql, string sortOrder = "")
        {
            DataRow[] dataRows;
            if (HasFilteredRecords(dataTable, filterSql, out dataRows, sortOrder))
            {
                return dataRows.CopyToDataTable();
            }
            else
            {
                // With no matches, this returns an empty table with the same schema.
                return dataTable.Clone();
            }
        }

        /// <summary>
        /// Returns TRUE if the datatable is NULL or empty.
        /// May also return true if it's not empty, but there's an error. (Hence the Try in this one).
        /// </summary>
        public static bool NoRecordsExist(DataTable datatable)
        {
            try
            {
                return datatable.Rows.Count == 0;
            }
            catch
            {
                return true;
            }
        }

        /// <summary>
        /// Returns TRUE if the datarow Array is NULL or empty.
        /// </summary>
        public static bool NoRecordsExist(DataRow[] dataRows)
        {
            try
            {
                return dataRows.Length == 0;
            }
            catch
            {
                return true;
            }
        }

        /// <summary>
        /// Returns TRUE if the datatable has records.
        /// </summary>
        public static bool RecordsExist(DataTable datatable)
        {
            return !NoRecordsExist(datatable);
        }

        /// <summary>
        /// Returns TRUE if the datarow Array has rows.
        /// </summary>
        public static bool RecordsExist(DataRow[] dataRows)
        {
            return !NoRecordsExist(dataRows);
        }

        /// <summary>
        /// Returns TRUE if the column exists in the table.
        /// Returns FALSE if the table is NULL, or the column does not exist.
        /// </summary>
        public static bool ColExists(DataTable datatable, string colName)
        {
            try
            {
                // The indexer returns null for an unknown name, and the resulting
                // NullReferenceException becomes false.
                string _Test = datatable.Columns[colName].ColumnName;
                return true;
            }
            catch
            {
                return false;
            }
        }


        public static bool TrySeekRow(string keyField, string keyValue, DataTable dataTable, out DataRow dataRow)
        {
            dataRow = SeekRow(keyField, keyValue, dataTable);
            return dataRow != null;
        }

        public static DataRow SeekRow(string keyField, string keyValue, DataTable dataTable)
        {
            // keyField must be a valid column expression. Example: ("Name","O'Neil") gives the
            // filter Name='O''Neil'.
            return GetLookupRecord(dataTable, keyField + FilterQuote(keyValue));
        }

        private static DataRow GetLookupRecord(DataTable datatable, string target)
        {
            try
            {
                if (NoRecordsExist(datatable))
                {
                    return null;
                }
                DataRow[] foundRows;

                //Use the Select method to find all rows matching the filter.
                foundRows = datatable.Select(target);

                if (foundRows.Length == 0)
                {
                    return null;
                }
                else
                {
                    // Only the first match is returned, even when several rows match.
                    return foundRows[0];
                }
            }
            catch (Exception x)
            {
                Log.Exception(x, "target", target, "datatable == null", datatable == null);
                return null;
            }
        }

        public static string FilterQuote(string value)
        {
            if (value == null)
            {
                // A null value produces an IS NULL test instead of a quoted comparison.
                return " Is Null";
            }
            return "='" + value.Replace("'", "''") + "'";
        }

        #endregion

        #region Column helpers

        /// <summary>
        /// Adds a string column.
        /// </summary>
        public static DataColumn AddStringColumn(DataColumnCollection columns, string columnName)
        {
            return AddColumn(columns, columnName, typeof(string));
        }

        /// <summary>
        /// Adds a string column with the given length limit (255 by default).
        /// </summary>
        public static void AddStringColumn(DataColumnCollection columns, string columnName, int maxLength = 255)
        {
            var column = AddStringColumn(columns, columnName);
            column.MaxLength = maxLength;
        }

        public static void AddIntColumn(DataColumnCollection columns, string columnName)
        {
            AddColumn(columns, columnName, typeof(int));
        }

        public static void AddIntColumn(DataColumnCollection columns, string columnName, int defaultValue)
        {
            AddColumn(columns, columnName, typeof(int), defaultValue);
        }

        public static void AddUInt64Column(DataColumnCollection columns, string columnName)
        {
            AddColumn(columns, columnName, typeof(UInt64));
        }

        public static void AddBooleanColumn(DataColumnCollection columns, string columnName)
        {
            AddColumn(columns, columnName, typeof(bool));
        }

        public static DataColumn AddColumn(DataColumnCollection columns, string columnName, Type dataType)
        {
            var column = new DataColumn(columnName, dataType);
            columns.Add(column);
            return column;
        }

        public static void AddColumn(DataColumnCollection columns, string columnName, Type dataType, object defaultValue)
        {
            var column = new DataColumn(columnName, dataType);
            column.DefaultValue = defaultValue;
            columns.Add(column);
        }

        public static void AddColumn(DataColumnCollection columns, string columnToRemove, string columnToAdd, Type dataType, object defaultValue)
        {
            columns.Remove(columnToRemove);
            AddColumn(columns, columnToAdd, dataType, defaultValue);
        }

        public static void RenameColumn(DataColumn column, string newColumnName)
        {
            column.ColumnName = newColumnName;
        }

        #endregion

        #region Row helpers

        public static bool IsLastRow(DataRow dataRow)
        {
            int rowPosition;
            return IsLastRow(dataRow, out rowPosition);
        }

        public static bool IsLastRow(DataRow dataRow, out int rowPosition)
        {
            // IndexOf is linear. A detached row gives -1, which is reported as last only in an
            // empty table.
            rowPosition = IndexOf(dataRow);
            return dataRow.Table.Rows.Count - 1 == rowPosition;
        }

        public static DataRow GetNextRow(DataRow dataRow)
        {
            int rowPosition;
            if (IsLastRow(dataRow, out rowPosition))
            {
                return null;
            }
            else
            {
                return dataRow.Table.Rows[rowPosition + 1];
            }
        }

        public static int IndexOf(DataRow dataRow)
        {
            return dataRow.Table.Rows.IndexOf(dataRow);
        }

        #endregion

        /// <summary>
        /// Calculates the sum of all values of a column and returns it as an object.
        /// </summary>
        public static object Sum(DataTable dt, string column)
        {
            // The column name is inserted unescaped. For an empty table, the result is DBNull.
            return dt.Compute("SUM(" + column + ")", string.Empty);
        }
    }
}
