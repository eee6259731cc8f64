/*
 * Performs one-time application startup by hooking an assembly-resolve handler on the current
 * AppDomain and then initializing the core app. Both Initialize overloads hook the resolver before
 * calling InitializeEx. Two static flags record the state: one keeps the handler from being added
 * twice, and the other caches a successful start.
 */
using System;
using System.Windows.Forms;
using System.Reflection;

using Lorrorio.Coreless.CompanyInfo.Assemblies;

namespace CommonSource
{
    #region CoreHelper

    internal static class CoreHelper
    {
        private static bool mInitialized = false;
        private static bool mResolverIsInitialized = false;

        #region Initialize

        internal static bool Initialize(string family, string title)
        {
            return Initialize(family, title, title);
        }

        internal static bool Initialize(string family, string longTitle, string shortTitle)
        {
            // Hooking the resolver first lets any assembly load that fails during InitializeEx
            // reach AssemblyResolveHandler.
            InitializeAssemblyResolver();

            return InitializeEx(family, longTitle, shortTitle);
        }

        #endregion

        #region InitializeEx

        private static bool InitializeEx(
            string family, string longTitle, string shortTitle)
        {
            // A false result is not cached, so a later call retries. Once it is true, later calls
            // return true without running again, even with different titles.
            if (!mInitialized)
                mInitialized = InitializeApp(family, longTitle, shortTitle);

            return mInitialized;
        }

        #endregion

        #region Interface

        public static void InitializeAssemblyResolver()
        {
            // Without this guard, a second subscription would run the handler twice for each
            // failed load.
            if (mResolverIsInitialized)
                return;

            AppDomain.CurrentDomain.AssemblyResolve += new ResolveEventHandler(AssemblyResolveHandler);
            mResolverIsInitialized = true;
        }

        static private Assembly AssemblyResolveHandler(object sender, ResolveEventArgs args)
        {
            string key = KnownAssemblies.MakeKey(args.Name).ToLower();
            // Lowercasing makes the suffix test case-insensitive. Returning null for satellite
            // resource assemblies leaves them unresolved, so resource lookup falls back instead of
            // searching the shared assemblies.
            if (key.EndsWith(".resources"))
                return null;

            return SharedAssemblies.TryResolve(args);
        }

        #endregion

        #region Helpers

        static private void Trace(params object[] info)
        {
        }

        static internal bool InitializeApp(string family, string longTitle, string shortTitle)
        {
            try
            {
                Lorrorio.Core.App.Initialize(family, longTitle, shortTitle);   
                return true;
            }
            catch (Exception ex)
            {
                // The three arguments are logged as name/value pairs. The exception becomes false,
                // so callers see a failed start rather than a throw.
                Lorrorio.Core.Log.Exception(ex, 
                    "family", family, 
                    "longTitle", longTitle,
                    "shortTitle", shortTitle);
                return false;
            }
        }

        #endregion
    }

    #endregion
}
