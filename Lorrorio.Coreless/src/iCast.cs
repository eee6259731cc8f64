/*
 * Converts arbitrary values to bool, enum, number, int, decimal, double and DateTime, returning a
 * fallback value instead of throwing. Most converters first try the matching System.Convert call.
 * On any exception they either return a default or pass the value's string form to a private
 * string overload. Date conversion runs in stages: a DateTime passes through, then the
 * culture-aware built-in parser runs, then a reformatting step either appends the current year to
 * partial delimited text or rebuilds digit-only text as day-month-year for an exact parse. A byte
 * array formatter produces short text for debugging.
 */
using System;
using System.Collections.Generic;
using System.Globalization;
using System.Text;

namespace Lorrorio.Coreless
{
  public static class iCast
  {
    /// <summary>
    /// Formats at most maxElements bytes as space-separated decimals in braces. For example,
    /// {1,2,3} with maxElements 2 gives "{1 2}". Null, empty and non-positive limits give "{null}",
    /// "{Empty}" and "{Skipped}".
    /// </summary>
    public static string ByteArrayToString(byte[] byteArray, int maxElements)
    {
      StringBuilder s = new StringBuilder();
      if (byteArray == null)
      {
        s.Append("null");
      }
      else
      {
        int length = byteArray.Length;
        int elementsToProcess = Math.Min(maxElements, length);
        // Emptiness is tested before the limit, so an empty array reports Empty even when
        // maxElements is zero.
        if (length == 0)
          s.Append("Empty");
        else if (maxElements < 1)
          s.Append("Skipped");
        else if (elementsToProcess == 1)
          s.Append(byteArray[0]);
        else
          zzAppendBytes(s, byteArray, elementsToProcess);
      }
      return "{" + s.ToString() + "}";
    }

    /// <summary>
    /// Writes the first elementsToProcess-1 bytes, each followed by a space, then the last byte
    /// alone, so there is no trailing space; the caller only comes here with two or more elements.
    /// </summary>
    private static void zzAppendBytes(StringBuilder s, byte[] byteArray, int elementsToProcess)
    {
      int i = 0;
      try
      {
        int stop = elementsToProcess - 1;
        for (i = 0; i < stop; i++)
        {
          s.Append(byteArray[i]);
          s.Append(" ");
        }
        s.Append(byteArray[stop]);
      }
      catch (IndexOutOfRangeException)
      {
        // Fall through
      }
    }

    // **************************************************************************
    // Convert a Big Box value (e.g., "Yes", "No", "1", "0") to a boolean
    // **************************************************************************
    public static bool ToBool(object Value)
    {
      // Convert.ToBoolean handles bool, numeric types (non-zero is true) and the strings True and
      // False. Anything else, such as "Yes", throws and falls back to the string rules below; null
      // gives false here.
      try
      {
        return Convert.ToBoolean(Value); // Might get exception here
      }
      catch
      {
        // Convert.ToString returns a string, so this call binds to the private string overload and
        // does not recurse into this method.
        return ToBool(Convert.ToString(Value));
      }
    }


    /// <summary>
    /// After trimming, every non-blank value is true except False, 0 and No, each compared through
    /// iStr.IsEqual. For example, " No " gives false, "Y" gives true and blank gives false.
    /// </summary>
    private static bool ToBool(string value)
    {
      if (string.IsNullOrWhiteSpace(value))
      {
        return false;
      }

      value = value.Trim();

      if (iStr.IsEqual(value, "False"))
      {
        return false;
      }
      if (iStr.IsEqual(value, "0"))
      {
        return false;
      }
      if (iStr.IsEqual(value, "No"))
      {
        return false;
      }

      return true;
    }

    // **************************************************************************
    // Convert value to enum
    // **************************************************************************
    public static T ToEnum<T>(object Value) where T : struct, IComparable, IConvertible, IFormattable
    {
      // The generic constraints still admit non-enum structs such as int, so the enum check has to
      // happen at run time.
      if (!typeof(T).IsEnum)
      {
        throw new ArgumentException("T must be an enumerated type");
      }
      // Parsing ignores case and accepts names or numeric text. A null Value throws here, and the
      // defaulting overload turns that into Default.
      return (T)Enum.Parse(typeof(T), Value.ToString(), true);
    }

    // **************************************************************************
    // Convert value to enum
    // **************************************************************************
    public static T ToEnum<T>(object Value, T Default) where T : struct, IComparable, IConvertible, IFormattable
    {
      // Any failure, including an ArgumentException for a non-enum T or an unknown name, yields
      // Default.
      try
      {
        return ToEnum<T>(Value);
      }
      catch
      {
        return Default;
      }
    }

