using System;

namespace Lorrorio.Core.Utility
{
    public static class General
    {
        #region EnforceBounds

        /// <summary>
        /// Ensures that the value which can be interpreted as an integer remains within boundaries.
        /// </summary>
        /// <param name="Min">The minimum constraint</param>
        /// <param name="Max">The maximum constraint</param>
        /// <param name="Value">The value to evaluate ad return (supports numbers and strings)</param>
        /// <param name="Default">The default returned if the value is non-numeric</param>
        /// <param name="Roll">If set to true, values beyond the bounds are set to the opposite limit. If set to false, values are set to the maximum in which they exceed bounds.</param>
        /// <returns></returns>
        public static int EnforceBounds(int Min, int Max, object Value, int Default, bool Roll = false)
        {
            // Default must already lie within the bounds, so the value returned on non-numeric
            // input never breaks them.
            if ((Default < Min) || (Default > Max))
            {
                throw new ArgumentOutOfRangeException("Default", "Default must be between Min and Max");
            }

            if (Value == null)
            {
                return Default;
            }

            int parsedValue;
            // Only whole-number text parses; "3.7" or an out-of-range number falls back to Default
            // rather than being clamped.
            if (!int.TryParse(Value.ToString(), out parsedValue))
            {
                return Default;
            }

            return EnforceBounds(Min, Max, parsedValue, Roll);
        }

        public static int EnforceBounds(int Min, int Max, int Value, bool Roll = false)
        {
            if (Min > Max)
            {
                throw new ArgumentOutOfRangeException("Min", "Min cannot exceed Max");
            }

            // With Roll set, a value below Min jumps to Max and one above Max jumps to Min.
            // Example: Min 1, Max 10, Value 12 gives 1.
            if (Value < Min)
            {
                // Value is outside of lower bounds
                if (!Roll)
                {
                    // According to specifications, ensure the value is set to the minimum
                    return Min;
                }
                else
                {
                    // According to specifications, set to the upper band
                    return Max;
                }
            }
            else if (Value > Max)
            {
                // Value is outside of upper bound
                if (!Roll)
                {
                    // According to specifications, ensure the value is set to the maximum
                    return Max;
                }
                else
                {
                    // According to specifications set to the bottom
                    return Min;
                }
            }
            else
            {
                // No enforcement needed
                return Value;
            }
        }

        #endregion

        public static bool IsInteger(object numericValue)
        {
            try
            {
                Int64 result = System.Convert.ToInt64(numericValue);
                // Example: 3.5 converts to Int64 4 with banker's rounding, which does not equal
                // 3.5, so false. 4.0 gives true. Anything unconvertible is caught as false.
                return result == System.Convert.ToDouble(numericValue);
            }
            catch (Exception exc)
            {
                return false;
            }

        }

        public static int Match(object Value, params object[] ValueList)
        {
            if (ValueList == null)
            {
                return -1;
            }

            for (int i = 0; i <= ValueList.GetUpperBound(0); i++)
            {
                if (Str.IsEqual(Value, ValueList[i]))
                {
                    // The result is 1-based, with -1 meaning no match, so 0 is never returned.
                    return i + 1;
                }
            }
            return -1;
        }

        public static bool Not(bool expression)
        {
            return !expression;
        }
    }
}
