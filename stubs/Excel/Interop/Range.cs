// Stand-in for Excel's interop assembly: a range, one block of cells on a worksheet, with A1
// references, values, number formats and the sheet's auto filter.
using System;
using System.Collections;
using System.Collections.Generic;
using System.Reflection;
using System.Runtime.InteropServices;
using System.Text.RegularExpressions;

namespace Microsoft.Office.Interop.Excel
{
    public class Range : IEnumerable
    {
        enum Kind { Cells, Rows, Columns }

        readonly Kind mKind;

        internal Range(Worksheet worksheet, int row, int column, int lastRow, int lastColumn)
            : this(worksheet, row, column, lastRow, lastColumn, Kind.Cells) { }

        Range(Worksheet worksheet, int row, int column, int lastRow, int lastColumn, Kind kind)
        {
            if (row < 1 || column < 1 || lastRow > Worksheet.MaxRows || lastColumn > Worksheet.MaxColumns || row > lastRow || column > lastColumn)
                throw Xl.Error("Exception from HRESULT: 0x800A03EC");
            this.Worksheet = worksheet;
            Row = row;
            Column = column;
            LastRow = lastRow;
            LastColumn = lastColumn;
            mKind = kind;
        }

        public Worksheet Worksheet { get; }
        public Application Application => Worksheet.Application;
        public int Row { get; }
        public int Column { get; }
        internal int LastRow { get; }
        internal int LastColumn { get; }
        int RowCount => LastRow - Row + 1;
        int ColumnCount => LastColumn - Column + 1;

        public int Count => mKind == Kind.Rows ? RowCount : mKind == Kind.Columns ? ColumnCount : RowCount * ColumnCount;
        public Range Cells => new Range(Worksheet, Row, Column, LastRow, LastColumn, Kind.Cells);
        public Range Rows => new Range(Worksheet, Row, Column, LastRow, LastColumn, Kind.Rows);
        public Range Columns => new Range(Worksheet, Row, Column, LastRow, LastColumn, Kind.Columns);

        /// <summary>
        /// Cells[row, column] counts from the range's first cell; one index alone counts cells
        /// along the rows (or rows of Rows, columns of Columns); no index is the whole range.
        /// </summary>
        public dynamic this[[Optional] object RowIndex, [Optional] object ColumnIndex]
        {
            get
            {
                if (Xl.IsMissing(RowIndex) && Xl.IsMissing(ColumnIndex))
                    return this;
                int index = Convert.ToInt32(RowIndex) - 1;
                if (!Xl.IsMissing(ColumnIndex))
                    return Cell(Row + index, Column + Convert.ToInt32(ColumnIndex) - 1);
                if (mKind == Kind.Rows)
                    return new Range(Worksheet, Row + index, Column, Row + index, LastColumn);
                if (mKind == Kind.Columns)
                    return new Range(Worksheet, Row, Column + index, LastRow, Column + index);
                return Cell(Row + index / ColumnCount, Column + index % ColumnCount);
            }
        }

        Range Cell(int row, int column) => new Range(Worksheet, row, column, row, column);

        IEnumerable<Range> CellsInOrder()
        {
            for (int row = Row; row <= LastRow; row++)
                for (int column = Column; column <= LastColumn; column++)
                    yield return Cell(row, column);
        }

        public IEnumerator GetEnumerator()
        {
            int count = Count;
            for (int i = 1; i <= count; i++)
                yield return this[i];
        }

