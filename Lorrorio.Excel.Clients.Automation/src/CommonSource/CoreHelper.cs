/*
 * Sets up the shared framework for this process: it hooks an assembly-resolve handler on the
 * current AppDomain, then initializes the UI layer with a family and titles. Initialize always
 * installs the resolver first and then calls InitializeEx, which calls InitializeApp only until a
 * call succeeds and then caches that success. A failed attempt is logged and returns false, so a
 * later Initialize call tries again, while the resolver stays hooked either way.
 */
using System;
using System.Linq;
using System.Reflection;

using Lorrorio.Core;
using Lorrorio.CoreUI;

namespace CommonSource
{
    // Assumes the shared framework library exists from which to hook our resolver
    //
    static class CoreHelper
    {
        /// <summary>
        /// Becomes true only after InitializeApp returns true, so a failed attempt leaves it false.
        /// </summary>
        static bool mInitialized = false;
        /// <summary>
        /// Keeps the handler from being attached to AssemblyResolve more than once.
        /// </summary>
        static bool mResolverIsInitialized = false;

        //------------------------------------------------------------------------------------------
        // always call before using library
        //
        internal static bool Initialize(string family, string title)
        {
            // The single title is passed as both the long and the short title.
            return CoreHelper.Initialize(family, title, title);
        }

        internal static bool Initialize(string family, string longTitle, string shortTitle)
        {
            // The handler is attached before AppUI.Initialize runs, so any failed assembly load
            // during that call reaches AssemblyResolveHandler.
            CoreHelper.InitializeAssemblyResolver();

            return InitializeEx(family, longTitle, shortTitle);
        }

        //------------------------------------------------------------------------------------------
        static bool InitializeEx(string family, string longTitle, string shortTitle)
        {
            if (!mInitialized)
            {
                mInitialized = InitializeApp(family, longTitle, shortTitle);
            }

            return mInitialized;
        }

        //------------------------------------------------------------------------------------------
        public static void InitializeAssemblyResolver()
        {
            if (mResolverIsInitialized) return;
        
            AppDomain.CurrentDomain.AssemblyResolve += new ResolveEventHandler(AssemblyResolveHandler);
     
            mResolverIsInitialized = true;
        }

        //------------------------------------------------------------------------------------------
        // Method that can help assemblies find their way when being resolved...
        static Assembly AssemblyResolveHandler(object sender, ResolveEventArgs args)
        {
            // The key is lowered so that the ".resources" suffix test below ignores case.
            var lowerName = Lorrorio.Coreless.CompanyInfo.Assemblies.KnownAssemblies.MakeKey(args.Name).ToLower();

            //get out if asking for resources as assemblies
            if (lowerName.EndsWith(".resources"))
            {
                // Returning null means this handler supplies no assembly, so requests for resource
                // assemblies never reach TryResolve.
                return null;
            }

            return Lorrorio.Coreless.CompanyInfo.Assemblies.SharedAssemblies.TryResolve(args);
        }

        //------------------------------------------------------------------------------------------
        static void Trace(params object[] info)
        {
        }

        //---------------------------------------------------------------------
        // initialize our references to the framework
        static bool InitializeApp(string family, string longTitle, string shortTitle)
        {
            try
            {
                AppUI.Initialize(family, longTitle, shortTitle);

                return true;
            }
            catch (Exception e)
            {
                // The arguments are logged as name/value pairs, and the false result leaves
                // mInitialized unset.
                Log.Exception(e, "family", family, "longTitle", longTitle, "shortTitle", shortTitle);

                return false;
            }
        }

    }
}
