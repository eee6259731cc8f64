/*
 * Reads, writes and deletes registry data in the 32-bit view of a given hive, opening a fresh base
 * key for each call and disposing every opened key after its single operation. Read methods return
 * the caller's default, an empty string or an empty array when the key is missing, while write
 * paths open the key writable through the same helper.
 */
using System;
using Microsoft.Win32;

namespace Coreless
{
    static class iRegistry
    {
        public static T GetValue<T>(RegistryHive hive, string key, string valueName, T defaultValue)
        {
            using (var tempKey = zzRegKey(hive, key))
            {
                if (tempKey == null)
                {
                    return defaultValue;
                }
                var value = tempKey.GetValue(valueName, defaultValue);

                // The stored value keeps its registry type, so a DWORD comes back as an int and
                // asking for T as string throws InvalidCastException.
                return (T)value;
            }
        }

        public static string GetValue(RegistryHive hive, string key, string valueName,
            object defaultValue)
        {
            using (var tempKey = zzRegKey(hive, key))
            {
                if (tempKey == null)
                {
                    return Convert.ToString(defaultValue);
                }
                var value = tempKey.GetValue(valueName, defaultValue);

                return Convert.ToString(value);
            }
        }

        public static void SetValue(RegistryHive hive, string key, string valueName, object value)
        {
            using (var tempKey = zzRegKey(hive, key, true))
            {
                // Opening writable creates the key first when it is absent.
                tempKey.SetValue(valueName, value);
            }
        }

        public static void DeleteKey(RegistryHive hive, string key)
        {
            using (var tempKey = zzHiveKey(hive))
            {
                // Passing false makes a missing subkey a no-op instead of an exception.
                tempKey.DeleteSubKeyTree(key, false);
            }
        }

        public static void DeleteValue(RegistryHive hive, string key, string valueName)
        {
            using (var tempKey = zzRegKey(hive, key, true))
            {
                tempKey.DeleteValue(valueName);
            }
        }

        public static string[] GetSubKeyNames(RegistryHive hive, string parentKeyPath)
        {
            using (var tempKey = zzRegKey(hive, parentKeyPath))
            {
                // A missing key yields an empty array rather than null, so callers can loop
                // without checking.
                return tempKey == null ? new string[0] : tempKey.GetSubKeyNames();
            }
        }
        
        public static string[] GetSubKeyValues(RegistryHive hive, string parentKeyPath)
        {
            using (var tempKey = zzRegKey(hive, parentKeyPath))
            {
                return tempKey == null ? new string[0] : tempKey.GetValueNames();
            }
        }
        
        public static string GetSubKeyValue(RegistryHive hive, string parentKeyPath, string keyPair)
        {
            using (var tempKey = zzRegKey(hive, parentKeyPath))
            {
                if (tempKey == null)
                {
                    return string.Empty;
                }
                return tempKey.GetValue(keyPair) == null ? string.Empty : Convert.ToString(tempKey.GetValue(keyPair));
            }
        }

        public static bool KeyExists(RegistryHive hive, string parentKeyPath)
        {
            using (var tempKey = zzRegKey(hive, parentKeyPath))
            {
                return tempKey != null;
            }
        }

        private static RegistryKey zzRegKey(RegistryHive hive, string key, bool writable = false)
        {
            using (var hiveKey = zzHiveKey(hive))
            {
                // The returned subkey is its own handle and stays valid after the hive key is
                // disposed; callers wrap it in using.
                return writable ? hiveKey.CreateSubKey(key) : hiveKey.OpenSubKey(key, false);
            }
        }
        
        private static RegistryKey zzHiveKey(RegistryHive hive)
        {
            // Registry32 keeps 64-bit processes reading the same redirected WOW6432Node paths a
            // 32-bit process would see.
            return RegistryKey.OpenBaseKey(hive, RegistryView.Registry32);
        }
    }
}