        /// <summary>
        /// One cell gives its value; more give a 1-based object[,]. Numbers are kept as double
        /// and dates as their day serial, as Excel keeps them; a formula cell holds no value, as
        /// the stand-in calculates nothing.
        /// </summary>
        public dynamic Value2
        {
            get
            {
                if (RowCount == 1 && ColumnCount == 1)
                    return Worksheet.GetCell(Row, Column, false)?.Value;
                var values = (object[,])Array.CreateInstance(typeof(object), new[] { RowCount, ColumnCount }, new[] { 1, 1 });
                for (int row = Row; row <= LastRow; row++)
                    for (int column = Column; column <= LastColumn; column++)
                        values[row - Row + 1, column - Column + 1] = Worksheet.GetCell(row, column, false)?.Value;
                return values;
            }
            set
            {
                var array = value as Array;
                for (int row = Row; row <= LastRow; row++)
                    for (int column = Column; column <= LastColumn; column++)
                    {
                        // Cells beyond the bounds of a smaller array stay as they were, and a
                        // one-dimensional array writes nothing. Excel fills the extra cells with
                        // #N/A and writes a one-dimensional array across the row.
                        if (array == null)
                            Put(row, column, value);
                        else if (array.Rank == 2 && row - Row < array.GetLength(0) && column - Column < array.GetLength(1))
                            Put(row, column, array.GetValue(array.GetLowerBound(0) + row - Row, array.GetLowerBound(1) + column - Column));
                    }
            }
        }

        /// <summary>Text starting with "=" enters a formula; empty text or null empties the cell.</summary>
        void Put(int row, int column, object value)
        {
            if (value == null || value as string == string.Empty)
            {
                Worksheet.Clear(row, column);
                return;
            }
            Worksheet.Cell cell = Worksheet.GetCell(row, column, true);
            cell.Formula = value is string text && text.StartsWith("=") ? text : null;
            // Text stays text here. Excel parses the text it is given, so a string such as "12"
            // becomes a number there.
            cell.Value = cell.Formula != null ? null
                : value is DateTime date ? date.ToOADate()
                : value is string || value is bool || value is double ? value
                : value is IConvertible ? Convert.ToDouble(value)
                : value;
        }

        /// <summary>True or false when all cells agree, DBNull when they differ.</summary>
        public dynamic HasFormula => Same(cell => cell?.Formula != null);

        /// <summary>The first cell's formula, else its value as text ("" when empty); entered through Value2.</summary>
        public dynamic Formula => Worksheet.GetCell(Row, Column, false)?.Formula ?? Convert.ToString(Worksheet.GetCell(Row, Column, false)?.Value);

        public dynamic NumberFormat
        {
            get => Same(cell => cell?.NumberFormat ?? "General");
            set
            {
                foreach (Range cell in CellsInOrder())
                    Worksheet.GetCell(cell.Row, cell.Column, true).NumberFormat = Convert.ToString(value);
            }
        }

        object Same(Func<Worksheet.Cell, object> read)
        {
            object first = null;
            foreach (Range cell in CellsInOrder())
            {
                object value = read(Worksheet.GetCell(cell.Row, cell.Column, false));
                if (first == null)
                    first = value;
                else if (!first.Equals(value))
                    return DBNull.Value;
            }
            return first;
        }

        public IndexedProperty<string> Address => new IndexedProperty<string>(a => get_Address(a[0], a[1], a[2], a[3], a[4]));

        /// <summary>"$A$1" or "$A$1:$B$5"; External adds the book and sheet, "[Book1]Sheet1!$A$1".</summary>
        public string get_Address([Optional] object RowAbsolute, [Optional] object ColumnAbsolute, [Optional] object ReferenceStyle,
            [Optional] object External, [Optional] object RelativeTo)
        {
            // ReferenceStyle and RelativeTo are ignored, so the result is always an A1 reference.
            // Excel gives an "R1C1" style reference when xlR1C1 is asked for.
            bool rowAbsolute = Xl.IsMissing(RowAbsolute) || Convert.ToBoolean(RowAbsolute);
            bool columnAbsolute = Xl.IsMissing(ColumnAbsolute) || Convert.ToBoolean(ColumnAbsolute);
            string address = A1.Cell(Row, Column, rowAbsolute, columnAbsolute);
            if (RowCount > 1 || ColumnCount > 1)
                address += ":" + A1.Cell(LastRow, LastColumn, rowAbsolute, columnAbsolute);
            if (!Xl.IsMissing(External) && Convert.ToBoolean(External))
                address = A1.SheetPrefix("[" + Worksheet.Workbook.Name + "]" + Worksheet.Name) + address;
            return address;
        }

