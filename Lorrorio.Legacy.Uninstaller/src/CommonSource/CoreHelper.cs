/*
 * Hooks assembly resolution and starts the core application once per process. Callers use either
 * Initialize overload, which registers the AppDomain resolver before running core initialization.
 * Two static flags share the state: the resolver flag stops the handler from being subscribed
 * twice. The initialized flag caches the first successful start, so a failed start is tried again
 * on the next call. Core failures are logged with their inputs and reported as false rather than
 * thrown.
 */
using System;
using System.Reflection;

namespace CommonSource
{
    internal static class CoreHelper
    {
        #region Fields

        //*****************************************************************************
        private static bool mInitialized = false;
        /// <summary>
        /// Set once the AssemblyResolve handler is attached, so repeated Initialize calls add no
        /// duplicate subscriptions.
        /// </summary>
        private static bool mResolverIsInitialized = false;

        #endregion Fields

        #region Initialization

        //*****************************************************************************
        internal static bool Initialize(string family, string title)
        {
            // The single title serves as both the long and the short title.
            return Initialize(family, title, title);
        }

        //*****************************************************************************
        internal static bool Initialize(string family, string longTitle, string shortTitle)
        {
            // The resolver goes in first so that assemblies which fail to load while the core app
            // starts can still reach the handler.
            InitializeAssemblyResolver();
            return InitializeEx(family, longTitle, shortTitle);
        }

        //*****************************************************************************
        private static bool InitializeEx(string family, string longTitle, string shortTitle)
        {
            // Only a false flag leads to another InitializeApp call; after one success, later
            // calls return true at once.
            if (!mInitialized)
            {
                mInitialized = InitializeApp(family, longTitle, shortTitle);
            }

            return mInitialized;
        }

        //*****************************************************************************
        public static void InitializeAssemblyResolver()
        {
            if (mResolverIsInitialized)
            {
                return;
            }

            AppDomain.CurrentDomain.AssemblyResolve += AssemblyResolveHandler;
            mResolverIsInitialized = true;
        }

        //*****************************************************************************
        private static Assembly AssemblyResolveHandler(object sender, ResolveEventArgs args)
        {
            // Requests whose key ends in ".resources" are declined with null instead of going to
            // the shared resolver.
            if (Lorrorio.Coreless.CompanyInfo.Assemblies.KnownAssemblies.MakeKey(args.Name).ToLower().EndsWith(".resources"))
            {
                return null;
            }

            return Lorrorio.Coreless.CompanyInfo.Assemblies.SharedAssemblies.TryResolve(args);
        }

        #endregion Initialization

        //*****************************************************************************
        private static void Trace(params object[] info)
        {
        }

        //*****************************************************************************
        internal static bool InitializeApp(string family, string longTitle, string shortTitle)
      {
         try
         {
            Lorrorio.Core.App.Initialize(family, longTitle, shortTitle);
            return true;
         }
         catch (Exception ex)
         {
            // The exception is logged with the three inputs and not rethrown, so callers only see
            // false.
            Lorrorio.Core.Log.Exception(ex, "family", family, "longTitle", longTitle, "shortTitle", shortTitle);
            return false;
         }
      }
    }
}
