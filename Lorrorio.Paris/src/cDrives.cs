/*
 * Rebuilds a collection of cDrive entries, one for each drive letter whose volume information can
 * be read. RefreshDrives clears the list, reads the user's search-drive letters from the registry,
 * then probes C through Z, and A and B only when they are listed. For each root, zzRefreshEx
 * combines DriveInfo data with the Win32 GetVolumeInformation call and marks the drive active when
 * its letter appears in the search-drive string.
 */
using System;
using System.Text;
using System.Runtime.InteropServices;

using Microsoft.VisualBasic;
using Microsoft.Win32;

using Lorrorio.Core;
using Lorrorio.Core.Utility;
using Lorrorio.Core.Collections;
using DS = Lorrorio.Data;
using SS = System.Security;
using System.Xml.XPath;

namespace Lorrorio.Paris
{
    /// <summary>
    /// Installed drives.
    /// </summary>
    public class cDrives : SimpleCollection<cDrive>
    {
        /// <summary>
        /// Get the volume information.
        /// </summary>
        [DllImport("kernel32.dll", CharSet = CharSet.Auto)]
        private static extern bool GetVolumeInformation(
            string Volume,
            StringBuilder VolumeName,
            uint VolumeNameSize,
            out uint SerialNumber,
            out uint SerialNumberLength,
            out uint flags,
            StringBuilder fs,
            uint fs_size
        );

        /// <summary>
        /// Initial instantiation.
        /// </summary>
        internal cDrives()
            : base()
        {
        }

        /// <summary>
        /// Refresh the drive list.
        /// </summary>
        public ReturnCode RefreshDrives()
        {
            // Declared outside the try so the catch can log which drive was being probed.
            // zzRefreshEx's result is ignored, so a drive that fails is simply absent from the
            // list.
            int driveIndex = 0;
            string slDrive = String.Empty;
            string slActiveDrives = String.Empty;

            try
            {
                // Clear the drives
                Clear();

                // Get active drives
                string slSystemDirectory = Reg.GetValue(RegistryHive.LocalMachine, @"Software\Timberline\General", "System Directory");
                // When the LocalMachine "System Directory" value exists, its first character, the
                // drive letter, is passed as the extra argument to the CurrentUser "Search Drives"
                // read. Otherwise a missing value becomes an empty string, so the IndexOf calls
                // below never see null.
                slActiveDrives = String.IsNullOrEmpty(slSystemDirectory)
                    ? (Reg.GetValue(RegistryHive.CurrentUser, @"Software\Timberline\General", "Search Drives") ?? String.Empty)
                    : Reg.GetValue(RegistryHive.CurrentUser, @"Software\Timberline\General", "Search Drives", slSystemDirectory[0]);

                // Iterate drives
                for (driveIndex = 3 /* start at "C" */; driveIndex <= 26; driveIndex++)
                {
                    // Get drive name
                    slDrive = (Char)(64 + driveIndex) + @":\";

                    // Add drive
                    zzRefreshEx(slDrive, slActiveDrives);
                }

                // Add the floppy drives too
                if (slActiveDrives.IndexOf('A') > -1) zzRefreshEx(@"A:\", slActiveDrives);
                // The loop covers 64+3 = 'C' through 64+26 = 'Z'. A and B follow only when their
                // uppercase letters appear in the search-drive string.
                if (slActiveDrives.IndexOf('B') > -1) zzRefreshEx(@"B:\", slActiveDrives);

                // Return success
                return ReturnCode.Success;
            }
            catch (Exception ex)
            {
                // Log the exception
                return Log.Exception(ex
                    , "driveIndex", driveIndex
                    , "slDrive", slDrive
                    , "slActiveDrives", slActiveDrives
                    );
            }
        }

        /// <summary>
        /// Set the drives.
        /// </summary>
        private ReturnCode zzRefreshEx(string root, string activeDrives)
        {
            try
            {
                // Get drive info
                System.IO.DriveInfo driveInfo = new System.IO.DriveInfo(root);

                // Create drive
                cDrive drive = new cDrive();

                // Active?
                bool isActive = activeDrives.IndexOf(root.Substring(0, 1), StringComparison.OrdinalIgnoreCase) > -1;

                // Get volume info
                StringBuilder volumeName = new StringBuilder(256);
                // Both buffers hold 256 characters, and capacity minus one is passed as each size.
                StringBuilder fsName = new StringBuilder(256);
                uint serialNumber, serialNumberLength, flags;

                // The call fails for letters with no volume or a drive that is not ready, and the
                // drive is not added. The serial number is stored as a decimal string.
                if (!GetVolumeInformation(driveInfo.Name, volumeName, (UInt32)volumeName.Capacity - 1, out serialNumber, out serialNumberLength, out flags, fsName, (UInt32)fsName.Capacity - 1))
                {
                    // Exceptions from DriveInfo properties on such drives also skip the drive;
                    // they are logged in the catch below.
                    return ReturnCode.Failure;
                }

                // Initialize the drive
                drive.Initialize(driveInfo.Name, isActive, driveInfo.DriveType, Cast.ToInt(serialNumberLength), driveInfo.DriveFormat, System.Convert.ToString(serialNumber), driveInfo.VolumeLabel);

                // Set root path
                drive.Root = root;

                // Add volume
                Add(drive);

                // Return success
                return ReturnCode.Success;
            }
            catch (Exception ex)
            {
                // Log exception
                return Log.Exception(ex
                    , "root", root
                    );
            }
        }
    }
}