        public string get_AddressLocal([Optional] object RowAbsolute, [Optional] object ColumnAbsolute, [Optional] object ReferenceStyle,
            [Optional] object External, [Optional] object RelativeTo)
            => get_Address(RowAbsolute, ColumnAbsolute, ReferenceStyle, External, RelativeTo);

        /// <summary>The range moved by rows and columns; moving off the sheet is an error.</summary>
        public Range get_Offset([Optional] object RowOffset, [Optional] object ColumnOffset)
        {
            int rows = Xl.IsMissing(RowOffset) ? 0 : Convert.ToInt32(RowOffset);
            int columns = Xl.IsMissing(ColumnOffset) ? 0 : Convert.ToInt32(ColumnOffset);
            return new Range(Worksheet, Row + rows, Column + columns, LastRow + rows, LastColumn + columns);
        }

        /// <summary>Resize[rows, columns] from the same first cell; a missing size is kept.</summary>
        public IndexedProperty<Range> Resize => new IndexedProperty<Range>(a => new Range(Worksheet, Row, Column,
            Row + (Xl.IsMissing(a[0]) ? RowCount : Convert.ToInt32(a[0])) - 1,
            Column + (Xl.IsMissing(a[1]) ? ColumnCount : Convert.ToInt32(a[1])) - 1));

        /// <summary>Selects the range; only a range on the active sheet can be activated.</summary>
        public void Activate()
        {
            if (Application.ActiveWorkbook != Worksheet.Workbook || Worksheet.Workbook.ActiveWorksheet != Worksheet)
                throw Xl.Error("Activate method of Range class failed");
            Worksheet.Selection = Cells;
        }

        /// <summary>
        /// Without a field it switches the sheet's filter on over this range, or off. With a field
        /// (1-based within the filter) it sets that column's criteria, or clears them when there
        /// are none, putting a filter on this range first if the sheet has none.
        /// </summary>
        public void AutoFilter([Optional] object Field, [Optional] object Criteria1, [Optional] object Operator,
            [Optional] object Criteria2, [Optional] object VisibleDropDown)
        {
            if (Xl.IsMissing(Field))
            {
                Worksheet.AutoFilter = Worksheet.AutoFilter == null ? new AutoFilter(Cells) : null;
                return;
            }
            if (Worksheet.AutoFilter == null)
                Worksheet.AutoFilter = new AutoFilter(Cells);
            // VisibleDropDown is ignored. In Excel, false hides the column's drop-down arrow.
            Worksheet.AutoFilter.Filters[Convert.ToInt32(Field)].Set(Criteria1, Xl.IsMissing(Operator) ? XlAutoFilterOperator.xlAnd : (XlAutoFilterOperator)Operator, Criteria2);
        }
    }

    /// <summary>A parameterized property (Range[…], Address[…], Resize[…]) as an indexer, which C# can declare.</summary>
    public sealed class IndexedProperty<T>
    {
        readonly Func<object[], T> mGet;

        internal IndexedProperty(Func<object[], T> get)
        {
            mGet = get;
        }

        public T this[[Optional] object Arg1, [Optional] object Arg2, [Optional] object Arg3, [Optional] object Arg4, [Optional] object Arg5]
            => mGet(new[] { Arg1, Arg2, Arg3, Arg4, Arg5 });
    }

    /// <summary>A1 references: "B3", "$A$1:$C$9", "Sheet2!A1", "'My Sheet'!$B$2", "[Book1]Sheet1!A1", or a defined name.</summary>
    internal static class A1
    {
        /// <summary>
        /// A cell needs both column letters and row digits. So whole-column references such as
        /// "A:A" and whole-row references such as "1:3", which Excel accepts, raise an error here.
        /// </summary>
        static readonly Regex sCell = new Regex(@"^\$?([A-Za-z]{1,3})\$?([0-9]{1,7})$");

