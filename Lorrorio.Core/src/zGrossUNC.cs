/*
 * Converts Windows paths between drive-letter form and UNC form, and maps network drives, using
 * mpr.dll and netapi32.dll calls. CnvPathToLogical tries two strategies in an order set by
 * favorRemote: matching the path against shares published by this machine, or against drive
 * letters whose own UNC form is a prefix of it. If the first strategy finds nothing, it falls back
 * to the other. CnvPathToUNC asks WNetGetUniversalName first and, depending on the error code,
 * falls back to the local share list or to WNetGetConnection. Share lookups re-enumerate the
 * shares on every call, and no state is kept between calls.
 */
using System;
using System.Collections.Generic;
using System.Text;
using System.Runtime.InteropServices;
using Lorrorio.Coreless;

namespace Lorrorio.Core
{
    /// <summary>
    /// Static-style helper: every member is static, and the native structs below are laid out field
    /// by field to match what the mpr and netapi calls read or write.
    /// </summary>
    class zGrossUNC
    {
       /// <summary>
       /// Asks WNetGetUniversalName to fill a REMOTE_NAME_INFO block rather than a plain universal
       /// name.
       /// </summary>
       private const int REMOTE_NAME_INFO_LEVEL = 0x00000002;

        /// <summary>
        /// Connection flags are combined by addition in ConnectNetworkDrive, so each must be a
        /// distinct single bit.
        /// </summary>
        private const int CONNECT_UPDATE_PROFILE = 0x00000001;
        private const int CONNECT_INTERACTIVE = 0x00000008;

        private const int RESOURCE_GLOBALNET = 2;

        private const int RESOURCETYPE_DISK = 1;

        private const int RESOURCEDISPLAYTYPE_SHARE = 0x00000003;

        /// <summary>
        /// Passed to NetShareEnum so it allocates a buffer large enough for all entries in one
        /// call, letting the enumeration skip the resume handle.
        /// </summary>
        private const uint MAX_PREFERRED_LENGTH = 0xFFFFFFFF;

        /// <summary>
        /// Win32 and network error codes tested in zLogicalToUNC and ConnectNetworkDrive and turned
        /// into text by zWNetErrorstr.
        /// </summary>
        private const int NO_ERROR = 0;
        private const int ERROR_ACCESS_DENIED = 5;
        private const int ERROR_NOT_SUPPORTED = 50;
        private const int ERROR_BAD_DEV_TYPE = 66;
        private const int ERROR_BAD_NET_NAME = 67;
        private const int ERROR_ALREADY_ASSIGNED = 85;
        private const int ERROR_INVALID_PASSWORD = 86;
        private const int ERROR_BUSY = 170;
        private const int ERROR_MORE_DATA = 234;
        private const int ERROR_BAD_DEVICE = 1200;
        private const int ERROR_DEVICE_ALREADY_REMEMBERED = 1202;
        private const int ERROR_NO_NET_OR_BAD_PATH = 1203;
        private const int ERROR_BAD_PROVIDER = 1204;
        private const int ERROR_CANNOT_OPEN_PROFILE = 1205;
        private const int ERROR_BAD_PROFILE = 1206;
        private const int ERROR_EXTENDED_ERROR = 1208;
        private const int ERROR_SESSION_CREDENTIAL_CONFLICT = 1219;
        private const int ERROR_NO_NETWORK = 1222;
        private const int ERROR_CANCELLED = 1223;
        private const int ERROR_NOT_CONNECTED = 2250;

        // share types
        private const int STYPE_DISKTREE = 0; // disk drive
        /// <summary>
        /// The low four bits of a share type hold the base type; zLogicalToUNC_ShareInfo2Ex keeps a
        /// share only when these bits equal zero, the disk-tree value.
        /// </summary>
        private const int STYPE_MASK = 0x0000000F; // mask for share type

