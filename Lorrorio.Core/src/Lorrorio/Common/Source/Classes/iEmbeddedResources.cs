/*
 * Loads assemblies that the runtime cannot find from the executing assembly's manifest resources.
 * EnsureInitialized must run before the first such load. It stores the resource namespace prefix
 * and hooks AssemblyResolve once; later calls, even with another namespace, are ignored. The
 * handler drops version and culture details, declines satellite "resources" requests, and reads a
 * resource named prefix.Name.dll. For example, "Foo, Version=..." under prefix "N" loads
 * "N.Foo.dll". A missing resource returns null, so resolution fails as usual. GetList joins all
 * resource names with newlines.
 */
using System.IO;
using System.Reflection;

namespace Lorrorio.Common.Source.Classes
{
    internal static class iEmbeddedResources
    {
        private static bool bmsInitialized = false;
        private static string smsContainerNamespace;
        internal static void EnsureInitialized(string ContainerNamespace)
        {
            if (bmsInitialized) return;

            bmsInitialized = true;
            smsContainerNamespace = ContainerNamespace;
            System.AppDomain.CurrentDomain.AssemblyResolve += zAssemblyResolveHandler;
        }

        private static Assembly zAssemblyResolveHandler(object sender, System.ResolveEventArgs args)
        {
            string assemblyName = args.Name;
            int commaPos = assemblyName.IndexOf(',');
            if (commaPos > 0) assemblyName = assemblyName.Substring(0, commaPos);
            if (assemblyName.EndsWith("resources")) return null;

            string resourcePath = string.Concat(smsContainerNamespace, ".", new AssemblyName(assemblyName).Name, ".dll");

            using (Stream assemblyStream = Assembly.GetExecutingAssembly().GetManifestResourceStream(resourcePath))
            {
                if (assemblyStream == null) return null;
                byte[] assemblyBytes = new byte[assemblyStream.Length];
                assemblyStream.Read(assemblyBytes, 0, assemblyBytes.Length);
                return Assembly.Load(assemblyBytes);
            }
        }

        public static string GetList()
        {
            return string.Join(System.Environment.NewLine, Assembly.GetExecutingAssembly().GetManifestResourceNames());
        }
    }
}
