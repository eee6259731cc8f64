// Stand-in for the accounting host's Sage.Activation.AssemblyResolver (Sage.LS1.Core, found through
// the GAC): while Enabled, assemblies the runtime cannot find are looked for in the resolve paths;
// "tspath://shared" is the host's shared directory from the registry.
using System;
using System.Collections.Generic;
using System.IO;
using System.Reflection;
using Microsoft.Win32;

namespace Sage.Activation
{
    public static class AssemblyResolver
    {
        private static readonly List<string> mPaths = new List<string>();
        private static bool mEnabled;

        public static bool Enabled
        {
            get { return mEnabled; }
            set
            {
                if (value == mEnabled)
                    return;
                if (value)
                    AppDomain.CurrentDomain.AssemblyResolve += Resolve;
                else
                    AppDomain.CurrentDomain.AssemblyResolve -= Resolve;
                mEnabled = value;
            }
        }

        public static void AddResolvePath(string unresolvedURL)
        {
            string path = unresolvedURL;
            if (unresolvedURL.StartsWith("tspath://", StringComparison.OrdinalIgnoreCase))
            {
                if (!string.Equals(unresolvedURL.Substring(9), "shared", StringComparison.OrdinalIgnoreCase))
                    throw new ArgumentException("Unknown resolve path " + unresolvedURL, "unresolvedURL");
                using (RegistryKey key = Registry.LocalMachine.OpenSubKey(@"SOFTWARE\Timberline\General"))
                    path = key?.GetValue("Shared Directory") as string;
                if (string.IsNullOrEmpty(path))
                    throw new InvalidOperationException("The shared directory is not set in the registry.");
            }
            lock (mPaths)
                if (!mPaths.Contains(path))
                    mPaths.Add(path);
        }

        private static Assembly Resolve(object sender, ResolveEventArgs args)
        {
            string file = new AssemblyName(args.Name).Name + ".dll";
            lock (mPaths)
                foreach (string path in mPaths)
                    if (File.Exists(Path.Combine(path, file)))
                        return Assembly.LoadFrom(Path.Combine(path, file));
            return null;
        }
    }
}