        private const int LM20_NNLEN = 12;
        private const int SHPWLEN = 8;

#pragma warning disable 649
        /// <summary>
        /// Field order and types mirror the level-2 share record, because zEnumSharesNT reads each
        /// entry straight out of the native buffer with PtrToStructure.
        /// </summary>
        [StructLayout(LayoutKind.Sequential, CharSet = CharSet.Unicode)]
        public struct SHARE_INFO_2
        {
            public string sNetName;
            public int iShareType;
            public string sRemark;
            public int iPermissions;
            public int iMaxUsers;
            public int iCurrentUsers;
            public string sPath;
            public string sPassword;

            /// <summary>
            /// Used to promote level-1 entries to this type; path and password become empty
            /// strings, so a promoted entry has sPath.Length 0.
            /// </summary>
            public SHARE_INFO_2(string sharename, int sharetype, string remark)
            {
                this.sNetName = sharename;
                this.iShareType = sharetype;
                this.sRemark = remark;
                this.iPermissions = 0;
                this.iMaxUsers = 0;
                this.iCurrentUsers = 0;
                this.sPath = string.Empty;
                this.sPassword = string.Empty;
            }
        }

        /// <summary>
        /// Level-1 record read only when level-2 enumeration returned access denied; it has no
        /// path, so it cannot map a share to a drive.
        /// </summary>
        [StructLayout(LayoutKind.Sequential, CharSet = CharSet.Unicode)]
        public struct SHARE_INFO_1
        {
            public string sNetName;
            public int uShareType;
            public string sRemark;

            public SHARE_INFO_1(string sharename, int sharetype, string remark)
            {
                this.sNetName = sharename;
                this.uShareType = sharetype;
                this.sRemark = remark;
            }
        }

        /// <summary>
        /// Layout matches the Win32 NETRESOURCE passed by reference to WNetAddConnection2/3; the
        /// strings are marshalled as wide-character pointers.
        /// </summary>
        public struct NETRESOURCE
        {
            public int iScope;
            public int iType;
            public int iDisplayType;
            public int iUsage;
            [MarshalAs(UnmanagedType.LPWStr)]
            public string sLocalName;
            [MarshalAs(UnmanagedType.LPWStr)]
            public string sRemoteName;
            [MarshalAs(UnmanagedType.LPWStr)]
            public string sComment;
            [MarshalAs(UnmanagedType.LPWStr)]
            public string sProvider;
        }
#pragma warning restore 649

        /// <summary>
        /// The three pointers point into the same buffer that WNetGetUniversalName filled, so they
        /// are valid only until that buffer is freed.
        /// </summary>
        private struct REMOTE_NAME_INFO
        {
            public IntPtr spUniversalName;
            public IntPtr spConnectionName;
            public IntPtr spRemainingPath;
        }
        
        /// <summary>
        /// Returns the Win32 code directly; on ERROR_MORE_DATA it writes the needed size into
        /// bufferSize, which zLogicalToUNC relies on for its two-call pattern.
        /// </summary>
        [DllImport("mpr.dll", CharSet = CharSet.Unicode)]
        [return: MarshalAs(UnmanagedType.U4)]
        private static extern int WNetGetUniversalName(string localPath, [MarshalAs(UnmanagedType.U4)] int
        infoLevel, IntPtr buffer, [MarshalAs(UnmanagedType.U4)]ref int bufferSize);

        [DllImport("mpr.dll", CharSet = CharSet.Unicode, CallingConvention = CallingConvention.StdCall)]
        public static extern int WNetAddConnection3(
            IntPtr hWndOwner,
            ref NETRESOURCE netResource,
            string password,
            string username,
            int flags);

        [DllImport("mpr.dll", CharSet = CharSet.Unicode, CallingConvention = CallingConvention.StdCall)]
        public static extern int WNetAddConnection2(ref NETRESOURCE netResource, string password, string username, int flags);

