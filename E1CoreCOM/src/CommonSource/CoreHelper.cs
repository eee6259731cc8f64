using System;
using System.Reflection;
using Lorrorio.Core;
using Lorrorio.CoreUI;
using Lorrorio.Coreless.CompanyInfo.Assemblies;

namespace CommonSource
{
internal static class CoreHelper
{
    private static bool mInitialized;
    private static bool mResolverIsInitialized;


    internal static bool Initialize(string family, string title)
    {
        return Initialize(family, title, title);
    }

    internal static bool Initialize(string family, string longTitle, string shortTitle)
    {
        // The resolver has to be in place before AppUI.Initialize, which may load shared
        // assemblies that the COM host cannot find on its own.
        InitializeAssemblyResolver();
        return InitializeEx(family, longTitle, shortTitle);
    }

    private static bool InitializeEx(string family, string longTitle, string shortTitle)
    {
        // A failed initialisation is not cached, so a later call retries; after the first success
        // the arguments of later calls are ignored.
        if (!mInitialized)
            mInitialized = InitializeApp(family, longTitle, shortTitle);

        return mInitialized;
    }

    public static void InitializeAssemblyResolver()
    {
        if (mResolverIsInitialized) return;
        // Registered only once, since each extra handler would run again for every failed assembly
        // load.
        AppDomain.CurrentDomain.AssemblyResolve += AssemblyResolveHandler;
        mResolverIsInitialized = true;
    }

    private static Assembly AssemblyResolveHandler(object sender, ResolveEventArgs args)
    {
        // Resource satellite lookups are left unresolved so that the loader can go on to its other
        // fallback satellites instead of failing here.
        var key = KnownAssemblies.MakeKey(args.Name);
        // in COM land, Interop.Word generated a satellite assembly looking for a resources file
        // for E1CoreCom - "E1CoreCOM.resources.dll" - oddly, this file should be embedded in the assembly - maybe other lines
        // deep in the guts of the interop stuff look for them instead.
        // so we allow this assembly to not resolve to allow the program to load other explicit "fallback" satellites
        // Chalk it up to other bizarre Microsoft quirks that make COM development mystifying.
        if (key.ToLower().EndsWith(".resources"))
        {
            return null;
        }

        var found = SharedAssemblies.TryResolve(args);
        return found;
    }

    private static void Trace(params object[] info)
    {
    }

    private static bool InitializeApp(string family, string longTitle, string shortTitle)
    {
        try
        {
            AppUI.Initialize(family, longTitle, shortTitle);
            return true;
        }
        catch (Exception ex)
        {
            // Errors are logged and reported as false rather than thrown, because the COM wrapper
            // discards the result.
            Log.Exception(ex, "family", family, "longTitle", longTitle, "shortTitle", shortTitle);
            return false;
        }
    }
}
}
