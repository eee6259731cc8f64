/*
 * Initializes the application core once per process. Initialize first hooks an assembly-resolve
 * handler, then calls AppUI.Initialize and keeps the result in a static flag, so later calls
 * return true without running it again. A failure is logged and returns false, and because the
 * flag stays false, the next call tries again.
 */
using System;
using System.Reflection;
using System.Windows.Forms;

using Lorrorio.Coreless.CompanyInfo.Assemblies;
using Lorrorio.Core;
using Lorrorio.CoreUI;

namespace CommonSource
{
  static class CoreHelper
  {
    static bool mInitialized;
    static bool mResolverIsInitialized;

    internal static bool Initialize(string family, string title)
    { return Initialize(family, title, title); }

    internal static bool Initialize(string family, string longTitle, string shortTitle)
    {
      // Hooked before core initialization so that any assembly the runtime cannot find during
      // AppUI.Initialize already reaches the handler.
      InitializeAssemblyResolver();

      return InitializeEx (family, longTitle, shortTitle);
    }

    static bool InitializeEx(string family, string longTitle, string shortTitle)
    {
      if (!mInitialized)
        mInitialized = InitializeApp(family, longTitle, shortTitle);

      return mInitialized;
    } /* InitializeEx() */

    public static void InitializeAssemblyResolver()
    {
      if (mResolverIsInitialized)
        return;

      AppDomain.CurrentDomain.AssemblyResolve +=
        new ResolveEventHandler(AssemblyResolveHandler);

      mResolverIsInitialized = true;
    }

    static Assembly AssemblyResolveHandler(object sender, ResolveEventArgs args)
    {
      // Returning null tells the runtime this handler cannot resolve the request. The key is
      // lowercased, so ".Resources" also matches.
      if (KnownAssemblies.MakeKey(args.Name).ToLower().EndsWith(".resources"))
        return null;

      return SharedAssemblies.TryResolve(args);
    }

    static void Trace(params object[] info)
    {
    }

    static bool InitializeApp(string family, string longTitle, string shortTitle)
    {
      try 
      {
        AppUI.Initialize(family, longTitle, shortTitle);
        return true;
      }
      catch (Exception e) 
      {
        Log.Exception(e, "family", family, "longTitle", longTitle, "shortTitle", shortTitle); 
        return false;
      }
    }
  } /* class CoreHelper */
} /* end namespace CommonSource */
