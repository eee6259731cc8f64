/*
 * Sets up the application core: an assembly resolve handler is subscribed to the current
 * AppDomain, then the UI layer is initialized with a family name and long and short titles. Static
 * flags keep each step from repeating once it has succeeded, and failures are logged and returned
 * as false instead of thrown.
 */
using System;
using System.Reflection;
using Lorrorio.Coreless;
using Lorrorio.Coreless.CompanyInfo;
using Lorrorio.Coreless.CompanyInfo.Assemblies;
using Lorrorio.CoreUI;

namespace CommonSource
{
    internal static class CoreHelper
    {
        private static bool mResolverIsInitialized;

        internal static bool Initialize(string family, string title) { return Initialize(family, title, title); }

        //{*************************************************}
        internal static bool Initialize(string family, string longTitle, string shortTitle)
        {
            // The handler is registered before the UI layer starts, so assembly lookups made
            // during that initialization already reach it.
            InitializeAssemblyResolver();
            return InitializeEx(family, longTitle, shortTitle);
        }

        private static bool mInitialized;
        private static bool InitializeEx(string family, string longTitle, string shortTitle)
        {
            // Only success is cached; after a false result, the next call runs InitializeApp
            // again.
            if (!mInitialized) mInitialized = InitializeApp(family, longTitle, shortTitle);
            return mInitialized;
        }

        public static void InitializeAssemblyResolver() {
            if (mResolverIsInitialized) return;

            AppDomain.CurrentDomain.AssemblyResolve += AssemblyResolveHandler;
            mResolverIsInitialized = true;
        }

        private static Assembly AssemblyResolveHandler(object sender, ResolveEventArgs args)
        {
            // Any request whose key ends in ".resources", in any case, gets null, which leaves
            // resource lookups to the runtime's default handling; all other requests go to
            // SharedAssemblies.TryResolve.
            if (KnownAssemblies.MakeKey(args.Name).ToLower().EndsWith(".resources"))
                return null;
            return SharedAssemblies.TryResolve(args);
        }

        private static bool InitializeApp(string family, string longTitle, string shortTitle)
        {
            try {
                AppUI.Initialize(family, longTitle, shortTitle);
                return true;
            }
            catch (Exception e) {
                Lorrorio.Core.Log.Exception(e, "family", family, "longTitle", longTitle, "shortTitle", shortTitle);
                return false;
            }
        }
    }
}
