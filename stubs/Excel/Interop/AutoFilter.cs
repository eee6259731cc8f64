// Stand-in for Excel's interop assembly: a worksheet's auto filter and the criteria of its columns.
using System;
using System.Collections.Generic;
using System.Linq;

namespace Microsoft.Office.Interop.Excel
{
    public class AutoFilter
    {
        internal AutoFilter(Range range)
        {
            Range = range;
            Filters = new Filters(range.Columns.Count);
        }

        /// <summary>The filtered cells, heading row included.</summary>
        public Range Range { get; }
        public Filters Filters { get; }

        /// <summary>The stand-in keeps the criteria but hides no rows, so there is nothing to apply again.</summary>
        public void ApplyFilter() { }
    }

    public class Filters
    {
        readonly List<Filter> mItems;

        internal Filters(int columns)
        {
            mItems = Enumerable.Range(0, columns).Select(i => new Filter()).ToList();
        }

        public int Count => mItems.Count;

        /// <summary>One per column of the filter, from 1.</summary>
        public Filter this[int Index] => Index >= 1 && Index <= mItems.Count ? mItems[Index - 1] : throw Xl.BadIndex();
    }

    public class Filter
    {
        public bool On { get; private set; }
        public dynamic Criteria1 { get; private set; }
        public dynamic Criteria2 { get; private set; }
        public XlAutoFilterOperator Operator { get; private set; }

        /// <summary>How many criteria are set: the values of a list, or one or two.</summary>
        public int Count => !On ? 0 : Criteria1 is Array values ? values.Length : Criteria2 != null ? 2 : 1;

        /// <summary>No criteria clears the column. A bare value is kept as "=value", as Excel keeps it.</summary>
        internal void Set(object criteria1, XlAutoFilterOperator @operator, object criteria2)
        {
            On = !Xl.IsMissing(criteria1);
            Criteria1 = !On ? null : criteria1 is string text && text.IndexOfAny(new[] { '=', '<', '>' }) != 0 ? "=" + text : criteria1;
            Criteria2 = !On || Xl.IsMissing(criteria2) ? null : criteria2;
            Operator = @operator;
        }
    }
}
