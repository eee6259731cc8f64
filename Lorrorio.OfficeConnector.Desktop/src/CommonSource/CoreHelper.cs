/*
 * Prepares the process for the shared core libraries. Initialize first hooks an assembly resolver
 * into the current AppDomain and then runs AppUI.Initialize once, reporting success as a bool.
 * Static flags guard both steps, so repeat calls are cheap and never attach a second handler. The
 * resolver goes first because AssemblyResolve only helps loads that happen after the handler is
 * attached.
 */
using Lorrorio.Common.Desktop;
using Lorrorio.Core;
using Lorrorio.Core.Utility;

using Lorrorio.CoreUI;

using System;
using System.Reflection;
using System.Windows.Forms;

namespace CommonSource
{
  // using common source files makes it easier to keep source code consistent across applications
  static class CoreHelper
  {
    #region Fields
    private static bool mInitialized = false;
    private static bool mResolverIsInitialized = false;
    #endregion

    #region Initialize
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
    /// A failed attempt leaves mInitialized false, so the next call tries InitializeApp again.
    /// After one success, every later call returns true without running it again.
    /// </summary>
    private static bool InitializeEx(string family, string longTitle, string shortTitle)
    {
      if (!mInitialized)
        mInitialized = InitializeApp(family, longTitle, shortTitle);

      return mInitialized;
    }
    #endregion

    #region Assembly Resolver
    public static void InitializeAssemblyResolver()
    {
      if (mResolverIsInitialized) return;

      AppDomain.CurrentDomain.AssemblyResolve += new ResolveEventHandler(AssemblyResolveHandler);
      mResolverIsInitialized = true;
    }

    static Assembly AssemblyResolveHandler(object sender, ResolveEventArgs args)
    {
      var lvResolveKey = Lorrorio.Coreless.CompanyInfo.Assemblies.KnownAssemblies.MakeKey(args.Name);
      // Satellite resource assembly names end in .resources. Answering null for them lets resource
      // lookup fall back to the neutral resources instead of going through the shared-assembly
      // lookup.
      if (lvResolveKey.ToLower().EndsWith(".resources")) return null; // RESX hack

      return Lorrorio.Coreless.CompanyInfo.Assemblies.SharedAssemblies.TryResolve(args);
    }
    #endregion
    #region Common Methods
    private static void Trace(params object[] info)        {        }

    private static bool InitializeApp(string family, string longTitle, string shortTitle)
    {
      try
      {
        AppUI.Initialize(family, longTitle, shortTitle);
        return true;
      }
      catch (Exception ex)
      {
        // Any failure is logged with all three arguments and turned into false for the caller.
        Log.Exception(ex, "family", family, "longTitle", longTitle, "shortTitle", shortTitle);
        return false;
      }
    }
    #endregion
  }
}
