/*
 * Finds the assembly in the global assembly cache instead of the shared directory. GetAssemblyPath
 * asks fusion.dll for the cache object through CreateAssemblyCache. It then calls
 * QueryAssemblyInfo, which fills a caller-allocated path buffer inside AssemblyInfo. The path it
 * returns goes to the base class's Assembly.LoadFrom.
 */
using Lorrorio.Core;
using System;
using System.Runtime.InteropServices;
using System.Runtime.CompilerServices;

namespace Lorrorio.OC.Import.JCTran {
    abstract class GacAssemblyLoader : AssemblyLoader
    {
        [ComImport]
        [InterfaceType(ComInterfaceType.InterfaceIsIUnknown)]
        [Guid("e707dcde-d1cd-11d2-bab9-00c04f8eceae")]
        private interface IAssemblyCache
        {
            /// <summary>
            /// COM interop binds interface methods by declaration order, so this entry keeps
            /// QueryAssemblyInfo in its second slot.
            /// </summary>
            void Reserved0();
            [MethodImpl(MethodImplOptions.PreserveSig)]
            Int32 QueryAssemblyInfo(
                Int32 flags,
                [MarshalAs(UnmanagedType.LPWStr)] String assemblyName,
                ref AssemblyInfo assemblyInfo);
        }

#pragma warning disable CC0103, CC0104 // Rename field to match C# convention
        /// <summary>
        /// The field order and types must match the native structure, because it is marshaled by
        /// reference to QueryAssemblyInfo.
        /// </summary>
        private struct AssemblyInfo
        {
            public Int32 cbAssemblyInfo;
            public Int32 assemblyFlags;
            public Int64 assemblySizeInKB;
            [MarshalAs(UnmanagedType.LPWStr)] public String currentAssemblyPath;
            public Int32 cchBuf; // size of path buf
        }
#pragma warning restore CC0103, CC0104 // Rename field to match C# convention

        [DllImport("fusion.dll", EntryPoint = "CreateAssemblyCache")]
        static private extern Int32 CreateAssemblyCache(
            out IAssemblyCache ppAsmCache,
            Int32 reserved);

        protected override string AssemblyPath => GetAssemblyPath(AssemblyName);

        private string GetAssemblyPath(String name)
        {
            if (name == null)
                throw new ArgumentNullException("name");
            String assemblyName = name;
            AssemblyInfo aInfo = new AssemblyInfo();
            // cchBuf gives the buffer capacity in characters, and the path string is pre-filled to
            // that length so the native call can write into it.
            aInfo.cchBuf = 1024;
            aInfo.currentAssemblyPath = new String('\0', aInfo.cchBuf);
            IAssemblyCache ac;
            var hr = CreateAssemblyCache(out ac, 0);
            Log.Trace("CreateAssemblyCache", hr);
            // HRESULT values of zero or more mean success.
            if (hr >= 0)
            {
                hr = ac.QueryAssemblyInfo(0, assemblyName, ref aInfo);
                Log.Trace("QueryAssemblyInfo", hr);
                // A null return makes Assembly.LoadFrom in the base class throw
                // ArgumentNullException.
                if (hr < 0)
                    return null;
            }
            Log.Trace("aInfo.currentAssemblyPath", aInfo.currentAssemblyPath);
            return aInfo.currentAssemblyPath;
        }
    }
}
