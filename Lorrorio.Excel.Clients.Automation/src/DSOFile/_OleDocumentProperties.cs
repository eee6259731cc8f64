/*
 * Declares the part of the DSOFile document-properties COM interface used here, as a
 * type-equivalent interop type. A caller opens a file with Open, passing a file name, an optional
 * read-only flag and dsoFileOpenOptions. It then reads CustomProperties to get the document's
 * custom property collection; Name is the default member.
 */
using System;
using System.Reflection;
using System.Runtime.CompilerServices;
using System.Runtime.InteropServices;

namespace DSOFile
{
    [TypeIdentifier, ComImport, DefaultMember("Name"), Guid("58968145-CF01-4341-995F-2EE093F6ABA3")]
    public interface _OleDocumentProperties
    {
        [DispId(0x10001), MethodImpl(MethodImplOptions.InternalCall, MethodCodeType=MethodCodeType.Runtime)]
        void Open([In, MarshalAs(UnmanagedType.BStr)] string sFileName, [In] bool ReadOnly = false, [In] dsoFileOpenOptions Options = dsoFileOpenOptions.dsoOptionDefault);
        [DispId(0x10007)]
        CustomProperties CustomProperties { [MethodImpl(MethodImplOptions.InternalCall, MethodCodeType=MethodCodeType.Runtime), DispId(0x10007)] [return: MarshalAs(UnmanagedType.Interface)] get; }
        [DispId(0)]
        string Name { [DispId(0), MethodImpl(MethodImplOptions.InternalCall, MethodCodeType=MethodCodeType.Runtime)] [return: MarshalAs(UnmanagedType.BStr)] get; }
    }
}
