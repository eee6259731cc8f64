using System;
using System.Drawing;
using System.IO;
using System.Runtime.InteropServices;

namespace Lorrorio.Core.Utility
{

    /// <summary>
    /// Gets the shell icons of files, folders and drives
    /// </summary>
    public class ExtractIcon
    {

        // Structure contain information about file
        [StructLayout(LayoutKind.Sequential, CharSet = CharSet.Auto)]
        private struct SHFILEINFO
        {

            public IntPtr hIcon;
            public int iIcon;
            public uint dwAttributes;

            /// <summary>
            /// 260 characters matches the fixed display-name buffer the shell writes into; the
            /// layout must stay sequential and in this order for SHGetFileInfo to fill it.
            /// </summary>
            [MarshalAs(UnmanagedType.ByValTStr, SizeConst = 260)]
            public string szDisplayName;

            [MarshalAs(UnmanagedType.ByValTStr, SizeConst = MAX_TYPE)]
            public string szTypeName;

            /// <summary>
            /// The bool argument exists only because a struct cannot declare a parameterless
            /// constructor; its value is ignored.
            /// </summary>
            public SHFILEINFO(bool parameter)
            {
                this.hIcon = IntPtr.Zero;
                this.iIcon = 0;
                this.dwAttributes = 0;
                this.szDisplayName = "";
                this.szTypeName = "";
            }

        }

        private const int MAX_TYPE = 80;

        /// <summary>
        /// Flags specific GetFileInfo()
        /// </summary>
        [System.Flags]
        private enum SHGFI : int
        {
            /// <summary>get icon</summary>
            Icon = 0x000000100,
            /// <summary>get display name</summary>
            DisplayName = 0x000000200,
            /// <summary>get type name</summary>
            TypeName = 0x000000400,
            /// <summary>get attributes</summary>
            Attributes = 0x000000800,
            /// <summary>get icon location</summary>
            IconLocation = 0x000001000,
            /// <summary>return exe type</summary>
            ExeType = 0x000002000,
            /// <summary>get system icon index</summary>
            SysIconIndex = 0x000004000,
            /// <summary>put a link overlay on icon</summary>
            LinkOverlay = 0x000008000,
            /// <summary>show icon in selected state</summary>
            Selected = 0x000010000,
            /// <summary>get only specified attributes</summary>
            Attr_Specified = 0x000020000,
            /// <summary>
            /// These two entries repeat the values of TypeName and UseFileAttributes under
            /// different names.
            /// </summary>
            SHGFI_TYPENAME = 0x00000400,
            SHGFI_USEFILEATTRIBUTES = 0x00000010,
            /// <summary>get large icon</summary>
            LargeIcon = 0x000000000,
            /// <summary>get small icon</summary>
            SmallIcon = 0x000000001,
            /// <summary>get open icon</summary>
            OpenIcon = 0x000000002,
            /// <summary>get shell size icon</summary>
            ShellIconSize = 0x000000004,
            /// <summary>pszPath is a pidl</summary>
            PIDL = 0x000000008,
            /// <summary>use passed dwFileAttribute</summary>
            UseFileAttributes = 0x000000010,
            /// <summary>apply the appropriate overlays</summary>
            AddOverlays = 0x000000020,
            /// <summary>Get the index of the overlay in the upper 8 bits of the iIcon</summary>
            OverlayIndex = 0x000000040
        }

        [DllImport("shell32.dll", CharSet = CharSet.Unicode)]
        private static extern IntPtr SHGetFileInfo(string pszPath, int dwAttributes, out SHFILEINFO psfi, uint cbfileInfo, SHGFI uFlags);

        [DllImport("user32.dll", SetLastError = true)]
        private static extern bool DestroyIcon(IntPtr hIcon);

        public static Icon GetIcon(IconType IconType, string Path, bool UseSmallIcon = true)
        {
            return zzGetIcon(IconType, Path, UseSmallIcon);
        }

        private static Icon zzGetIcon(IconType iconType, string strPath, bool small)
        {
            // Used to get file information (our icon)
            SHFILEINFO shfi = new SHFILEINFO(true);

            // Number of structure bytes
            int cbSizeInfo = Marshal.SizeOf(shfi);

            SHGFI uFlags;

            // Get small or large icon
            if (small)
            {
                // UseFileAttributes makes the shell take the icon from the attribute passed in
                // rather than from the file on disk, so the path need not exist.
                uFlags = SHGFI.Icon | SHGFI.SmallIcon | SHGFI.UseFileAttributes;
            }
            else
            {
                uFlags = SHGFI.Icon | SHGFI.UseFileAttributes;
            }

            // Get icon
            SHGetFileInfo(strPath, shfileAttribute(iconType), out shfi, (uint)cbSizeInfo, uFlags);

            // The icon is returned in the hIcon member of the shfi structure
            Icon icon;
            using (Icon wrapper = Icon.FromHandle(shfi.hIcon))
            {
                icon = (Icon)wrapper.Clone();
            }
            DestroyIcon(shfi.hIcon);
            return icon;
        }

        private static int shfileAttribute(IconType iconType)
        {
            switch (iconType)
            {
                case IconType.Drive:
                    // 0x80, 0x10 and 0x100 are passed to SHGetFileInfo as the file attribute to
                    // pretend the path has.
                    return 0x80; // Drive Icon
                case IconType.Folder:
                    return 0x10; // FOLDER attribute 
                default:
                    return 0x100; // NORMAL file icon
            }
        }
    }
}