        /// <summary>
        /// Writes the remote name of a local device such as "Z:" into remoteName, and the length
        /// argument carries the builder's capacity in characters.
        /// </summary>
        [DllImport("mpr.dll", CharSet = CharSet.Auto, SetLastError = true)]
        public static extern int WNetGetConnection(
            [MarshalAs(UnmanagedType.LPWStr)] string localName,
            [MarshalAs(UnmanagedType.LPWStr)] StringBuilder remoteName,
            ref int length);


        /// <summary>
        /// Allocates the result buffer itself; the caller must release it with NetApiBufferFree,
        /// which zEnumSharesNT does in its finally block.
        /// </summary>
        [DllImport("netapi32.dll", CharSet = CharSet.Unicode)]
        public static extern int NetShareEnum(
            StringBuilder serverName,
            int level,
            ref IntPtr buffer,
            uint prefMaxLen,
            ref int entriesRead,
            ref int totalEntries,
            ref int resume);

        [DllImport("netapi32.dll", CharSet = CharSet.Unicode, CallingConvention = CallingConvention.StdCall)]
        public static extern int NetApiBufferFree(IntPtr ovpBuffer);

        public static ReturnCode CnvPathToLogical(ref string path, bool favorRemote)
        {
            // Null or empty input is normalised to an empty string and counts as success, so
            // callers never receive null back.
            if (string.IsNullOrEmpty(path)) { path = string.Empty; return ReturnCode.Success; }
            // A path already in drive-letter form is left untouched.
            if (UNC.IsLogicalPathFormat(path)) { return ReturnCode.Success; }
            string intPath = zUNC2Logical(path, favorRemote);
            if (string.IsNullOrEmpty(intPath)) { return ReturnCode.Fail; }
            // The trailing separator of the result follows the input: zUNC2Logical always works on
            // a path ending in a backslash, so one is appended when the input had one and intPath
            // lacks it; otherwise the result is handed to iDirectory.Trim.
            if (path.Substring(path.Length - 1) != "\\")
            {
                path = iDirectory.Trim(intPath);
            }
            else
            {
                if (intPath.Substring(intPath.Length - 1) != "\\")
                {
                    path = intPath + "\\";
                }
                else
                {
                    path = intPath;
                }
            }
            return ReturnCode.Success;
        }

        private static string zUNC2Logical(string uncPath, bool favorRemote)
        {
            string szReturn = string.Empty;
            
            // Non-UNC input yields empty, which CnvPathToLogical reports as Fail.
            if (!UNC.IsUNCPathFormat(uncPath)) { return string.Empty; }
            // Adding a trailing backslash guarantees zFindShareEndPoint finds the separator after
            // the share name even for "\\srv\share", and lets each prefix in
            // zGetLogicalDriveRemote end on a separator.
            if (uncPath.Substring(uncPath.Length - 1) != "\\")
            {
                uncPath += "\\";
            }
            int shareEndPoint = zFindShareEndPoint(uncPath);
            if(favorRemote)
            {
                szReturn = zGetLogicalDriveRemote(shareEndPoint, uncPath);
            }
            else
            {
                szReturn = zGetLogicalDriveLocalShared(shareEndPoint, uncPath);
            }
            // The preferred strategy wins when it finds anything; only an empty result sends the
            // path to the other strategy.
            if (!string.IsNullOrEmpty(szReturn)) { return szReturn; }
            if (favorRemote)
            {
                return zGetLogicalDriveLocalShared(shareEndPoint, uncPath);
            }
            else
            {
                return zGetLogicalDriveRemote(shareEndPoint, uncPath);
            }
        }

