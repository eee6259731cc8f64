/*
 * Converts text to an enum value without regard to case. If that fails it retries with every
 * character other than letters, digits and underscore removed. The two-argument form turns a
 * failure into a default value.
 */
namespace Lorrorio.Core.Utility
{
    using System;
    using System.Text.RegularExpressions;

    public static class Enums
    {
        private static Regex IdentifierCharacters
        {
            get
            {
                return StandardRegex.Get("[^a-z_A-Z0-9]");
            }
        }

        public static T ToEnum<T>(string textValue) where T : struct
        {
            T value;
            // Enum.TryParse also accepts numeric text, so "42" succeeds even when no member has
            // that value.
            if (Enum.TryParse<T>(textValue, true, out value))
            {
                return value;
            }

            // Enum.TryParse didn't know what to do with the input - probably has spaces or other non-identifier characters
            var stripped = IdentifierCharacters.Replace(textValue, "");

            // Example: "mapped drive" becomes "mappeddrive" and matches a member MappedDrive,
            // since case is ignored.
            if (Enum.TryParse<T>(stripped, true, out value))
            {
                return value;
            }

            throw new ArgumentException("Could not convert '" + textValue + "' to a valid enum.");
        }

        public static T ToEnum<T>(string textValue, T defaultValue) where T : struct
        {
            // A null textValue fails TryParse, and Regex.Replace then throws
            // ArgumentNullException. That type derives from ArgumentException, so it is caught
            // here and the default is returned.
            try
            {
                return ToEnum<T>(textValue);
            }
            catch (ArgumentException ax)
            {
                // Formatting the trace text is skipped while tracing is off.
                if (State.IsTracing)
                {
                    Log.Trace(ax.Message, "More", string.Format("Returning the default value of {0}", defaultValue));
                }

                return defaultValue;
            }
        }
    }
}
