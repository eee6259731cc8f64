/*
 * Asks the Windows shell for the descriptive type name of a file, as Explorer shows it, through
 * SHGetFileInfo. It works from the path's extension and does not need the file to exist.
 */
using System;
using System.Runtime.InteropServices;

internal static class iFileType
{
    #region struct SHFILEINFO

    /// <summary>
    /// Sequential layout with fixed-size inline string buffers, so the managed struct has the same
    /// memory layout as the native one the shell fills in.
    /// </summary>
    [StructLayout(LayoutKind.Sequential)]
    private struct SHFILEINFO
    {
        public IntPtr hIcon;
        public int iIcon;
        public uint dwAttributes;
        [MarshalAs(UnmanagedType.ByValTStr, SizeConst = 260)]
        public string szDisplayName;
        [MarshalAs(UnmanagedType.ByValTStr, SizeConst = 80)]
        public string szTypeName;
    }

    #endregion

    #region DllImports

    [DllImport("shell32.dll")]
    private static extern IntPtr SHGetFileInfo(
            string pszPath,
            uint dwFileAttributes,
            ref SHFILEINFO psfi,
            uint cbSizeFileInfo,
            uint uFlags);

    #endregion

    #region Constants
    private const uint SHGFI_TYPENAME = 0x000000400;
    private const uint SHGFI_USEFILEATTRIBUTES = 0x000000010;
    private const uint FILE_ATTRIBUTE_NORMAL = 0x00000080;
    #endregion

    internal static string GetDescription(string path)
    {
        var fileTypeInfo = new SHFILEINFO();
        const uint fileAttributeNormal = FILE_ATTRIBUTE_NORMAL;
        // USEFILEATTRIBUTES makes the shell use the given normal-file attribute and the extension
        // instead of reading the file; TYPENAME asks for szTypeName to be filled.
        const uint flags = SHGFI_TYPENAME | SHGFI_USEFILEATTRIBUTES;

        // The return value is ignored. If the call fails, szTypeName keeps its default, so the
        // result can be null.
        SHGetFileInfo(path, fileAttributeNormal, ref fileTypeInfo, (uint)Marshal.SizeOf(fileTypeInfo), flags);

        return fileTypeInfo.szTypeName;
    }
}