        private static string zGetLogicalDriveLocalShared(int shareEndPoint, string uncPath)
        {
            List<SHARE_INFO_2> shareInfoList = new List<SHARE_INFO_2>();
            // Returns empty when no shares can be enumerated, letting zUNC2Logical fall back to
            // the mapped-drive search.
            if(zEnumShares(ref shareInfoList) < 1) { return string.Empty; }
            string uncShare = @"\\" + Environment.MachineName + @"\";
            // For "\\PC\docs\a\" shareEndPoint is 9, so uncPart is "\\PC\docs\", compared against
            // "\\" + machine name + "\" + share name + "\".
            string uncPart = uncPath.Substring(0, shareEndPoint + 1);
            
            foreach (SHARE_INFO_2 shareInfo in shareInfoList)
            {
                if (Utility.Str.IsEqual(uncShare + shareInfo.sNetName + @"\", uncPart))
                {
                    // A root path such as "C:\" already ends in a backslash, so one more character
                    // is skipped: with shareEndPoint 9, sPath "C:\" gives "C:\" + "a\", while
                    // sPath "D:\data" keeps the separator and gives "D:\data" + "\a\".
                    return shareInfo.sPath + uncPath.Substring(shareEndPoint + (shareInfo.sPath.Length == 3 ? 1 : 0));
                }
            }
            return string.Empty;
        }

        private static string zGetLogicalDriveRemote(int shareEndPoint, string uncPath)
        {
            if (string.IsNullOrEmpty(uncPath)) { return string.Empty; }
            // Starts with the whole path and shortens it one folder at a time, so the deepest
            // mapped folder is preferred over the share root.
            int index = uncPath.Length;

            do
            {
                string workingShared = uncPath.Substring(0, index);
                string server = zGetMappedDrive(workingShared);
                if (!string.IsNullOrEmpty(server))
                {
                    // The matched prefix ends in a backslash, as does the drive root "X:\"
                    // returned by zGetMappedDrive, so the remainder is appended directly.
                    return server + uncPath.Substring(index);
                }
                // Moves index to just after the previous separator. For "\\srv\share\dir\" (length
                // 16, shareEndPoint 11), it tries the whole path, then index 12 ("\\srv\share\"),
                // then 6, which ends the loop because 6 is not greater than 11.
                index = uncPath.LastIndexOf(@"\", index - 2) + 1;
            } while (index > shareEndPoint);
            
            return string.Empty;
        }
        
        /// <summary>
        /// Returns the index of the backslash after the share name; the first search starts at 3,
        /// past the leading "\\" and the first server character. For "\\srv\share\x" it finds 5,
        /// then 11.
        /// </summary>
        private static int zFindShareEndPoint(string uncPath)
        {
            int index = uncPath.IndexOf(@"\", 3);
            return uncPath.IndexOf(@"\", index + 1);
        }

        private static string zGetMappedDrive(string unc)
        {
            // Tries drive letters A to Z in order and returns the first whose UNC form equals the
            // given prefix, so if two drives map the same folder the earlier letter is used.
            for (int i = 1; i <= 26; i++)
            {
                string drive = ((char)('A' + i - 1)).ToString() + @":\";
                if (zIsUNCCandidate(drive))
                {
                    // This costs a native call per candidate drive, and for shared drives also a
                    // share enumeration inside zLogicalToUNC.
                    string target = zLogicalToUNC(drive);
                    if (Utility.Str.IsEqual(unc, target)) { return drive; }
                }
            }
            return string.Empty;
        }

        private static bool zIsUNCCandidate(string svDriveLetter)
        {
            if (UNC.PathType(svDriveLetter) == UNC.epdPathType.MappedDriveLetterPath) { return true; } //if we have a mapped drive, for sure it's a UNC candidate
            // A local drive counts only when some share is rooted exactly at it.
            return zIsSharedDrive(svDriveLetter);
        }

        public static bool zIsSharedDrive(string svLogicalPath)
        {
            if (string.IsNullOrEmpty(svLogicalPath)) { return false; }
            List<SHARE_INFO_2> shareInfoList = new List<SHARE_INFO_2>();
            // Reduces any path to its drive root, for example "D:\work" to "D:\", because only
            // shares whose path is exactly the drive root match below.
            svLogicalPath = svLogicalPath.Substring(0, 1) + ":\\";
            int ret = zEnumShares(ref shareInfoList);
            if (ret < 1) { return false; }

            foreach (SHARE_INFO_2 shareInfo in shareInfoList)
            {
                // Plain string equality, so a share on "D:\data" does not make D a candidate.
                if (shareInfo.sPath == svLogicalPath) { return true; }
            }
            return false;
        }

        public static ReturnCode CnvPathToUNC(ref string srPath)
        {
            // UNC input is returned unchanged as success; any other input is replaced only when a
            // conversion is found, otherwise it is left as is and Fail is returned.
            if (UNC.IsUNCPathFormat(srPath)) { return ReturnCode.Success; }
            string localPath = zLogicalToUNC(srPath);
            Log.Trace("srPath", srPath, "slPath", localPath);
            if (!string.IsNullOrEmpty(localPath))
            {
                srPath = localPath;
                return ReturnCode.Success;
            }
            return ReturnCode.Fail;
        }

        private static string zLogicalToUNC(string logicalPath)
        {
            string szReturn = string.Empty;
            int universalName = 0;
            int bufferLen = 0;
            try
            {
                UNC.epdPathType pathType = UNC.PathType(logicalPath);

                // UNC or invalid input cannot be converted and gives empty without calling into
                // mpr.dll.
                if (pathType == UNC.epdPathType.InvalidPath || pathType == UNC.epdPathType.UNCPath) { return string.Empty; }

                // First call with bufferLen 0, used to learn the required size: a mapped drive
                // normally answers ERROR_MORE_DATA and sets bufferLen.
                universalName = WNetGetUniversalName(logicalPath, REMOTE_NAME_INFO_LEVEL, new IntPtr(IntPtr.Size), ref bufferLen);

                switch (universalName)
                {
                    case ERROR_MORE_DATA:
                        byte[] buffer = new byte[bufferLen];
                        IntPtr bufferPtr = Marshal.AllocCoTaskMem(bufferLen);
                        universalName = WNetGetUniversalName(logicalPath, REMOTE_NAME_INFO_LEVEL, bufferPtr, ref bufferLen);
                        REMOTE_NAME_INFO remoteNameInfo = (REMOTE_NAME_INFO)Marshal.PtrToStructure(bufferPtr, typeof(REMOTE_NAME_INFO));
                        // The universal name is copied into a managed string before FreeCoTaskMem,
                        // because the pointer refers into the buffer about to be released.
                        szReturn = Marshal.PtrToStringAuto(remoteNameInfo.spUniversalName);
                        Marshal.FreeCoTaskMem(bufferPtr);
                        break;
                    // Not-connected means the drive is not redirected, so local shares are
                    // searched instead.
                    case ERROR_NOT_CONNECTED:
                        szReturn = zLogicalToUNC_ShareInfo2(logicalPath);
                        break;
                    case ERROR_NOT_SUPPORTED:
                        szReturn = zLogicalToUNCEx(logicalPath);
                        break;
                    default:
                        szReturn = string.Empty;
                        break;
                }
                // A result identical to the input counts as no conversion, so callers see empty
                // rather than the same path.
                if (szReturn == logicalPath) { szReturn = string.Empty; }
                return szReturn;
            }
            catch (Exception ex)
            {
                Log.Exception(ex, "logicalPath", logicalPath, "universalName", universalName, "bufferLen", bufferLen);
                // On an exception the value built so far is returned, which is empty unless the
                // failure came after szReturn was set.
                return szReturn;
            }
        }

        private static string zLogicalToUNCEx(string logicalPath)
        {
            // Needs at least a drive prefix such as "Z:", the part passed to WNetGetConnection.
            if (string.IsNullOrEmpty(logicalPath) || (logicalPath.Length < 2)) { return string.Empty; }
            int errorCode = 0;
            int capacity = 260;

            StringBuilder retVal = new StringBuilder(capacity);

            errorCode = WNetGetConnection(logicalPath.Substring(0, 2), retVal, ref capacity);
            // The remote name is used only when something follows the drive prefix: "Z:\a" becomes
            // the share name + "\a", while "Z:" alone yields empty.
            if (errorCode == NO_ERROR && logicalPath.Length > 2)
            {
                return Convert.ToString(retVal) + logicalPath.Substring(2);
            }
            else
            {
                return string.Empty;
            }
        }

        private static string zLogicalToUNC_ShareInfo2(string logicalPath)
        {
            try
            {
                List<SHARE_INFO_2> shareInfoList = new List<SHARE_INFO_2>();
                int ret = zEnumShares(ref shareInfoList);
                // Zero means no shares could be read, so no local share can cover the path.
                if (ret < 1) { return string.Empty; }  //somehow, we didn't find any shares
                int maxPathLen = 0;
                string szReturn = string.Empty;
                // Every share is offered to the helper, which keeps the longest matching share
                // path in maxPathLen, so the result does not depend on enumeration order.
                foreach (SHARE_INFO_2 shareInfo in shareInfoList)
                {
                    zLogicalToUNC_ShareInfo2Ex(logicalPath, shareInfo, ref maxPathLen, ref szReturn);
                }
                return szReturn;
            }
            catch(Exception ex)
            {
                Log.Exception(ex);
                return string.Empty;
            }
        }

        private static void zLogicalToUNC_ShareInfo2Ex(string logicalPath, SHARE_INFO_2 shareInfo, ref int maxPathLen, ref string unc)
        {
            try
            {
                // Only disk-tree shares can map to a file path; printer and other share types are
                // skipped.
                if ((shareInfo.iShareType & STYPE_MASK) != 0) { return; }  //skip if shared isn't disk
                int currPathLen = shareInfo.sPath.Length;
                // Because maxPathLen starts at 0, promoted level-1 entries with an empty path
                // never match here.
                if (currPathLen <= maxPathLen) { return; }  //this path length same or shorter length, don't care
                if (logicalPath.IndexOf(shareInfo.sPath) != 0) { return; }  //this shared path is not for this share
                // For a folder share the next character must be a separator, so share "C:\dat" is
                // not used for "C:\data\x"; a drive-root share such as "C:\" already ends in one.
                if (currPathLen > 3 && logicalPath.Length > currPathLen && logicalPath[currPathLen] != '\\') { return; }  //prefix ends inside a folder name

                maxPathLen = currPathLen;
                // Keeps the separator before the remainder. For "C:\data\x", share "data" on
                // "C:\data" (length 7) gives "\\M\data" + "\x", and share "c$" on "C:\" (length 3)
                // gives "\\M\c$" + "\data\x".
                unc = @"\\" + Environment.MachineName + @"\" + shareInfo.sNetName + logicalPath.Substring(currPathLen + (currPathLen > 3 ? 1: 0) - 1);
            }
            catch { }

        }

        private static int zEnumShares(ref List<SHARE_INFO_2> shareInfoList, string server = "")
        {
            // The return value of zEnumSharesNT, including its negative level-1 signal, is
            // discarded; callers get the list count, so both levels look alike to them.
            zEnumSharesNT(ref shareInfoList, server);
            return shareInfoList.Count;
        }

        /// <summary>
        /// Helper to get the shares by using the Windows NT API
        /// </summary>
        /// <returns>Number of shares read; negative when only level 1 information was available; 0 when nothing was read</returns>
        /// <param name="server">The server where to enumerate the shares (e.g. your local computer).</param>
        private static int zEnumSharesNT(ref List<SHARE_INFO_2> shareInfoList, string server)
        {
            // level 2: we need the path if it is a disk for a local share, so we don't need it for remote access
            int level = 0;
            int entriesread = 0;
            int totalentries = 0;
            int resume = 0;
            IntPtr pBuffer = IntPtr.Zero;
            StringBuilder svServer = new StringBuilder(server);
            int ret = 0;
            if (string.IsNullOrEmpty(server)) { server = string.Empty; }

            try
            {
                level = 2;
                // Level 2 gives each share's local path, which the share-to-drive mapping needs;
                // level 1 is tried only after access denied.
                ret = NetShareEnum(svServer, level, ref pBuffer, MAX_PREFERRED_LENGTH, ref entriesread, ref totalentries, ref resume);
                if (ret == ERROR_ACCESS_DENIED)
                {
                    level = 1;
                    ret = NetShareEnum(svServer, level, ref pBuffer, MAX_PREFERRED_LENGTH, ref entriesread, ref totalentries, ref resume);
                }
                if (ret == 0 && entriesread > 0)
                {
                    // The record size decides how far the pointer advances per entry, so it must
                    // come from the same level the buffer was filled with.
                    Type siType = (level == 2) ? typeof(SHARE_INFO_2) : typeof(SHARE_INFO_1);
                    int bufferInfoSize = Marshal.SizeOf(siType);

                    // Entries lie back to back in the native buffer; the address is kept as a
                    // 64-bit integer and stepped by the record size.
                    long startIndex = pBuffer.ToInt64();
                    for (int nStructIndex = 0; nStructIndex < entriesread; nStructIndex++)
                    {
                        IntPtr entryPtr = new IntPtr(startIndex);
                        if (level == 1)
                        {
                            SHARE_INFO_1 item =
                                (SHARE_INFO_1)Marshal.PtrToStructure(entryPtr, siType);
                            // Level-1 entries are converted so the list has one element type;
                            // their path stays empty.
                            shareInfoList.Add(new SHARE_INFO_2(item.sNetName, item.uShareType, item.sRemark));
                        }
                        else
                        {
                            SHARE_INFO_2 item =
                                (SHARE_INFO_2)Marshal.PtrToStructure(entryPtr, siType);
                            shareInfoList.Add(item);
                        }
                        startIndex += bufferInfoSize;
                    }
                    if (level == 1) { return (entriesread * (-1)); }  //negative return value means drive information was not available and needs to be looked up somewhere else
                    if (level == 2) { return entriesread; }
                }
            }
            finally
            {
                // The buffer is freed even when marshalling throws, and only when NetShareEnum
                // actually set it.
                if (IntPtr.Zero != pBuffer)
                {
                    NetApiBufferFree(pBuffer);
                }
            }

            // Reached on any error code or when no entries were read; the list is then left as the
            // caller passed it.
            return 0;
        }

        public static ReturnCode ConnectNetworkDrive(string driveLetter, string uncShare, string userName, string password)
        {
            int errorCode = 0;
            int flags = 0;
            NETRESOURCE netResource = new NETRESOURCE();
            netResource.iScope = RESOURCE_GLOBALNET;
            netResource.iType = RESOURCETYPE_DISK;
            netResource.iDisplayType = RESOURCEDISPLAYTYPE_SHARE;
            netResource.sLocalName = zFormatDrive(driveLetter);
            netResource.sComment = null;
            // The remote name gets an explicit terminating null before marshalling.
            netResource.sRemoteName = uncShare + "\0";
            netResource.sProvider = null;

            // With SuppressUI the expression evaluates to 1 + 8 - 8 = 1, the profile-update flag
            // alone; otherwise it is 9, which also allows the system to prompt the user.
            if (State.SuppressUI)
            {
                flags = CONNECT_UPDATE_PROFILE + CONNECT_INTERACTIVE - CONNECT_INTERACTIVE;
            }
            else
            {
                flags = CONNECT_UPDATE_PROFILE + CONNECT_INTERACTIVE;
            }

            // An empty user name or password is sent as null when both are empty, and as an empty
            // string when only one is given. These differ for the call: null means use the default
            // credential and empty means none.
            if (string.IsNullOrEmpty(userName) && string.IsNullOrEmpty(password))
            {
                errorCode = WNetAddConnection3(IntPtr.Zero, ref netResource, null, null, flags);
            }
            else if (string.IsNullOrEmpty(userName) && !string.IsNullOrEmpty(password))
            {
                errorCode = WNetAddConnection3(IntPtr.Zero, ref netResource, password, string.Empty, flags);
            }
            else if (!string.IsNullOrEmpty(userName) && string.IsNullOrEmpty(password))
            {
                errorCode = WNetAddConnection3(IntPtr.Zero, ref netResource, string.Empty, userName, flags);
            }
            else
            {
                errorCode = WNetAddConnection3(IntPtr.Zero, ref netResource, password, userName, flags);
            }
            if (errorCode != NO_ERROR)
            {
                Log.Trace("Call", "WNetAddConnection3", "result", errorCode, "ErrDesc", zWNetErrorstr(errorCode), "driveLetter", driveLetter, "uncShare", uncShare, "userName", userName, "password", (password == "") ? "" : Utility.Str.ObfuscatePassword(password));
            }
            // The raw Win32 code is cast to ReturnCode, so callers receive the native number as
            // that enum's value.
            return (ReturnCode)errorCode;
        }

        /// <summary>
        /// "Z", "z:" or "Z:\data" all become the device name form "Z:"; null or empty gives an
        /// empty local name.
        /// </summary>
        private static string zFormatDrive(string driveLetter)
        {
            if (!string.IsNullOrEmpty(driveLetter))
            {
                return driveLetter.Substring(0, 1) + ":";
            }
            return string.Empty;
        }

        /// <summary>
        /// Used only to add readable text to log entries; any code not listed gives "Unknown".
        /// </summary>
        private static string zWNetErrorstr(int errorCode)
        {
            switch (errorCode)
            {
                case NO_ERROR:
                    return "Success";
                case ERROR_ACCESS_DENIED:
                    return "Access to the network resource was denied.";
                case ERROR_BAD_DEV_TYPE:
                    return "The type of local device and the type of network resource do not match.";
                case ERROR_BAD_NET_NAME:
                    return "Bad Net Name";
                case ERROR_ALREADY_ASSIGNED:
                    return "The local device specified is already connected to a network resource.";
                case ERROR_INVALID_PASSWORD:
                    return "Invalid Password";
                case ERROR_BUSY:
                    return "The router or provider is busy, possibly initializing. The caller should retry.";
                case ERROR_BAD_DEVICE:
                    return "Bad Device";
                case ERROR_DEVICE_ALREADY_REMEMBERED:
                    return "Device Already Remembered";
                case ERROR_NO_NET_OR_BAD_PATH:
                    return "A network component has not started, or the specified name could not be handled.";
                case ERROR_BAD_PROVIDER:
                    return "The default network provider is invalid.";
                case ERROR_CANNOT_OPEN_PROFILE:
                    return "The system is unable to open the user profile.";
                case ERROR_BAD_PROFILE:
                    return "The user profile is in an incorrect format.";
                case ERROR_EXTENDED_ERROR:
                    return "An unknown network-specific error occurred.";
                case ERROR_NO_NETWORK:
                    return "There is no network present.";
                case ERROR_CANCELLED:
                    return "Cancelled";
                case ERROR_SESSION_CREDENTIAL_CONFLICT:
                    return "Session Credential Conflict";
                case ERROR_NOT_CONNECTED:
                    return  "The drive is not a redirected device, or the system is not currently connected to it.";
                case 2401:
                    return "There are open files";
                case 2404:
                    return @"The device is in use by an active process and cannot be disconnected.";
                default:
                    return "Unknown";
            }
        }

    }
}
