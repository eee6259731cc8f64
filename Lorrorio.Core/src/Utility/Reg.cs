using Lorrorio.Coreless;
using Microsoft.Win32;
using RegistryHive = Microsoft.Win32.RegistryHive;

namespace Lorrorio.Core.Utility
{
    /// <summary>
    /// Provides wrapper methods to trace basic registry access
    /// </summary>
    /// <remarks>
    /// Used to access registry values without invoking a reference to the
    /// Microsoft.Win32 Library. You probably should not be using this
    /// if you are doing database administration, but it is very useful
    /// for accessing common parameters and storing default values
    /// </remarks>
    public static class Reg
    {
        public static string MakeKey(params object[] pathParts)
        {
            // Builds a key path by joining the parts given.
            return iRegKey.Make(pathParts);
        }

        /// <summary>
        /// Gets a value from the registry, leaving the value out to return "", defaults
        /// are not supported.
        /// </summary>
        /// <param name="Hive">The specified hive, e.g. HKEY_LOCAL_MACHINE</param>
        /// <param name="Key">The Subkey to use</param>
        /// <param name="ValueName">The value to store in the setting. If left blank, the system will store the default entry</param>
        /// <remarks></remarks>
        public static byte[] GetValue(RegistryHive hive, string key, string valueName, byte[] defaultValue)
        {
            // This overload returns raw bytes, for binary values.
            return Coreless.iRegistry.GetValue(hive, key, valueName, defaultValue);

        }

        #region Read Methods
        public static string GetValue(RegistryHive hive, string key)
        {
            // An empty value name addresses the key's default value.
            return GetValue(hive, key, "");
        }
        public static string GetValue(RegistryHive hive, string key, string valueName)
        {
            return GetValue(hive, key, valueName, "");
        }
        /// <summary>
        /// Gets a value from the registry, leaving the value out to return "", defaults
        /// are not supported.
        /// </summary>
        /// <param name="Hive">The specified hive, e.g. HKEY_LOCAL_MACHINE</param>
        /// <param name="Key">The Subkey to use</param>
        /// <param name="SubKey">The setting value name used to set in the subkey</param>
        /// <remarks></remarks>
        public static string GetValue(RegistryHive hive, string key, string valueName, object defaultValue)
        {
            // The default value applies when the value is missing; the result is always a string.
            return Coreless.iRegistry.GetValue(hive, key, valueName, defaultValue);
        }
        #endregion

        #region Write Methods
        public static void SetValue(RegistryHive hive, string key, object value)
        {
            // An empty value name writes the key's default entry.
            SetValue(hive, key, "", value);
        }
        /// <summary>
        /// Sets a value in the registry, with an optional subkey to store semi-permanent data
        /// </summary>
        /// <param name="Hive">The specified hive, e.g. HKEY_LOCAL_MACHINE</param>
        /// <param name="Key">The Subkey to use</param>
        /// <param name="SubKey">The setting value name used to set in the subkey</param>
        /// <param name="Value">The value to store in the setting. If left blank, the system will store the default entry</param>
        /// <remarks></remarks>
        public static void SetValue(RegistryHive hive, string key, string valueName, object value)
        {
            Coreless.iRegistry.SetValue(hive, key, valueName, value);
        }
        #endregion

        public static void DeleteKey(string key)
        {
            // This overload always works under HKEY_CURRENT_USER.
            Coreless.iRegistry.DeleteKey(RegistryHive.CurrentUser, key);
        }

        public static void DeleteKey(RegistryHive hive, string key)
        {
            iRegistry.DeleteKey(hive, key);
        }

        public static void DeleteValue(RegistryHive hive, string key, string valueName)
        {
            iRegistry.DeleteValue(hive, key, valueName);
        }
    }
}
