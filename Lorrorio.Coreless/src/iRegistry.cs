/*
 * Reads, writes, deletes and enumerates registry keys and values through RegistryKey.OpenBaseKey
 * for a chosen hive and view. Reads go through GetValueEx, which opens a read-only subkey and
 * returns the default when the key is missing or an error is logged. Writes open keys with
 * CreateSubKey, so missing keys are created. User settings are looked up in the current user hive,
 * then the machine hive, then, in a 64-bit process, the 32-bit machine view. CommonConfig applies
 * that lookup to the common configuration key but writes only to the current user hive.
 */
using System;
using Microsoft.Win32;

namespace Lorrorio.Coreless
{
  public static class iRegistry
  {
    #region User Settings (all)

    public static string GetUserSetting(string key, string name, string defaultValue)
    {
      // Whatever type is stored comes back in its string form; a null default gives an empty
      // string.
      return Convert.ToString(GetUserSettingImplementation(key, name, defaultValue));
    }

    public static bool GetUserSetting(string key, string name, bool defaultValue)
    {
      // Registry text such as "Yes" or "0" is read by iCast.ToBool, and a stored DWORD is true
      // when non-zero.
      return iCast.ToBool(GetUserSettingImplementation(key, name, defaultValue));
    }

    private static object GetUserSettingImplementation(string key, string name, object defaultValue)
    {
      // Read: hkcu\software
      object value1 = GetValueEx(RegistryView.Default, Microsoft.Win32.RegistryHive.CurrentUser, key, name);
      // Only null moves the lookup on to the next hive, so an empty string that is present still
      // wins.
      if (value1 != null)
        return value1;

      // Read: hklm\software
      value1 = GetValueEx(RegistryView.Default, Microsoft.Win32.RegistryHive.LocalMachine, key, name);
      if (value1 != null)
        return value1;

      // In a 32-bit process the default machine view is already the 32-bit one, so a third read
      // would repeat the second.
      if (!Environment.Is64BitProcess)
        return defaultValue;

      // Read: hklm\software\wow6432node
      return GetValueEx(RegistryView.Registry32, Microsoft.Win32.RegistryHive.LocalMachine, key, name, defaultValue);
    }

    #endregion User Settings (all)

    #region Reg value get / set (all)

    // **************************************************************************
    // Get a registry value
    // **************************************************************************
    public static byte[] GetValue(RegistryHive hive, string key, string valueName, byte[] defaultValue)
    {
      return GetValue(RegistryView.Default, hive, key, valueName, defaultValue);
    }

    public static byte[] GetValue(RegistryView view, RegistryHive hive, string key, string valueName, byte[] defaultValue)
    {
      // The cast throws InvalidCastException when the stored value is not binary data.
      return (byte[])GetValueEx(view, hive, key, valueName, defaultValue);
    }

    public static string GetValue(RegistryHive hive, string key, string valueName, object defaultValue)
    {
      return GetValue(RegistryView.Default, hive, key, valueName, defaultValue);
    }

    public static string GetValue(RegistryView view, RegistryHive hive, string key, string valueName, object defaultValue)
    {
      return Convert.ToString(GetValueEx(view, hive, key, valueName, defaultValue));
    }

    private static object GetValueEx(RegistryView view, RegistryHive hive, string key, string name, object defaultValue = null)
    {
      try
      {
        // The opened subkey is disposed on return. A null key means the path does not exist or
        // could not be opened; zzRegKey has already logged any error.
        using (RegistryKey regKey = zzRegKey(view, hive, key))
        {
          if (regKey == null)
            return defaultValue;

          // RegistryKey.GetValue returns defaultValue itself when the named value does not exist.
          return regKey.GetValue(name, defaultValue);
        }
      }
      catch (Exception exception)
      {
        iLog.Exception(exception, "hive", hive, "key", key, "name", name, "defaultValue", defaultValue);
        return defaultValue;
      }
    }


    // **************************************************************************
    // Sets a registry value
    // **************************************************************************
    public static void SetValue(RegistryHive hive, string key, string valueName, object value)
    {
      SetValue(RegistryView.Default, hive, key, valueName, value);
    }

    public static void SetValue(RegistryView view, RegistryHive hive, string key, string valueName, Object value)
    {
      // CreateSubKey creates every missing key along the path first. RegistryKey.SetValue infers
      // the registry kind from the .NET type, so an int is stored as a DWORD and a bool as the
      // string "True" or "False".
      using (RegistryKey regKey = zzRegKey(view, hive, key, true))
      {
        regKey.SetValue(valueName, value);
      }
    }

    #endregion Reg value get / set (all)

    #region Reg key delete (all)

    public static void DeleteKey(RegistryHive hive, string key)
    {
      using (var hiveKey = zzHiveKey(hive))
      {
        // Passing false makes a missing key a no-op rather than an error; this overload always
        // uses the default view.
        hiveKey.DeleteSubKeyTree(key, false);
      }
    }

    public static void DeleteValue(RegistryHive hive, string key, string valueName)
    {
      DeleteValue(RegistryView.Default, hive, key, valueName);
    }

    public static void DeleteValue(RegistryView view, RegistryHive hive, string key, string valueName)
    {
      using (RegistryKey regKey = zzRegKey(view, hive, key, true))
      {
        // RegistryKey.DeleteValue with one argument raises ArgumentException when the value does
        // not exist.
        regKey.DeleteValue(valueName);
      }
    }

