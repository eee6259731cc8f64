using System;
using System.Diagnostics;
using System.Linq;
using System.Text;
using System.Text.RegularExpressions;

namespace Lorrorio.Coreless
{
    public static class iStr
    {
        /// <summary>
        /// True when the Text consists of letters only.
        /// </summary>
        public static Boolean IsAlpha(String text)
        {
            // Null or empty text is never alpha, so the pattern's "*" only ever sees at least one
            // character.
            if (String.IsNullOrEmpty(text))
                return false;

            // Only ASCII letters pass; accented or other Unicode letters fail the match.
            return Regex.IsMatch(text, @"^[a-zA-Z]*$");
        }

        /// <summary>
        /// Case insensitve comparison
        /// </summary>
        public static Boolean IsEqual(Object item1, Object item2)
        {
            // Both values go through Convert.ToString first, so null and an empty string compare
            // as equal, and a number equals its text form, e.g. 5 and "5".
            Int32 compared = String.Compare(Convert.ToString(item1), Convert.ToString(item2), true);
            return compared == 0;
        }

        /// <summary>
        /// Case insensitve comparison
        /// </summary>
        public static Boolean IsNotEqual(Object item1, Object item2)
        {
            return !IsEqual(item1, item2);
        }

        /// <summary>
        /// Case-sensitive; Returns true if the string Text matches the wildcard pattern.  Tested and case sensitive.
        /// </summary>
        public static Boolean IsLike(String text, String pattern)
        {
            try
            {
                // The pattern is escaped first so only * and ? act as wildcards; every other regex
                // character matches literally. For example "a*.txt" becomes "^a.*\.txt$".
                String strRegex = "^" + Regex.Escape(pattern).Replace(@"\*", ".*").Replace(@"\?", ".") + "$";
                Regex myRegex = new Regex(strRegex);
                return myRegex.IsMatch(text);
            }
            catch (ArgumentNullException)
            {
                // A null pattern or null text makes the regex calls throw ArgumentNullException,
                // which is reported here as no match.
                return false;
            }
        }

        /// <summary>
        /// Converts multiline text to inline by changing all returns to spaces.
        /// </summary>
        public static String Inline(String multiLineText)
        {
            if (String.IsNullOrEmpty(multiLineText))
                return multiLineText;

            Char[] vbLines = new Char[] { '\n', '\r' };

            // Text without any line break is returned as the same instance, with no copy made.
            if (multiLineText.IndexOfAny(vbLines) < 0)
                return multiLineText;

            StringBuilder sb = new StringBuilder(multiLineText);

            // Each character is replaced separately, so "\r\n" becomes two spaces and the length
            // never changes.
            foreach (Char Line in vbLines)
                sb.Replace(Line, ' ');

            return sb.ToString();
        }

        /// <summary>
        /// Returns end of line characters of the current environment used together.
        /// </summary>
        public static String NewParagraph
        {
            get { return Environment.NewLine + Environment.NewLine; }
        }

        /// <summary>
        /// Returns the standard format for entering today's date: yyyy-MM-dd
        /// </summary>
        public static String DateFormat
        {
            get { return "yyyy-MM-dd"; }
        }

        /// <summary>
        /// Returns the current date using the standard date entry format of yyyy-MM-dd.
        /// </summary>
        public static String DateStamp
        {
            get { return DateTime.Now.ToString(DateFormat); }
        }

        /// <summary>
        /// Returns the current time using a military time format: HH:mm:ss.f
        /// </summary>
        public static String TimeStamp
        {
            get { return DateTime.Now.ToString(at_format_time); }
        }

        /// <summary>
        /// Packs parameter array object[] like a list of keyvalue pairs into the syntax key1=value1, key2=value2 etc.
        /// Note: Only single dimensioned arrays are handled.
        /// </summary>
        [DebuggerStepThrough]
        public static String ParamArrayToString(Object[] Info)
        {
            return ParamArrayToString(at_paramarray_delimiter, Info);
        }

        const string at_paramarray_delimiter = ",";
        const string at_format_time = @"HH:mm:ss.f";

        /// <summary>
        /// Packs the values into the string.
        /// </summary>
        /// <param name="delimiter">The value included between each entry.</param>
        /// <param name="info">The data to join.</param>
        /// <returns>The items in info > 1 separated by the delimiter otherwise zero or 1 raw values.</returns>
        [DebuggerStepThrough]
        static String ParamArrayToString(string delimiter, Object[] info)
        {
            if (info == null)
                return string.Empty;

            var items = info.Length;

            if (items < 1)
                return String.Empty;

            if (items == 1)
                return Convert.ToString(info[0]);

            StringBuilder sb = new StringBuilder();
            var i = 0;
            // With an odd leaf count the first value has no label, so it is written on its own and
            // the key=value pairing starts from the next item.
            if (iLog.IsOdd(iLog.LeafCount(info)))
            {
                sb.Append(delimiter + Convert.ToString(info[i]));
                i++;
            }
            string text;
            // The loop index can also be moved ahead by GetDescriptionOrValuePair when it uses two
            // items as a pair.
            for (int item = i; item < items; item++)
            {
                // Item not pair
                var currentItem = info[item];

                // Null goes first because the type checks below call GetType on the item.
                if (currentItem == null)
                    text = zzFormatedValue(currentItem);
                else if (zzIsArrayTypeHandled(currentItem, out text))
                { }
                else if (currentItem.GetType().IsArray)
                    text = ParamArrayToString(delimiter, ((Array)currentItem).Cast<Object>().ToArray());
                else if (item == items - 1)
                {
                    // Just append last item - no name
                    text = zzFormatedValue(currentItem);
                }
                else
                {
                    // The current item is taken as the label and the next item as its value; the
                    // last item never gets here, so index + 1 is always in range.
                    text = GetDescriptionOrValuePair(currentItem, info, ref item);
                }

                sb.Append(delimiter + text);
            }

            // Every entry starts with the delimiter, so the first character is removed; this
            // assumes the delimiter is one character long.
            return sb.Remove(0, 1).ToString();
        }

