/*
 * Some of these string helpers hand their work straight to iStr, and the rest work here.
 * ExtractStrList, CountStrList and ExtractParam all rest on zzSplit. zzSplit walks the text once,
 * flips an in-quotes flag at each quote and splits only on delimiters found outside quotes. The
 * searches done here are ordinal or use the comparison the caller passes.
 */
using System;
using System.Collections.Generic;
using System.Text;
using System.Text.RegularExpressions;
using Lorrorio.Coreless;

namespace Lorrorio.Core.Utility
{
    /// <summary>
    /// String helpers. Delimited lists are 1-based and a delimiter inside quotes does not split.
    /// </summary>
    public static class Str
    {
        public static string Quote(string value, string quote = "\"") { return iStr.Quote(value, quote); }
        public static string UnQuote(string text) { return iStr.UnQuote(text); }
        public static bool IsEqual(object item1, object item2) { return iStr.IsEqual(item1, item2); }
        public static bool IsNotEqual(object item1, object item2) { return iStr.IsNotEqual(item1, item2); }
        public static bool IsLike(string text, string pattern) { return iStr.IsLike(text, pattern); }
        public static string NewParagraph { get { return iStr.NewParagraph; } }
        public static string ParamArrayToString(object[] info) { return iStr.ParamArrayToString(info); }
        public static string ParamList(params object[] info) { return iStr.ParamArrayToString(info); }

        /// <summary>
        /// Takes the difference of two Environment.TickCount values in milliseconds and shows it in
        /// seconds with up to three decimals, e.g. a start of 1000 and a current count of 3500 give
        /// "2.5 seconds".
        /// </summary>
        public static string ElapsedTime(int startTickCount)
        {
            return ((Environment.TickCount - startTickCount) / 1000.0).ToString("0.###") + " seconds";
        }

        /// <summary>
        /// With delimiter "," and quote ", the text a,"b,c",d gives a, "b,c" and d, and the item
        /// keeps its quotes. Null or empty text gives no items, while "a," gives a and an empty
        /// item. A quote that is never closed stops all later splitting.
        /// </summary>
        static List<string> zzSplit(string text, string delimiter, string quote)
        {
            var items = new List<string>();
            if (string.IsNullOrEmpty(text)) return items;
            var current = new StringBuilder();
            var quoted = false;
            for (int i = 0; i < text.Length; i++)
            {
                // The quote is tested before the delimiter. Each match moves i past its whole
                // length, so a marker of several characters is used up once.
                if (!string.IsNullOrEmpty(quote) && string.CompareOrdinal(text, i, quote, 0, quote.Length) == 0)
                {
                    quoted = !quoted;
                    current.Append(quote);
                    i += quote.Length - 1;
                }
                else if (!quoted && string.CompareOrdinal(text, i, delimiter, 0, delimiter.Length) == 0)
                {
                    items.Add(current.ToString());
                    current.Clear();
                    i += delimiter.Length - 1;
                }
                else current.Append(text[i]);
            }
            items.Add(current.ToString());
            return items;
        }

        /// <summary>
        /// The item at the 1-based position, or "" when there is none.
        /// </summary>
        public static string ExtractStrList(string text, int position, string delimiter, string quote = "\"")
        {
            var items = zzSplit(text, delimiter, quote);
            return position >= 1 && position <= items.Count ? items[position - 1] : "";
        }

        public static int CountStrList(string text, string delimiter)
        {
            // Empty text counts 0 items, and text without the delimiter counts 1.
            return zzSplit(text, delimiter, "\"").Count;
        }

        public static int CountStrInstances(string text, string find)
        {
            if (string.IsNullOrEmpty(text) || string.IsNullOrEmpty(find)) return 0;
            int count = 0;
            // Each search resumes after the previous match, so matches never overlap, e.g. "aa" is
            // found twice in "aaaaa".
            for (int i = text.IndexOf(find, StringComparison.Ordinal); i >= 0; i = text.IndexOf(find, i + find.Length, StringComparison.Ordinal))
                count++;
            return count;
        }

        public static void AppendText(ref string text, string add, string delimiter)
        {
            // The delimiter goes only between items: "" plus x gives x, and "a" plus x with ","
            // gives "a,x".
            text = string.IsNullOrEmpty(text) ? add : text + delimiter + add;
        }

        /// <summary>
        /// Encloses with the first and last character of enclosers, e.g. "()".
        /// </summary>
        public static string Enclose(string text, string enclosers)
        {
            if (string.IsNullOrEmpty(enclosers)) return text;
            // A single character serves as both ends, e.g. "'" makes 'x'.
            return enclosers.Substring(0, 1) + text + enclosers.Substring(enclosers.Length - 1);
        }

        public static string Reverse(string text)
        {
            var chars = text.ToCharArray();
            Array.Reverse(chars);
            return new string(chars);
        }

        public static string ObfuscatePassword(string password)
        {
            // Any non-empty password becomes the same eight asterisks, whatever its length. Null
            // or empty gives "".
            return string.IsNullOrEmpty(password) ? "" : "********";
        }