    // **************************************************************************
    // Convert to a numeric type (surpresses dollar signs and commas)
    // **************************************************************************
    public static object ToNumber(object value)
    {
      // Convert.ToString turns null into an empty string, so a null value ends as 0.
      return ToNumber(Convert.ToString(value));
    }

    /// <summary>
    /// Strips dollar, percent and comma characters, then parses with the current culture. For
    /// example, "$1,234.50" gives 1234.5 as a boxed double, but unparsable text gives a boxed int
    /// 0, so the boxed type varies. In a culture whose decimal mark is a comma, "1,5" becomes 15.
    /// </summary>
    private static object ToNumber(string value)
    {
      value = value.Replace("$", "");
      value = value.Replace("%", "");
      value = value.Replace(",", "");

      double dbl;
      if (double.TryParse(value, out dbl))
        return dbl;

      return 0;
    }

    // **************************************************************************
    // Convert params array to IEnumerable<T>
    // **************************************************************************
    public static IEnumerable<T> ToIEnumerable<T>(params T[] items)
    {
      // Copies the items into a new list, so later changes to a passed-in array do not appear in
      // the result.
      List<T> list = new List<T>(items.Length);
      foreach (T item in items)
        list.Add(item);
      return list;
    }

    // **************************************************************************
    // Convert value to Integer
    // **************************************************************************
    public static int ToInt(object value)
    {
      return ToInt(value, 0);
    }

    // **************************************************************************
    // Convert value to Integer
    // **************************************************************************
    public static int ToInt(object value, int defaultValue)
    {
      // Convert.ToInt32 rounds fractional numbers to the nearest even integer (2.5 gives 2) and
      // returns 0 for null. It throws on text such as "2.5" or on overflow, and either case yields
      // defaultValue.
      try
      {
        return Convert.ToInt32(value);
      }
      catch
      {
        return defaultValue;
      }
    }

    // **************************************************************************
    // Convert to a decimal value
    // **************************************************************************
    public static Decimal ToDecimal(object Value)
    {
      // Null converts to 0 without an exception, and text is parsed with the current culture; any
      // other failure also gives 0.
      try
      {
        return Convert.ToDecimal(Value);
      }
      catch // string of length 0 causes an exception
      {
        return 0.00M;
      }
    }

    // **************************************************************************
    // Convert to a double type value
    // **************************************************************************
    public static Double ToDouble(object Value)
    {
      try
      {
        return Convert.ToDouble(Value);
      }
      catch // string of length 0 causes an exception
      {
        return 0.00;
      }
    }

    // **************************************************************************
    // Convert to DateTime
    // **************************************************************************
    public static DateTime ToDate(object Value)
    {
      if (Value is DateTime)  // already a date value; just convert
        return Convert.ToDateTime(Value);

      // An easy way: first, try .NET built-in date parser
      DateTime date;
      if (DateTime.TryParse(Convert.ToString(Value), out date))
      {
        return date;
      }

      // A more complex way: if built-in parser fails, try our own parser
      DateTime? nullableDate;
      if (TryParseNullableDate(Value, out nullableDate))
      {
        return nullableDate.Value;
      }
      else
      {
        // Input that no stage can parse yields the current local time rather than an error;
        // TryParseNullableDate reports such a failure instead.
        return DateTime.Now;
      }
    }

    /// <summary>
    /// Repeats ToDate's pass-through and built-in parse so it can be called on its own. Blank
    /// input, including null, returns false with a null result.
    /// </summary>
    public static bool TryParseNullableDate(object Value, out DateTime? nullableDate)
    {
      if (string.IsNullOrWhiteSpace(Convert.ToString(Value)))
      {
        nullableDate = null;
        return false;
      }

      if (Value is DateTime)  // already a date value; just convert
      {
        nullableDate = Convert.ToDateTime(Value);
        return true;
      }
      DateTime date;

      // An easy way: first, try .NET built-in date parser
      if (DateTime.TryParse(Convert.ToString(Value), out date))
      {
        nullableDate = date;
        return true;
      }

      // A more complex way: if built-in parser fails, try to reformat it with delimiters
      string date1 = Convert.ToString(Value);
      // A slash, backslash or hyphen anywhere selects the delimited path; text without one goes to
      // the fixed-length layouts.
      bool delimited = date1.IndexOfAny(new char[] { '/', '\\', '-' }) > -1;
      string format1 = delimited ? zCnvDateDelimited(date1) : zCnvDateNonDelimited(date1);
      try
      {
        // Delimited text is parsed with the current culture. Rebuilt digit text is parsed exactly
        // as dd-MM-yyyy in the invariant culture, so "1234" is read as day 01, month 02, year
        // 2034.
        if (delimited ? DateTime.TryParse(format1, out date) : DateTime.TryParseExact(format1, "dd-MM-yyyy", CultureInfo.InvariantCulture, DateTimeStyles.None, out date))
        {
          nullableDate = date;
          return true;
        }
        else
        {
          nullableDate = null;
          return false;
        }
      }
      catch
      {
        nullableDate = null;
        return false;
      }
    }

