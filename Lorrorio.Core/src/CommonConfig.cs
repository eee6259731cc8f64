/*
 * Reads and writes named values in the "Config" section through Settings, with overloads for bool,
 * int and string; Get passes the caller's default through to Settings.
 */
using Microsoft.Win32;
using E1 = Lorrorio.Core;

namespace Lorrorio.Core
{
    public class CommonConfig
    {
        static string Key { get;} = @"SOFTWARE\Event 1\Common\Config";
        static string Section { get; } = "Config";


        /// <summary>
        /// Deletes a value directly under Key in the current-user registry hive instead of going
        /// through Settings.
        /// </summary>
        public static void Delete(string name)
        {
            Utility.Reg.DeleteValue(RegistryHive.CurrentUser, Key, name);
        }

        public static bool Get(string name, bool defaultValue)
        {
            return Settings.GetCommon(Section, name, defaultValue);
        }

        public static int Get(string name, int defaultValue)
        {
            return Settings.GetCommon(Section, name, defaultValue);
        }

        public static string Get(string name, string defaultValue)
        {
            return Settings.GetCommon(Section, name, defaultValue);
        }

        public static void Set(string name, bool value)
        {
            Settings.SetCommon(Section, name, value);
        }

        public static void Set(string name, int value)
        {
            Settings.SetCommon(Section, name, value);
        }

        public static void Set(string name, string value)
        {
            Settings.SetCommon(Section, name, value);
        }
    }
}