        public static string ObfuscateConnectionStringPassword(string connectionString)
        {
            if (string.IsNullOrEmpty(connectionString)) return connectionString;
            // Group 1 keeps the key and its equals sign with their spacing, and group 2 is the
            // value up to the next semicolon. Case is ignored, so "Server=s;Pwd=abc;" gives
            // "Server=s;Pwd=********;". An empty value stays empty.
            return Regex.Replace(connectionString, @"((?:password|pwd)\s*=\s*)([^;]*)", m => m.Groups[1].Value + ObfuscatePassword(m.Groups[2].Value), RegexOptions.IgnoreCase);
        }

        public static string KeyDelimiter { get { return "|"; } }

        public static string MakeKey(params string[] parts)
        {
            return string.Join(KeyDelimiter, parts);
        }

        public static string Replace(string text, string find, string replaceWith, StringComparison comparison)
        {
            if (string.IsNullOrEmpty(text) || string.IsNullOrEmpty(find)) return text;
            var result = new StringBuilder();
            int start = 0, i;
            // Each search starts after the previous match, so replaceWith is never searched again,
            // e.g. "aXbx" with find "x", OrdinalIgnoreCase and "-" gives "a-b-".
            while ((i = text.IndexOf(find, start, comparison)) >= 0)
            {
                result.Append(text, start, i - start).Append(replaceWith);
                start = i + find.Length;
            }
            return result.Append(text, start, text.Length - start).ToString();
        }

        /// <summary>
        /// The value of name=value in a delimited list, or "" when the name is not there.
        /// </summary>
        public static string ExtractParam(string text, string name, string delimiter)
        {
            var found = false;
            return ExtractParam(text, name, delimiter, ref found);
        }

        /// <summary>
        /// As ExtractParam; found tells whether the name stands in the list, with or without a value.
        /// </summary>
        public static string ExtractParam(string text, string name, string delimiter, ref bool found)
        {
            found = false;
            // The first item whose trimmed name part equals name, ignoring case, wins. The item is
            // cut at its first '=', so "x=a=b" gives "a=b", and any quotes in the value are kept.
            foreach (var item in zzSplit(text, delimiter, "\""))
            {
                var pos = item.IndexOf('=');
                var key = (pos < 0 ? item : item.Substring(0, pos)).Trim();
                if (!string.Equals(key, name, StringComparison.OrdinalIgnoreCase)) continue;
                found = true;
                return pos < 0 ? "" : item.Substring(pos + 1).Trim();
            }
            return "";
        }

        public static string TrimEnd(string text, string trim)
        {
            if (string.IsNullOrEmpty(trim)) return text;
            // Removes repeated trailing copies, e.g. "a,,," with "," gives "a".
            while (text != null && text.EndsWith(trim, StringComparison.Ordinal))
                text = text.Substring(0, text.Length - trim.Length);
            return text;
        }

        /// <summary>
        /// Replaces length characters at the 0-based position.
        /// </summary>
        public static string ReplaceSubString(string text, int position, int length, string replaceWith)
        {
            // For example, "abcdef" with position 1, length 2 and "X" gives "aXdef". A range past
            // the end of the text makes Remove throw ArgumentOutOfRangeException.
            return text.Remove(position, length).Insert(position, replaceWith);
        }

        public static string TrimNullTerminator(string text)
        {
            return text?.TrimEnd('\0');
        }

        public static string UCaseFirst(string text)
        {
            return string.IsNullOrEmpty(text) ? text : char.ToUpper(text[0]) + text.Substring(1);
        }

        public static bool IsIntegral(string text)
        {
            // Takes an optional sign, then one or more digits with no limit on length, so a value
            // too large for int still passes. Null is treated as empty and fails.
            return Regex.IsMatch(text ?? "", @"^[+-]?\d+$");
        }

        public static string PluralStr(string noun, int count)
        {
            // Only a count of exactly 1 keeps the noun singular, so 0 and -1 add "s".
            return count == 1 ? noun : noun + "s";
        }

        public static bool Contains(string text, string find, StringComparison comparison)
        {
            int position;
            return Contains(text, find, out position, comparison);
        }

        public static bool Contains(string text, string find, out int position, StringComparison comparison)
        {
            // Null text or a null find gives position -1 and false.
            position = text == null || find == null ? -1 : text.IndexOf(find, comparison);
            return position >= 0;
        }

        public static string Join(string separator, params string[] values)
        {
            return string.Join(separator, values);
        }

        /// <summary>
        /// Puts "a" or "an" before the text, e.g. "an invoice".
        /// </summary>
        public static string AnA(string text)
        {
            if (string.IsNullOrEmpty(text)) return text;
            // The article depends on the first character alone, e.g. "invoice" gives "an invoice"
            // and "report" gives "a report".
            return ("aeiouAEIOU".IndexOf(text[0]) >= 0 ? "an " : "a ") + text;
        }
    }
}
