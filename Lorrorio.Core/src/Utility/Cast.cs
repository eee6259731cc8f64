using System;
using System.Collections.Generic;

namespace Lorrorio.Core.Utility
{
    /// <summary>
    /// Cast functions provide replacements for the standard .NET conversion methods which can return null
    /// values. This provides an alternative to the need to use nullable types.
    /// </summary>
    public static class Cast
    {
        /// <summary>
        /// Converts Byte Array to a String
        /// </summary>
        /// <param name="byteArray"></param>
        /// <returns></returns>
        public static string ByteArrayToString(byte[] byteArray)
        {
            // Throws NullReferenceException on a null array, because Length is read before any
            // delegation.
            return ByteArrayToString(byteArray, byteArray.Length);
        }
        public static string ByteArrayToString(byte[] byteArray, int maxElements)
        {
            return Coreless.iCast.ByteArrayToString(byteArray, maxElements);
        }
        /// <summary>
        /// Converts an object to a boolean
        /// </summary>
        /// <param name="value"></param>
        /// <returns></returns>
        public static bool ToBool(object value)
        {
            return Coreless.iCast.ToBool(value);
        }

        /// <summary>
        /// Only Success counts as true; Cancel and Fail both give false.
        /// </summary>
        public static bool ToBool(ReturnCode rc)
        {
            return rc == ReturnCode.Success;
        }

        public static T ToEnum<T>(object Value, T Default) where T : struct, IComparable, IConvertible, IFormattable
        {
            return Coreless.iCast.ToEnum(Value, Default);
        }

        public static T ToEnum<T>(object Value) where T : struct, IComparable, IConvertible, IFormattable
        {
            return Coreless.iCast.ToEnum<T>(Value);
        }

        public static object ToNumber(object value)
        {
            return Coreless.iCast.ToNumber(value);
        }
        /// <summary>
        /// Converts a process return code to a valid integer exit code
        /// </summary>
        /// <param name="returnCode"></param>
        /// <returns></returns>
        public static int ToExitCode(ReturnCode returnCode)
        {
            // Only Success and Cancel get dedicated codes; every other return code collapses to
            // -1, which ToReturnCode reads back as Fail.
            switch (returnCode)
            {
                case ReturnCode.Success:
                    return 0;
                case ReturnCode.Cancel:
                    return 2;
                default:
                    return -1;
            }
        }

        /// <summary>
        /// Converts an exit code to a valid return code
        /// </summary>
        /// <param name="exitCode"></param>
        /// <returns></returns>
        public static ReturnCode ToReturnCode(int exitCode)
        {
            // Exit code 1 maps to Success as well as 0, so ToExitCode and ToReturnCode do not
            // round-trip: Success becomes 0, and only 0 and 1 come back as Success.
            switch (exitCode)
            {
                case 0:
                    return ReturnCode.Success;
                case 2:
                    return ReturnCode.Cancel;
                case 1:
                    return ReturnCode.Success;
                default:
                    return ReturnCode.Fail;
            }
        }

        public static IEnumerable<string> ToIEnumerable(string Text)
        {
            // The single string is wrapped in a one-element array, so a null Text yields a
            // sequence holding one null rather than an empty sequence.
            return Coreless.iCast.ToIEnumerable(new string[] { Text });
        }

        /// <summary>
        /// Converts a value to a Number, null values are treated as 0
        /// </summary>
        /// <param name="Value"></param>
        /// <returns></returns>
        public static int ToInt(object Value)
        {
            return Coreless.iCast.ToInt(Value);
        }

        public static decimal ToDecimal(object Value)
        {
            return Coreless.iCast.ToDecimal(Value);
        }

        /// <summary>
        /// Converts a value to a Double, null values are treated as 0
        /// </summary>
        /// <param name="Value"></param>
        /// <returns></returns>
        public static double ToDouble(object Value)
        {
            return Coreless.iCast.ToDouble(Value);
        }

        /// <summary>
        /// Converts an object to a Date in which null values are treated as DateTime.MinValue
        /// </summary>
        /// <param name="Value"></param>
        /// <returns></returns>
        public static DateTime ToDate(object Value)
        {
            return Coreless.iCast.ToDate(Value);
        }

        /// <summary>
        /// Attempts to return a nullable date representation of an object. No exceptions thrown.
        /// </summary>
        /// <param name="Value"></param>
        /// <param name="Date"></param>
        /// <returns></returns>
        public static ReturnCode TryParseNullableDate(object Value, out DateTime? Date)
        {
            if (!Coreless.iCast.TryParseNullableDate(Value, out Date))
            {
                return ReturnCode.Fail;
            }
            return ReturnCode.Success;
        }

        /// <summary>
        /// Converts a variety of date types to one which can be injected into the database
        /// </summary>
        /// <param name="value"></param>
        /// <returns></returns>
        public static object ToDbDate(object value)
        {
            // The attempts run in order: a real DateTime, then a string parse of the value's text,
            // then the nullable-date helper. Whatever still fails becomes MinValue.
            DateTime? d;
            if (value is DateTime)
            {
                d = Convert.ToDateTime(value);
            }
            else if (DateTime.TryParse(Convert.ToString(value), out DateTime t))
            {
                d = t;
            }
            else if (TryParseNullableDate(value, out d) != ReturnCode.Success)
            {
                d = DateTime.MinValue;
            }

            // MinValue stands for "no date", so both an unparseable value and an actual MinValue
            // come back as null for the database.
            if (d == DateTime.MinValue)
            {
                return null;
            }
            else
            {
                return d;
            }
        }
    }
}