        /// <summary>
        /// Joins the label with the next item as key=value and moves index past the value. When the
        /// value is an array type that isn't handled, only the label is formatted, and the array is
        /// picked up on the next pass.
        /// </summary>
        private static string GetDescriptionOrValuePair(object currentItem, object[] info, ref int index)
        {
            var valueAfterTheLabel = info[index + 1];
            string text;

            if (valueAfterTheLabel != null && valueAfterTheLabel.GetType().IsArray)
            {
                if (zzIsArrayTypeHandled(valueAfterTheLabel, out text))
                {
                    // It is a description value pair: key=Formated(value)
                    text = Convert.ToString(currentItem) + @"=" + text;
                    // The caller's loop increments again, so the value item is skipped.
                    index = index + 1;  // Used two items
                }
                else
                    text = zzFormatedValue(currentItem);
            }
            else
            {
                // It is a description value pair: key=Formated(value)
                text = Convert.ToString(currentItem) + @"=" + zzFormatedValue(valueAfterTheLabel);
                index = index + 1;  // Used two items
            }

            return text;
        }

        private static bool zzIsArrayTypeHandled(object item, out string thisParam)
        {
            // Only an exact Byte[] counts; other arrays go back to the caller's array handling.
            if (item.GetType() == typeof(Byte[]))
            {
                // Limited to 255, so a large byte array can't make a log line huge.
                thisParam = iCast.ByteArrayToString((Byte[])item, 255);
                return true;
            }

            thisParam = String.Empty;
            return false;
        }

        /// <summary>
        /// Returns the value formatted appropriately for a helpful text log.
        /// </summary>
        private static String zzFormatedValue(Object value)
        {
            if (value == null)
                return "null";

            // Values are quoted with embedded quotes doubled, so a log line can be read back
            // unambiguously.
            return Quote(iLog.TraceKey(value));
        }

        /// <summary>
        /// Quotes the text with the left and right enclosers.
        /// </summary>
        public static string Quote(String Value, string LeftEncloser, string RightEncloser)
        {
            string EscapedEnclosers = EscapeEnclosers(Value, LeftEncloser, RightEncloser);
            return LeftEncloser + EscapedEnclosers + RightEncloser;
        }

        /// <summary>
        /// Escapes the enclosing characters with two in a row.
        /// </summary>
        private static string EscapeEnclosers(String Value, string LeftEncloser, string RightEncloser)
        {
            if (Value == null)
                return Value;

            // Doubling the enclosers, e.g. Value a"b with " gives a""b, is the escaping that
            // UnQuote undoes.
            string Escaped = Value.Replace(LeftEncloser, LeftEncloser + LeftEncloser);

            // With equal enclosers a second Replace would double every one again, so it is done
            // only once.
            if (LeftEncloser != RightEncloser)
                Escaped = Escaped.Replace(RightEncloser, RightEncloser + RightEncloser);

            return Escaped;
        }

      /// <summary>
        /// Quotes a string for embedding literally in script text.
      /// </summary>
        public static string Quote(String Value, string Encloser = @"""")
        {
            // A blank encloser returns the value unchanged, including null.
            if (String.IsNullOrWhiteSpace(Encloser))
                return Value;

            return Quote(Value, Encloser, Encloser);
        }

        /// <summary>
        /// Unquotes a string that was embedded literally in script text with quotes.
        /// </summary>
        public static string UnQuote(String Text)
        {
            return UnQuote(Text, @"""");
        }

        public static string UnQuote(string text, string quoteChar)
        {
            // Empty no change
            if (String.IsNullOrEmpty(text))
                return String.Empty;

            // Not needed state
            if (!text.StartsWith(quoteChar))
                return text;

            // Not needed state
            if (!text.EndsWith(quoteChar))
                return text;

            // Shortest quoted text; Quote + Char + Quote
            var count = text.Length;
            // Text that is only the quotes, e.g. "" or a lone ", gives an empty string. This
            // length check assumes quoteChar is one character.
            if (count < 3)
                return String.Empty;

            // Strip off quotes
            text = text.Substring(1, count - 2);

            // Convert anything escaped down
            return text.Replace(quoteChar + quoteChar, quoteChar);
        }
    }
}
