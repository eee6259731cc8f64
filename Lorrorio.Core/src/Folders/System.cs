/*
 * Resolves and caches the system folder. The first read of Root looks up the "System Folder" value
 * under HKLM\SOFTWARE\Event 1 and trims it. When that value is blank, it falls back to the
 * all-users application data root and logs a warning. Application appends App.Family to that root
 * with a backslash.
 */
using System;
using System.IO;
using Lorrorio.Core.Utility;
using Microsoft.Win32;

namespace Lorrorio.Core.Folders
{
    public static class System
    {
        public static string Application
        {
            get { return Root + @"\" + App.Family; }
        }

        public static string Root
        {
            get
            {
                if (msE1SystemFolder == string.Empty)
                {
                    zzInitE1SystemFolder();
                }
                return msE1SystemFolder;
            }
        }
        /// <summary>
        /// An empty string means the folder is not yet resolved; Root fills it on first use.
        /// </summary>
        private static string msE1SystemFolder = string.Empty;

        private static void zzInitE1SystemFolder()
        {
            var keyName = @"SOFTWARE\Event 1";
            msE1SystemFolder = Coreless.iDirectory.Trim(Lorrorio.Core.Utility.Reg.GetValue(Microsoft.Win32.RegistryHive.LocalMachine, keyName, "System Folder"));
            Log.Trace(msE1SystemFolder);
            if (string.IsNullOrWhiteSpace(msE1SystemFolder))
            {
                msE1SystemFolder = AppData.Root(AppData.Scope.AllUsers);
                Log.Warning(
                     "The registry entry for the system folder was not found under HKLM\\" + keyName + "\\System Folder"
                   , "More", "Continuing by defaulting to " + msE1SystemFolder
                );
            }
            if (!Directory.Exists(msE1SystemFolder))
            {
                // The folder must exist, even when it came from the fallback; otherwise
                // initialisation throws SystemFolderNotFound.
                throw new SystemFolderNotFound("Unable to access the system folder " + Str.Quote(msE1SystemFolder));
            }
        }
    }
}
