/*
 * Prepares the process before any setup work: it registers an assembly-resolve handler once per
 * AppDomain and then initializes the shared App object with a family and titles. Initialize always
 * installs the resolver first, so assembly loads that fail during App.Initialize already reach the
 * handler. The handler lets resource-satellite lookups fail and sends every other name to the
 * shared-assembly resolver. InitializeApp turns any initialization exception into a logged false
 * result.
 */
using System;
using System.Reflection;
using Lorrorio.Core;
using ResolveEventHandler = System.ResolveEventHandler;


namespace CommonSource
{
    static internal class CoreHelper
    {
        private static bool mInitialized;
        private static bool mResolverIsInitialized;

        internal static bool Initialize(string family, string title)
        {
            return Initialize(family, title, title);
        }
        internal static bool Initialize(string family, string longTitle, string shortTitle)
        {
            InitializeAssemblyResolver();

            return InitializeEx(family, longTitle, shortTitle);
        }

        /// <summary>
        /// Only a successful result is cached, so after a failure the next call runs InitializeApp
        /// again.
        /// </summary>
        private static bool InitializeEx(string family, string longTitle, string shortTitle)
        {
            if (!mInitialized)
            {
                mInitialized = InitializeApp(family, longTitle, shortTitle);
            }

            return mInitialized;
        }

        public static void InitializeAssemblyResolver()
        {
            // The flag keeps a second call from subscribing the handler twice.
            if (mResolverIsInitialized)
                return;

            AppDomain.CurrentDomain.AssemblyResolve += AssemblyResolveHandler;
            mResolverIsInitialized = true;
        }

        private static Assembly AssemblyResolveHandler(object sender, ResolveEventArgs args)
        {
            //Setup1.Resources.EN_US.resources, etc
            if (Lorrorio.Coreless.CompanyInfo.Assemblies.KnownAssemblies.MakeKey(args.Name).ToLower().EndsWith(".resources"))
                return null;

            return Lorrorio.Coreless.CompanyInfo.Assemblies.SharedAssemblies.TryResolve(args);


        }

        static void Trace(params object[] info)
        {
        }

        internal static bool InitializeApp(string family, string longTitle, string shortTitle)
        {
            try
            {
                App.Initialize(family, longTitle, shortTitle);

                return true;
            }
            catch (Exception ex)
            {
                Log.Exception(ex, "family", family, "longTitle", longTitle, "shortTitle", shortTitle);

                return false;
            }
        }
    }
}
