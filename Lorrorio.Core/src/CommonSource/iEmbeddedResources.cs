/*
 * Loads dependent assemblies from resources embedded in the executing assembly when normal
 * resolution fails. EnsureInitialized must run before the first such load; it records the resource
 * namespace and hooks AppDomain.AssemblyResolve once, ignoring later calls and their namespace.
 */
using System;
using System.Reflection;

namespace CommonSource
{
    internal static class iEmbeddedResources
    {
        private static bool bmsInitialized = false;
        private static string smsContainerNamespace;

        internal static void EnsureInitialized(string ContainerNamespace)
        {
            if (bmsInitialized) { return;}
            
            bmsInitialized = true;
            smsContainerNamespace = ContainerNamespace;
            AppDomain.CurrentDomain.AssemblyResolve += zAssemblyResolveHandler;            
        }

        private static Assembly zAssemblyResolveHandler(object sender, ResolveEventArgs args)
        {
            var lsEmbedResourceName = (new AssemblyName(args.Name)).Name;
            // Requests whose simple name ends in "resources", in any case, return null and stay
            // unresolved here.
            if (lsEmbedResourceName.ToLower().EndsWith("resources")) { return null; }

            // A request for Foo, Version=... under namespace N looks up the resource N.Foo.dll.
            var lsResourceName = $"{smsContainerNamespace}.{lsEmbedResourceName}.dll";
            using (var stream = Assembly.GetExecutingAssembly().GetManifestResourceStream(lsResourceName))
            {
                if (stream == null) { return null; }
                var b = new Byte[stream.Length];
                stream.Read(b, 0, b.Length);
                return Assembly.Load(b);
            }
        }

        public static string GetList()
        {
            return String.Join(Environment.NewLine, Assembly.GetExecutingAssembly().GetManifestResourceNames());
        }
    }
}
