/*
 * Checks the local machine's registry for one specific ODBC driver. IsInstalled needs the driver
 * listed as Installed, both its driver and setup file paths present on disk, and its screen
 * directory value equal to the given system directory plus a SCREEN folder. Version repeats the
 * first two checks for the driver file alone and returns that file's version info, or null when
 * the driver is not listed or its file is missing.
 */
using System;
using System.Diagnostics;
using System.IO;
using Microsoft.Win32;
using Lorrorio.Core.Utility;

namespace Lorrorio.Paris
{
    public class cODBC
    {
        public enum epdDictionaryMode
        {
            dmNormalNames = 1,
            dmInternalNames = 2
        }
        
        public static bool IsInstalled(string systemDirectory)
        {
            string strKeyValue = Reg.GetValue(RegistryHive.LocalMachine, "Software\\ODBC\\ODBCINST.INI\\ODBC Drivers", "Timberline Data");
            if (Str.IsNotEqual(strKeyValue, "Installed"))
                return false;

            // check the file locations
            strKeyValue = Reg.GetValue(RegistryHive.LocalMachine, "Software\\ODBC\\ODBCINST.INI\\Timberline Data", "Driver");
            string lsSetupFileLocation = Reg.GetValue(RegistryHive.LocalMachine, "Software\\ODBC\\ODBCINST.INI\\Timberline Data", "Setup");
            // The non-short-circuit | checks both paths even when the first is already missing;
            // either missing file means not installed.
            if (File.Exists(strKeyValue) == false | File.Exists(lsSetupFileLocation) == false)
                return false;

            // now check the data location for the systemDirectory
            strKeyValue = Reg.GetValue(RegistryHive.LocalMachine, "Software\\Timberline\\ODBC", "ScreenDirectory");
            // For a system directory D the stored value must be D\SCREEN.
            if (Str.IsNotEqual(strKeyValue, systemDirectory + "\\SCREEN"))
            {
                return false;
            }
            else
            {
                return true;
            }
        }

        public static FileVersionInfo Version
        {
            get
            {
                string strKeyValue = Reg.GetValue(RegistryHive.LocalMachine, "Software\\ODBC\\ODBCINST.INI\\ODBC Drivers", "Timberline Data");
                if (Str.IsNotEqual(strKeyValue, "Installed"))
                    return null;

                // check the file location
                strKeyValue = Reg.GetValue(RegistryHive.LocalMachine, "Software\\ODBC\\ODBCINST.INI\\Timberline Data", "Driver");
                if (File.Exists(strKeyValue) == false)
                {
                    return null;
                }
                else
                {
                    FileVersionInfo verinfo = FileVersionInfo.GetVersionInfo(strKeyValue);
                    return verinfo;
                }
             }
        }


    }

}
