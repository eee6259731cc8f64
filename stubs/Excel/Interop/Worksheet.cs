// Stand-in for Excel's interop assembly: a worksheet holding its cells in memory.
using System;
using System.Collections.Generic;
using System.Linq;

namespace Microsoft.Office.Interop.Excel
{
    public class Worksheet
    {
        internal const int MaxRows = 1048576, MaxColumns = 16384;

        internal sealed class Cell
        {
            public object Value;
            public string Formula;
            public string NumberFormat = "General";
        }

        readonly Dictionary<long, Cell> mCells = new Dictionary<long, Cell>();
        string mName;

        internal Worksheet(Workbook workbook, string name, string codeName)
        {
            Workbook = workbook;
            mName = name;
            CodeName = codeName;
            QueryTables = new QueryTables(this);
            Selection = new Range(this, 1, 1, 1, 1);
        }

        internal Workbook Workbook { get; }
        public Application Application => Workbook.Application;
        public dynamic Parent => Workbook;

        /// <summary>Renaming to the name of another sheet of the workbook is refused.</summary>
        public string Name
        {
            get => mName;
            set
            {
                Worksheet other = Workbook.Worksheets.Find(value);
                if (other != null && other != this)
                    throw Xl.Error("That name is already taken. Try a different one.");
                mName = value;
            }
        }

        /// <summary>The name the sheet was created with; renaming leaves it.</summary>
        public string CodeName { get; }
        public XlSheetVisibility Visible { get; set; } = XlSheetVisibility.xlSheetVisible;
        public QueryTables QueryTables { get; }
        public ListObjects ListObjects { get; } = new ListObjects();
        internal Range Selection { get; set; }

        public IndexedProperty<Range> Range => new IndexedProperty<Range>(a => A1.Range(Workbook, this, a[0], a[1]));

        /// <summary>The block from the first to the last row and column holding a value or formula; A1 when empty.</summary>
        public Range UsedRange
        {
            get
            {
                var used = mCells.Where(c => c.Value.Value != null || c.Value.Formula != null).Select(c => c.Key).ToList();
                if (used.Count == 0)
                    return new Range(this, 1, 1, 1, 1);
                return new Range(this, used.Min(k => Row(k)), used.Min(k => Column(k)), used.Max(k => Row(k)), used.Max(k => Column(k)));
            }
        }

        /// <summary>The sheet's filter, or null when it has none.</summary>
        public AutoFilter AutoFilter { get; internal set; }

        /// <summary>Setting it to false removes the filter; it cannot be switched on this way.</summary>
        public bool AutoFilterMode
        {
            get => AutoFilter != null;
            set
            {
                if (!value)
                    AutoFilter = null;
            }
        }

        /// <summary>Makes this the active sheet of its workbook and that the active workbook; hidden sheets refuse.</summary>
        public void Activate()
        {
            if (Visible != XlSheetVisibility.xlSheetVisible)
                throw Xl.Error("Activate method of Worksheet class failed");
            Workbook.ActiveWorksheet = this;
            Application.ActiveWorkbook = Workbook;
        }

        static long Key(int row, int column) => (long)row * (MaxColumns + 1) + column;
        static int Row(long key) => (int)(key / (MaxColumns + 1));
        static int Column(long key) => (int)(key % (MaxColumns + 1));

        internal Cell GetCell(int row, int column, bool create)
        {
            if (!mCells.TryGetValue(Key(row, column), out Cell cell) && create)
                mCells[Key(row, column)] = cell = new Cell();
            return cell;
        }

        internal void Clear(int row, int column) => mCells.Remove(Key(row, column));
    }
}
