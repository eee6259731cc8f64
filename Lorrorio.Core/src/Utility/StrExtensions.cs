/*
 * Exposes helpers from Str, Cast, General and DT as extension methods, most of them passing their
 * arguments on unchanged. ContainsAny, EndsWithAny, CompareVersion and the bool? and short
 * overloads of ToBool work out their results here.
 */
using System;
using System.Data;
using System.Linq;
using Lorrorio.Core.Data;

namespace Lorrorio.Core.Utility
{
    /// <summary>
    /// Extension forms of the Str, Cast, General and DT helpers.
    /// </summary>
    public static class StrExtensions
    {
        public static string Quote(this string value, string quote = "\"") { return Str.Quote(value, quote); }
        public static string UnQuote(this string text) { return Str.UnQuote(text); }
        public static string ExtractStrList(this string text, int position, string delimiter, string quote = "\"") { return Str.ExtractStrList(text, position, delimiter, quote); }
        public static string AnA(this string text) { return Str.AnA(text); }
        public static string UCaseFirst(this string text) { return Str.UCaseFirst(text); }
        public static bool Contains(this string text, string find, StringComparison comparison) { return Str.Contains(text, find, comparison); }
        public static bool Contains(this string text, string find, out int position, StringComparison comparison) { return Str.Contains(text, find, out position, comparison); }

        public static bool ContainsAny(this string text, string[] values, StringComparison comparison)
        {
            // True when any value is found with the given comparison. An empty array gives false,
            // and null text finds nothing, because Str.Contains returns false for it.
            return values.Any(v => Str.Contains(text, v, comparison));
        }

        public static bool EndsWithAny(this string text, string[] values)
        {
            // Always ignores case, e.g. "Report.PDF" ends with ".pdf". An empty array gives false.
            return values.Any(v => text.EndsWith(v, StringComparison.OrdinalIgnoreCase));
        }

        /// <summary>
        /// Compares dotted version numbers part by part, e.g. "1.10" is greater than "1.9".
        /// </summary>
        public static CompareResult CompareVersion(this string version, string other)
        {
            // System.Version needs two to four numeric parts, so "1" or "1.a" throws. The sign of
            // CompareTo (-1, 0 or 1) is cast to CompareResult. A missing part counts as lower, so
            // "2.0" against "2.0.0" gives -1.
            return (CompareResult)Math.Sign(new Version(version).CompareTo(new Version(other)));
        }

        public static int ToInt(this string value) { return Cast.ToInt(value); }
        public static bool ToBool(this string value) { return Cast.ToBool(value); }
        /// <summary>
        /// Null counts as false.
        /// </summary>
        public static bool ToBool(this bool? value) { return value == true; }
        /// <summary>
        /// Any non-zero value, including a negative one, is true.
        /// </summary>
        public static bool ToBool(this short value) { return value != 0; }
        public static bool ToBool(this object value) { return Cast.ToBool(value); }
        public static bool Not(this bool value) { return General.Not(value); }
        public static int Match(this object value, params object[] valueList) { return General.Match(value, valueList); }
        public static int ToExitCode(this ReturnCode returnCode) { return Cast.ToExitCode(returnCode); }
        public static bool NoRecordsExist(this DataTable dataTable) { return DT.NoRecordsExist(dataTable); }
    }
}