        internal static Range Range(Workbook workbook, Worksheet sheet, object cell1, object cell2)
        {
            Range first = cell1 as Range ?? Parse(workbook, sheet, Convert.ToString(cell1));
            if (Xl.IsMissing(cell2))
                return first;
            Range second = cell2 as Range ?? Parse(workbook, first.Worksheet, Convert.ToString(cell2));
            if (second.Worksheet != first.Worksheet)
                throw Xl.Error("Exception from HRESULT: 0x800A03EC");
            return new Range(first.Worksheet, Math.Min(first.Row, second.Row), Math.Min(first.Column, second.Column),
                Math.Max(first.LastRow, second.LastRow), Math.Max(first.LastColumn, second.LastColumn));
        }

        /// <summary>A leading "=" is allowed, as a name's RefersTo carries one.</summary>
        static Range Parse(Workbook workbook, Worksheet sheet, string reference)
        {
            string text = reference.Trim().TrimStart('=');
            int bang = text.LastIndexOf('!');
            if (bang > 0)
            {
                string sheetName = text.Substring(0, bang);
                if (sheetName.Length > 1 && sheetName.StartsWith("'") && sheetName.EndsWith("'"))
                    sheetName = sheetName.Substring(1, sheetName.Length - 2).Replace("''", "'");
                int close = sheetName.IndexOf(']');
                if (sheetName.StartsWith("[") && close > 0)
                {
                    workbook = workbook.Application.Workbooks[sheetName.Substring(1, close - 1)];
                    sheetName = sheetName.Substring(close + 1);
                }
                sheet = workbook.Worksheets.Find(sheetName) ?? throw Xl.Error("Exception from HRESULT: 0x800A03EC");
                text = text.Substring(bang + 1);
            }
            else if (!text.Contains(":") && !sCell.IsMatch(text))
            {
                Name name = workbook.Names.Find(text) ?? throw Xl.Error("Exception from HRESULT: 0x800A03EC");
                return name.RefersToRange;
            }
            string[] cells = text.Split(':');
            if (cells.Length > 2 || !TryCell(cells[0], out int row, out int column) || !TryCell(cells[cells.Length - 1], out int lastRow, out int lastColumn))
                throw Xl.Error("Exception from HRESULT: 0x800A03EC");
            return new Range(sheet, Math.Min(row, lastRow), Math.Min(column, lastColumn), Math.Max(row, lastRow), Math.Max(column, lastColumn));
        }

        static bool TryCell(string text, out int row, out int column)
        {
            Match match = sCell.Match(text.Trim());
            row = column = 0;
            if (!match.Success)
                return false;
            foreach (char letter in match.Groups[1].Value.ToUpperInvariant())
                column = column * 26 + letter - 'A' + 1;
            return int.TryParse(match.Groups[2].Value, out row);
        }

        internal static string Cell(int row, int column, bool rowAbsolute, bool columnAbsolute)
        {
            string letters = string.Empty;
            for (int x = column; x > 0; x = (x - 1) / 26)
                letters = (char)('A' + (x - 1) % 26) + letters;
            return (columnAbsolute ? "$" : "") + letters + (rowAbsolute ? "$" : "") + row;
        }

        /// <summary>"Sheet1!" or, for a name with other than letters, digits and "_", "'My Sheet'!".</summary>
        internal static string SheetPrefix(string sheet)
            => (Regex.IsMatch(sheet, @"^(\[[A-Za-z0-9_.]*\])?[A-Za-z_][A-Za-z0-9_.]*$") ? sheet : "'" + sheet.Replace("'", "''") + "'") + "!";
    }

    internal static class Xl
    {
        internal static bool IsMissing(object value) => value == null || value is Missing;

        internal static COMException Error(string message) => new COMException(message, unchecked((int)0x800A03EC));

        internal static COMException BadIndex()
            => new COMException("Invalid index. (Exception from HRESULT: 0x8002000B (DISP_E_BADINDEX))", unchecked((int)0x8002000B));
    }
}
