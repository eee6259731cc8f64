/*
 * Reads and writes named values under current-user registry keys, with one key path fixed per
 * instance and static helpers for the common sections. zzWrite turns values into registry forms,
 * and zzConvert reads them back. zzConvert falls back to the caller's default when a value is
 * absent or will not convert.
 */
using System;
using Microsoft.Win32;
using Lorrorio.Coreless;

namespace Lorrorio.Core
{
    /// <summary>
    /// Settings kept in the current user's registry under SOFTWARE\Event 1: a group of named values
    /// per owner, and common sections shared by all programs under SOFTWARE\Event 1\Common.
    /// </summary>
    public class Settings
    {
        readonly string mKey;

        public Settings(string owner, string group, bool isCommon = false)
        {
            mKey = isCommon ? iRegKey.Make(iRegKey.Common, owner, group) : iRegKey.Make(iRegKey.Root, owner, group);
        }

        /// <summary>
        /// Passes appFamily to iRegKey.Make as an extra part before owner and group.
        /// </summary>
        public Settings(string appFamily, string owner, string group)
        {
            mKey = iRegKey.Make(iRegKey.Root, appFamily, owner, group);
        }

        public string Get(string name) { return Get(name, ""); }
        public string Get(string name, string defaultValue) { return Get<string>(name, defaultValue); }
        public int Get(string name, int defaultValue) { return Get<int>(name, defaultValue); }
        public bool Get(string name, bool defaultValue) { return Get<bool>(name, defaultValue); }

        public T Get<T>(string name, T defaultValue)
        {
            return zzConvert(zzRead(mKey, name), defaultValue);
        }

        public void Set(string name, string value) { zzWrite(mKey, name, value); }
        public void Set(string name, int value) { zzWrite(mKey, name, value); }
        public void Set(string name, bool value) { zzWrite(mKey, name, value); }

        public static T GetCommon<T>(string section, string name, T defaultValue)
        {
            return zzConvert(zzRead(iRegKey.Make(iRegKey.Common, section), name), defaultValue);
        }

        public static void SetCommon<T>(string section, string name, T value)
        {
            zzWrite(iRegKey.Make(iRegKey.Common, section), name, value);
        }

        /// <summary>
        /// Returns null when the key is missing, since OpenSubKey then gives null, or when the name
        /// is not in the key.
        /// </summary>
        static object zzRead(string key, string name)
        {
            using (var k = Registry.CurrentUser.OpenSubKey(key))
                return k?.GetValue(name);
        }

        static void zzWrite(string key, string name, object value)
        {
            // A DateTime is stored as a round-trip "o" string, a bool as "True" or "False", and
            // null as ""; other values, such as int, go to SetValue unchanged.
            if (value is DateTime) value = ((DateTime)value).ToString("o");
            else if (value is bool) value = value.ToString();
            else if (value == null) value = "";
            using (var k = Registry.CurrentUser.CreateSubKey(key))
                k.SetValue(name, value);
        }

        static T zzConvert<T>(object stored, T defaultValue)
        {
            if (stored == null) return defaultValue;
            try
            {
                var type = typeof(T);
                // Enum names are matched ignoring case, and numeric text parses too. A DateTime
                // keeps the Kind that the "o" form wrote.
                if (type.IsEnum) return (T)Enum.Parse(type, Convert.ToString(stored), true);
                if (type == typeof(DateTime))
                    return (T)(object)DateTime.Parse(Convert.ToString(stored), null, System.Globalization.DateTimeStyles.RoundtripKind);
                // Other types go through Convert.ChangeType, e.g. a stored "True" becomes a bool.
                // A failure, such as "abc" read as int, returns the default.
                return (T)Convert.ChangeType(stored, type);
            }
            catch (FormatException) { return defaultValue; }
            catch (ArgumentException) { return defaultValue; }
            catch (InvalidCastException) { return defaultValue; }
            catch (OverflowException) { return defaultValue; }
        }
    }
}
