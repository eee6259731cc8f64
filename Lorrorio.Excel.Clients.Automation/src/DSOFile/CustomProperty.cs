/*
 * Declares the COM interface for one custom document property as a type-equivalent interop type;
 * its VARIANT value is read and written through dispatch ID 0, the default member, with the setter
 * taking it by reference.
 */
using System;
using System.Reflection;
using System.Runtime.CompilerServices;
using System.Runtime.InteropServices;

namespace DSOFile
{
    [ComImport, TypeIdentifier, DefaultMember("Value"), Guid("58968145-CF03-4341-995F-2EE093F6ABA3")]
    public interface CustomProperty
    {
        [MethodImpl(MethodImplOptions.InternalCall, MethodCodeType=MethodCodeType.Runtime), SpecialName, DispId(0)]
        [return: MarshalAs(UnmanagedType.Struct)]
        object get_Value();
        [DispId(0), SpecialName, MethodImpl(MethodImplOptions.InternalCall, MethodCodeType=MethodCodeType.Runtime)]
        void set_Value([In, MarshalAs(UnmanagedType.Struct)] ref object pvValue);
    }
}
