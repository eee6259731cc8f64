/*
 * Declares the COM collection of a document's custom properties as a type-equivalent interop
 * interface; its default indexer takes a VARIANT index and returns one CustomProperty.
 */
using System;
using System.Collections;
using System.Runtime.CompilerServices;
using System.Runtime.InteropServices;

namespace DSOFile
{
    [ComImport]
    [Guid("58968145-CF04-4341-995F-2EE093F6ABA3")]
    [TypeIdentifier]
    public interface CustomProperties : IEnumerable
    {
        [DispId(0)]
        CustomProperty this[[In, MarshalAs(UnmanagedType.Struct)] object Index]
        {
            [MethodImpl(MethodImplOptions.InternalCall, MethodCodeType=MethodCodeType.Runtime), DispId(0)]
            [return: MarshalAs(UnmanagedType.Interface)]
            get;
        }
    }
}
