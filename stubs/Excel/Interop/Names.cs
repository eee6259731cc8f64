// Stand-in for Excel's interop assembly: a workbook's defined names.
using System;
using System.Collections;
using System.Collections.Generic;
using System.Runtime.InteropServices;
using System.Text.RegularExpressions;

namespace Microsoft.Office.Interop.Excel
{
    public class Names : IEnumerable
    {
        readonly Workbook mWorkbook;
        readonly List<DefinedName> mItems = new List<DefinedName>();

        internal Names(Workbook workbook)
        {
            mWorkbook = workbook;
        }

        internal DefinedName Find(string name) => mItems.Find(n => string.Equals(n.Name, name, StringComparison.OrdinalIgnoreCase));

        /// <summary>By name; an unknown name is an error.</summary>
        public Name Item([Optional] object Index, [Optional] object IndexLocal, [Optional] object RefersTo)
            => Find(Convert.ToString(Index)) ?? throw Xl.Error("Exception from HRESULT: 0x800A03EC");

        /// <summary>
        /// Defines a name, or points an existing one elsewhere. RefersTo is a Range, a reference
        /// text starting with "=", or other text, which becomes a text constant.
        /// </summary>
        public Name Add(string Name, object RefersTo)
        {
            if (!Regex.IsMatch(Name ?? "", @"^[A-Za-z_\\][A-Za-z0-9_.]*$") || Regex.IsMatch(Name, @"^[A-Za-z]{1,3}[0-9]+$"))
                throw Xl.Error("The syntax of this name isn't correct.");
            string refersTo = RefersTo is Range range ? "=" + A1.SheetPrefix(range.Worksheet.Name) + range.get_Address()
                : Convert.ToString(RefersTo).StartsWith("=") ? Convert.ToString(RefersTo)
                : "=\"" + Convert.ToString(RefersTo).Replace("\"", "\"\"") + "\"";
            DefinedName name = Find(Name);
            if (name == null)
                mItems.Add(name = new DefinedName(mWorkbook, Name));
            name.RefersTo = refersTo;
            return name;
        }

        public IEnumerator GetEnumerator() => mItems.ToArray().GetEnumerator();
    }

    /// <summary>An interface, as C# lets a class have no member named like itself.</summary>
    public interface Name
    {
        string Name { get; }

        /// <summary>The formula text, e.g. "=Sheet1!$A$1".</summary>
        dynamic RefersTo { get; }

        /// <summary>The cells referred to; a name for a constant or formula is an error.</summary>
        Range RefersToRange { get; }
    }

    sealed class DefinedName : Name
    {
        readonly Workbook mWorkbook;

        internal DefinedName(Workbook workbook, string name)
        {
            mWorkbook = workbook;
            Name = name;
        }

        public string Name { get; }
        public dynamic RefersTo { get; internal set; }
        public Range RefersToRange => A1.Range(mWorkbook, mWorkbook.ActiveWorksheet, (string)RefersTo, null);
    }
}
