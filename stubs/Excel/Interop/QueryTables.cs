// Stand-in for Excel's interop assembly: query tables and their parameters, and list objects. A
// refresh runs the query through ODBC, as Excel does for an "ODBC;…" connection, binding each "?"
// to a parameter, and writes the field names and rows at the destination.
using System;
using System.Collections;
using System.Collections.Generic;
using System.Data.Odbc;
using System.Linq;
using System.Runtime.InteropServices;

namespace Microsoft.Office.Interop.Excel
{
    public class QueryTables : IEnumerable
    {
        readonly Worksheet mWorksheet;
        readonly List<QueryTable> mItems = new List<QueryTable>();

        internal QueryTables(Worksheet worksheet)
        {
            mWorksheet = worksheet;
        }

        public int Count => mItems.Count;

        /// <summary>By name.</summary>
        public QueryTable this[object Index]
            => mItems.Find(q => string.Equals(q.Name, Convert.ToString(Index), StringComparison.OrdinalIgnoreCase)) ?? throw Xl.BadIndex();

        /// <summary>A query table "ExternalData_N" putting its results at Destination; nothing is fetched until Refresh.</summary>
        public QueryTable Add(object Connection, Range Destination, [Optional] object Sql)
        {
            var queryTable = new QueryTable(mWorksheet, "ExternalData_" + (mItems.Count + 1), (Range)Destination.Cells[1, 1])
            {
                Connection = Connection,
                CommandText = Xl.IsMissing(Sql) ? null : Sql
            };
            mItems.Add(queryTable);
            return queryTable;
        }

        public IEnumerator GetEnumerator() => mItems.ToList().GetEnumerator();
    }

    public class QueryTable
    {
        readonly Worksheet mWorksheet;
        Range mResultRange;

        internal QueryTable(Worksheet worksheet, string name, Range destination)
        {
            mWorksheet = worksheet;
            Name = name;
            Destination = destination;
        }

        public string Name { get; }
        public object Connection { get; set; }
        public dynamic CommandText { get; set; }
        public Range Destination { get; }
        public Parameters Parameters { get; } = new Parameters();
        public dynamic Parent => mWorksheet;

        /// <summary>A query table made through QueryTables.Add belongs to no list object.</summary>
        public ListObject ListObject => null;

        /// <summary>The cells the last refresh filled; an error before the first refresh.</summary>
        public Range ResultRange => mResultRange ?? throw Xl.Error("Exception from HRESULT: 0x800A03EC");

        /// <summary>Runs the query and replaces the previous results; BackgroundQuery makes no difference here.</summary>
        public bool Refresh([Optional] object BackgroundQuery)
        {
            string connection = Convert.ToString(Connection);
            // Only connections starting with "ODBC;" are refreshed here. Excel also refreshes
            // query tables over other connection kinds, such as OLEDB, TEXT and URL.
            if (!connection.StartsWith("ODBC;", StringComparison.OrdinalIgnoreCase))
                throw Xl.Error("The stand-in refreshes ODBC queries only: " + connection);
            var rows = new List<object[]>();
            using (var odbc = new OdbcConnection(connection.Substring(5)))
            using (var command = new OdbcCommand(Convert.ToString(CommandText), odbc))
            {
                foreach (Parameter parameter in Parameters)
                    command.Parameters.AddWithValue(parameter.Name, (parameter.Type == XlParameterType.xlRange ? parameter.SourceRange.Value2 : parameter.Value) ?? DBNull.Value);
                odbc.Open();
                using (OdbcDataReader reader = command.ExecuteReader())
                {
                    rows.Add(Enumerable.Range(0, reader.FieldCount).Select(i => (object)reader.GetName(i)).ToArray());
                    while (reader.Read())
                        rows.Add(Enumerable.Range(0, reader.FieldCount).Select(i => reader.IsDBNull(i) ? null : reader.GetValue(i)).ToArray());
                }
            }
            if (mResultRange != null)
                mResultRange.Value2 = null;
            int top = Destination.Row, left = Destination.Column;
            mResultRange = new Range(mWorksheet, top, left, top + rows.Count - 1, left + Math.Max(rows[0].Length, 1) - 1);
            for (int row = 0; row < rows.Count; row++)
                for (int column = 0; column < rows[row].Length; column++)
                {
                    Range cell = mResultRange.Cells[row + 1, column + 1];
                    cell.Value2 = rows[row][column];
                    if (rows[row][column] is DateTime)
                        cell.NumberFormat = "m/d/yyyy";
                }
            return true;
        }
    }

    public class Parameters : IEnumerable
    {
        readonly List<Parameter> mItems = new List<Parameter>();

        public int Count => mItems.Count;

        public Parameter this[object Index]
        {
            get
            {
                if (Index is int position && position >= 1 && position <= mItems.Count)
                    return mItems[position - 1];
                return mItems.Find(p => string.Equals(p.Name, Convert.ToString(Index), StringComparison.OrdinalIgnoreCase)) ?? throw Xl.BadIndex();
            }
        }

        /// <summary>The next "?" of the query's text; SetParam gives it its value.</summary>
        public Parameter Add(string Name, [Optional] object iDataType)
        {
            // iDataType is ignored, so the parameter has no data type. In Excel it sets the
            // parameter's DataType.
            var parameter = new Parameter(Name);
            mItems.Add(parameter);
            return parameter;
        }

        /// <summary>Removes all parameters.</summary>
        public void Delete() => mItems.Clear();

        public IEnumerator GetEnumerator() => mItems.ToList().GetEnumerator();
    }

    public class Parameter
    {
        internal Parameter(string name)
        {
            Name = name;
        }

        public string Name { get; }
        public XlParameterType Type { get; private set; } = XlParameterType.xlConstant;
        /// <summary>A constant parameter's value.</summary>
        public dynamic Value { get; private set; }
        /// <summary>The cell a range parameter takes its value from.</summary>
        public Range SourceRange { get; private set; }

        public void SetParam(XlParameterType Type, object Value)
        {
            this.Type = Type;
            SourceRange = Type == XlParameterType.xlRange ? (Range)Value : null;
            // An xlPrompt parameter keeps its text as Value, and Refresh binds that text to the
            // query. Excel instead treats the text as the prompt it shows the user.
            this.Value = Type == XlParameterType.xlRange ? null : Value;
        }
    }

    public class ListObjects : IEnumerable
    {
        readonly List<ListObject> mItems = new List<ListObject>();

        /// <summary>A table "TableN" over the cells given as Source.</summary>
        public ListObject Add([Optional] object SourceType, [Optional] object Source)
        {
            // SourceType is ignored and Source must be a Range. Excel can also build a table from
            // an external source.
            var listObject = new ListObject("Table" + (mItems.Count + 1), (Range)Source);
            mItems.Add(listObject);
            return listObject;
        }

        public IEnumerator GetEnumerator() => mItems.ToList().GetEnumerator();
    }

    public class ListObject
    {
        internal ListObject(string name, Range range)
        {
            Name = name;
            Range = range;
        }

        public string Name { get; }
        public Range Range { get; }
    }
}
