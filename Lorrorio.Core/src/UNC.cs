/*
 * Converts between drive-letter and UNC paths and classifies paths by drive type. CnvPathToUNC
 * leaves UNC paths alone, then tries a WMI lookup of the drive's provider name, then falls back to
 * zGrossUNC. After the first ManagementException the WMI step is skipped for the rest of the
 * process. The other members forward to zGrossUNC or to the Coreless format checks, or query
 * DriveInfo.
 */
namespace Lorrorio.Core {
    using Lorrorio.Core.Utility;
    using Lorrorio.Coreless;
    using Lorrorio.Coreless.Utility;
    using System;
    using System.IO;
    using System.Management;

    public static class UNC {
        /// <summary>
        /// Set only when WMI fails and never cleared, so one failure sends every later conversion
        /// straight to zGrossUNC.
        /// </summary>
        public static bool SkipManagementObject { get; private set; }

        public static ReturnCode ConnectNetworkDrive(string DriveLetter, string UNCShare, string UserName, string Password) {
            return zGrossUNC.ConnectNetworkDrive(DriveLetter, UNCShare, UserName, Password);
        }

        public static ReturnCode CnvPathToLogical(ref string Path, bool FavorRemote) {
            return zGrossUNC.CnvPathToLogical(ref Path, FavorRemote);
        }

        /// <summary>
        /// The ReturnCode is discarded, and the path is returned as it stands after the call,
        /// whatever the outcome.
        /// </summary>
        public static string CnvPathToLogical(string path, bool favorRemote) {
            CnvPathToLogical(ref path, favorRemote);
            return path;
        }

        public static ReturnCode CnvPathToUNC(ref string path) {
            // Null or empty input fails and the path is left untouched.
            if (string.IsNullOrEmpty(path))
                return ReturnCode.Fail;

            // UNC already?
            if (IsUNCPathFormat(path)) {
                return ReturnCode.Success;
            }

            // A WMI result counts only when it ends up in UNC format. Otherwise the path, as WMI
            // left it, goes on to zGrossUNC.
            if (TryGetPathFromManagementObject(ref path)) {
                return ReturnCode.Success;
            }

            return zGrossUNC.CnvPathToUNC(ref path);
        }

        private static bool TryGetPathFromManagementObject(ref string path) {

            if (SkipManagementObject) {
                return false;
            }

            // wmiStep holds the query or property name in use, so the trace on failure shows which
            // step threw.
            string wmiStep = null;
            try {

                ManagementObject o = new ManagementObject();
                {
                    wmiStep = "Win32_LogicalDisk='{0}'";
                    // The drive is the first two characters, e.g. "Z:" from "Z:\data\a.txt"; a
                    // one-character path gives just that character.
                    string drive = path.Substring(0, Math.Min(2, path.Length));
                    o.Path = new ManagementPath(string.Format(wmiStep, drive));
                    wmiStep = "DriveType";
                    // The WMI DriveType value is compared by number with
                    // System.IO.DriveType.Network.
                    if (Convert.ToInt32((o[wmiStep])) == Convert.ToInt32(DriveType.Network))
                    {
                        wmiStep = "ProviderName";
                        // For a network drive the provider name replaces the drive: provider
                        // "\\srv\share" turns "Z:\data\a.txt" into "\\srv\share\data\a.txt". Other
                        // drives keep the path, which then fails the UNC test, so the method
                        // returns false.
                        path = Convert.ToString(o[wmiStep]) + path.Substring(drive.Length);
                    }
                }

                Log.Trace("Successful UNC check via the ManagementObject!", "path", path);
                return IsUNCPathFormat(path);
            }
            catch (ManagementException) {
                Log.Trace("ManagementObject failed, reverting to Windows API for UNC conversion", "wmiStep", wmiStep, "path", path);
                SkipManagementObject = true;
                return false;
            }
        }

        public static DriveType GetDriveType(string driveSpec) {
            try {
                return new DriveInfo(driveSpec).DriveType;
            } catch (Exception x) {
                // Any failure, including an empty or malformed spec, is logged and reported as
                // Unknown.
                Log.Exception(x, "driveSpec", driveSpec);
                return DriveType.Unknown;
            }
        }

        public static string ExtractUNCShare(string UNCPath) {
            // Non-UNC input gives an empty string. Otherwise the result is "\\", then items 3 and
            // 4 of the path split on backslashes, joined by a backslash.
            if (!IsUNCPathFormat(UNCPath))
                return string.Empty;
            return @"\\" + Str.ExtractStrList(UNCPath, 3, @"\", "\"") + @"\" + Str.ExtractStrList(UNCPath, 4, @"\", "\"");
        }

        public static bool IsLogicalPathFormat(string path) { return Lorrorio.Coreless.Utility.UNC.IsLogicalPathFormat(path); }

        public static bool IsUNCPathFormat(string path) { return Lorrorio.Coreless.Utility.UNC.IsUNCPathFormat(path); }

        public enum epdPathType {
            InvalidPath = 0,
            LocalDriveLetterPath = 1, // stuff like C:
            MappedDriveLetterPath = 2, // stuff like Z:
            UNCPath = 3,
        }

        public static epdPathType PathType(string Path) {
            if (IsUNCPathFormat(Path)) {
                return epdPathType.UNCPath;
            }

            // A path that is neither UNC nor logical format is invalid without any drive lookup.
            if (!IsLogicalPathFormat(Path)) {
                return epdPathType.InvalidPath;
            }

            string driveSpec = string.Empty;
            if (Path.Length >= 2) {
                // DriveInfo gets the "C:\" form. A path shorter than two characters leaves the
                // spec empty, which GetDriveType turns into Unknown and so into InvalidPath.
                driveSpec = Path.Substring(0, 2) + @"\"; // drive 2 chars + need path separator to fit format
            }

            DriveType driveType = GetDriveType(driveSpec);
            switch (driveType) {
                case DriveType.Removable:
                case DriveType.Fixed:
                case DriveType.CDRom:
                case DriveType.Ram:
                    return epdPathType.LocalDriveLetterPath;
                case DriveType.Network:
                    return epdPathType.MappedDriveLetterPath;
                // Unknown and NoRootDirectory both end up as InvalidPath.
                default:
                    return epdPathType.InvalidPath;
            }
        }

        public static string GetDriveTypeDescription(DriveType driveType) {
            switch (driveType) {
                case DriveType.CDRom:
                    return "CD ROM";
                case DriveType.Fixed:
                    return "Fixed";
                case DriveType.Network:
                    // Network is described as "Remote". The default branch covers values outside
                    // the enumeration, such as a cast integer.
                    return "Remote";
                case DriveType.NoRootDirectory:
                    return "Missing";
                case DriveType.Ram:
                    return "RAM Disk";
                case DriveType.Removable:
                    return "Removable";
                case DriveType.Unknown:
                    return "Unknown";
                default:
                    return "Invalid Drive Type Enumeration";
            }
        }
    }
}