    /// <summary>
    /// Appends a hyphen and the current year when the text holds exactly one delimiter, so "3/14"
    /// becomes "3/14-" followed by the year. With two or more delimiters it returns an empty
    /// string, which the later parse rejects. The caller only passes text containing a delimiter,
    /// so firstBreak is never -1.
    /// </summary>
    private static string zCnvDateDelimited(string date)
    {
      // See if only month and day are used
      string sampleDate = string.Empty;
      int firstBreak = date.IndexOfAny(new char[] { '/', '\\', '-' });
      if (date.Substring(firstBreak + 1).IndexOfAny(new char[] { '/', '\\', '-' }) < 0)
        sampleDate = date + "-" + DateTime.Now.Year;
      return sampleDate;
    }

    /// <summary>
    /// Rebuilds text of length 2 to 8 as dd-MM-yyyy, taking the day first, padding single-digit
    /// parts with 0 and widening short years with a 20 or 200 prefix. Other lengths are returned
    /// unchanged and then fail the exact parse because they contain no hyphens.
    /// </summary>
    private static string zCnvDateNonDelimited(string date)
    {
      int dateLen = date.Length;
      switch (dateLen)
      {
        // Form where day and month parts are single-digit; no year, assume current year
        //   trap for exceptions
        case 2:
          // For example, "35" gives "03-05-" followed by the current year; the second character
          // becomes the month.
          string day0 = "0" + date.Substring(0, 1);
          string month0 = "0" + date.Substring(date.Length - 1);
          string year0 = DateTime.Now.Year.ToString();
          string ddmmyyyy0 = day0 + '-' + month0 + '-' + year0;
          return ddmmyyyy0;

        // Form "d-m-y"
        case 3:
          {
            // For example, "357" gives "03-05-2007": one digit each for day, month and year.
            string day = "0" + date.Substring(0, 1);
            string month = "0" + date.Substring(1, 1);
            string year = "200" + date.Substring(date.Length - 1);
            string ddmmyyyy = day + '-' + month + '-' + year;
            return ddmmyyyy;
          }
        // Form "d-m-yy" or "dm-yy"
        case 4:
          {
            // For example, "1234" gives "01-02-2034"; the year comes from the last two characters.
            string day = "0" + date.Substring(0, 1);
            string month = "0" + date.Substring(1, 1);
            string year = "20" + date.Substring(date.Length - 2);
            string ddmmyyyy = day + '-' + month + '-' + year;
            return ddmmyyyy;
          }
        // Form "d-mm-yy" or "dmm-yy"
        case 5:
          {
            // For example, "11299" gives "01-12-2099": one day digit and two month digits.
            string day = "0" + date.Substring(0, 1);
            string month = date.Substring(1, 2);
            string year = "20" + date.Substring(date.Length - 2);
            string ddmmyyyy = day + '-' + month + '-' + year;
            return ddmmyyyy;
          }
        // Form "dd-mm-yy" or "ddmm-yy"
        case 6:
          {
            // Example: "140322" gives "14-03-2022". The result is parsed as day-month-year
            // regardless of the machine's locale.
            string day = date.Substring(0, 2);
            string month = date.Substring(2, 2);
            string year = "20" + date.Substring(date.Length - 2);
            string ddmmyyyy = day + '-' + month + '-' + year;
            return ddmmyyyy;
          }
        // Form "d-mm-yyyy"
        case 7:
          {
            // For example, "1122099" gives "01-12-2099", with the year taken from the last four
            // characters.
            string day = "0" + date.Substring(0, 1);
            string month = date.Substring(1, 2);
            string year = date.Substring(date.Length - 4);
            string ddmmyyyy = day + '-' + month + '-' + year;
            return ddmmyyyy;
          }
        // Form "dd-mm-yyyy"
        case 8:
          {
            // For example, "11122099" gives "11-12-2099"; no padding is needed at this length.
            string day = date.Substring(0, 2);
            string month = date.Substring(2, 2);
            string year = date.Substring(date.Length - 4);
            string ddmmyyyy = day + '-' + month + '-' + year;
            return ddmmyyyy;
          }
        // All other lengths fall straight through.
        default:
          return date;
      }
    }
  }
}
