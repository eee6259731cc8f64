/*
 * Loads dependent assemblies from resources embedded in the executing assembly when the runtime
 * can't find them. EnsureInitialized records the resource namespace and attaches the resolve
 * handler on its first call only; later calls, even with a different namespace, change nothing.
 * GetList returns the embedded resource names, one per line.
 */
using System;
using System.IO;
using System.Reflection;

namespace Lorrorio.OC.Import.Wizard.Lorrorio.Common.Source.Classes
{
    sealed class iEmbeddedResources
    {
        static bool bmsInitialized;
        static string smsContainerNamespace;

        private iEmbeddedResources()
        {
        }

        internal static void EnsureInitialized(string ContainerNamespace)
        {
            if (!bmsInitialized)
            {
                bmsInitialized = true;
                smsContainerNamespace = ContainerNamespace;
                AppDomain.CurrentDomain.AssemblyResolve += new ResolveEventHandler(zAssemblyResolveHandler);
            }
        }

        /// <summary>
        /// For "Foo, Version=...", the handler looks up the resource "&lt;namespace&gt;.Foo.dll",
        /// reads it whole into a byte array of the stream's length and loads it from bytes. Names
        /// ending in "resources", and names with no matching resource, yield null and leave
        /// resolution to the runtime.
        /// </summary>
        static Assembly zAssemblyResolveHandler(object sender, ResolveEventArgs args)
        {
            Assembly result;
            string assemblyName;
            string resourceName;
            int commaPosition;

            assemblyName = args.Name;
            commaPosition = args.Name.IndexOf(",");
            if (commaPosition > 0)
                assemblyName = assemblyName.Substring(0, commaPosition);
            if (assemblyName.EndsWith("resources"))
                result = null;
            else
            {
                resourceName = smsContainerNamespace + "." + (new AssemblyName(assemblyName).Name + ".dll");
                using (Stream assemblyStream = Assembly.GetExecutingAssembly().GetManifestResourceStream(resourceName))
                {
                    if (assemblyStream == null)
                        return null;
                    byte[] assemblyData = new byte[checked((int)(assemblyStream.Length - 1L) + 1)];
                    assemblyStream.Read(assemblyData, 0, assemblyData.Length);
                    result = Assembly.Load(assemblyData);
                }
            }
            return result;
        }

        public static string GetList()
        {
            return string.Join(Environment.NewLine, Assembly.GetExecutingAssembly().GetManifestResourceNames());
        }
    }
}