    #endregion Reg key delete (all)

    #region Reg key exploration (all)


    public static string[] GetSubKeyNames(string parentKeyPath)
    {
      // This overload always reads from the current user hive.
      return GetSubKeyNames(RegistryHive.CurrentUser, parentKeyPath);
    }

    public static string[] GetSubKeyNames(RegistryHive hive, string parentKeyPath)
    {
      return GetSubKeyNames(RegistryView.Default, hive, parentKeyPath);
    }

    public static string[] GetSubKeyNames(RegistryView view, RegistryHive hive, string parentKeyPath)
    {
      using (RegistryKey parentKey = zzRegKey(view, hive, parentKeyPath))
      {
        // A missing or unopenable parent key gives an empty array rather than null.
        if (parentKey == null)
          return new string[0];

        return parentKey.GetSubKeyNames();
      }
    }


    public static string[] GetSubKeyValues(RegistryHive hive, string parentKeyPath)
    {
      return GetSubKeyValues(RegistryView.Default, hive, parentKeyPath);
    }

    public static string[] GetSubKeyValues(RegistryView view, RegistryHive hive, string parentKeyPath)
    {
      using (RegistryKey parentKey = zzRegKey(view, hive, parentKeyPath))
      {
        if (parentKey == null)
          return new string[0];

        return parentKey.GetValueNames();
      }
    }


    public static string GetSubKeyValue(RegistryHive hive, string parentKeyPath, string keyPair)
    {
      return GetSubKeyValue(RegistryView.Default, hive, parentKeyPath, keyPair);
    }

    public static string GetSubKeyValue(RegistryView view, RegistryHive hive, string parentKeyPath, string keyPair)
    {
      using (RegistryKey parentKey = zzRegKey(view, hive, parentKeyPath))
      {
        if (parentKey == null)
          return string.Empty;

        // A missing value reads as an empty string; the value is fetched once for the null test
        // and again for conversion.
        return parentKey.GetValue(keyPair) == null ? string.Empty : Convert.ToString(parentKey.GetValue(keyPair));
      }
    }


    public static bool KeyExists(RegistryHive hive, string parentKeyPath)
    {
      return KeyExists(RegistryView.Default, hive, parentKeyPath);
    }

    public static bool KeyExists(RegistryView view, RegistryHive hive, string parentKeyPath)
    {
      // Existence is judged by whether the key opens read-only, so a key that exists but cannot be
      // opened reports false.
      using (RegistryKey parentKey = zzRegKey(view, hive, parentKeyPath))
      {
        if (parentKey == null)
          return false;

        return true;
      }
    }

    #endregion (Reg key exploration)

    #region (Registry Driver Code)

    /// <summary>
    /// Returns a key the caller must dispose, or null after logging any exception. Write access
    /// uses CreateSubKey, which opens or creates the key; read access uses OpenSubKey, which gives
    /// null for a missing key.
    /// </summary>
    private static RegistryKey zzRegKey(RegistryView view, RegistryHive hive, String key, bool writable = false)
    {
      try
      {
        using (var hiveKey = zzHiveKey(view, hive))
        {
          if (writable)
            return hiveKey.CreateSubKey(key);
          else
            return hiveKey.OpenSubKey(key, false);
        }
      }
      catch (Exception exception)
      {
        iLog.Exception(exception, "hive", hive, "writable", writable, "key", key);
        return null;
      }
    }

    private static RegistryKey zzHiveKey(RegistryHive hive)
    {
      return zzHiveKey(RegistryView.Default, hive);
    }

    private static RegistryKey zzHiveKey(RegistryView view, RegistryHive hive)
    {
      return RegistryKey.OpenBaseKey(hive, view);
    }

    #endregion (Registry Driver Code)

    public static class CommonConfig
    {
      public static bool Get(string name, bool defaultValue)
      {
        // Reads back the "True" or "False" string that SetValue stores for a bool.
        return iCast.ToBool(iRegistry.CommonConfig.GetCommon(name, defaultValue));
      }

      public static int Get(string name, int defaultValue)
      {
        // A stored DWORD converts directly, but text that is not an integer gives 0 rather than
        // defaultValue.
        return iCast.ToInt(iRegistry.CommonConfig.GetCommon(name, defaultValue));
      }

      public static string Get(string name, string defaultValue)
      {
        return Convert.ToString(iRegistry.CommonConfig.GetCommon(name, defaultValue));
      }

      private static object GetCommon(string name, object defaultValue)
      {
        // Uses the same user-then-machine lookup as GetUserSetting, under the common configuration
        // key.
        return iRegistry.GetUserSettingImplementation(iRegKey.CommonConfig, name, defaultValue);
      }

      public static void Set(string name, bool value)
      {
        iRegistry.CommonConfig.SetCommon(name, value);
      }

      public static void Set(string name, int value)
      {
        iRegistry.CommonConfig.SetCommon(name, value);
      }

      public static void Set(string name, string value)
      {
        iRegistry.CommonConfig.SetCommon(name, value);
      }

      /// <summary>
      /// Writes never touch the machine hive, so once written, the user value shadows any
      /// machine-wide value of that name on later reads.
      /// </summary>
      private static void SetCommon(string name, object value)
      {
        // Write/read: hkcu
        iRegistry.SetValue(RegistryHive.CurrentUser, iRegKey.CommonConfig, name, value);
      }
    }
  }
}
