/*
 * Keeps one static registry of assemblies known by simple name, and finds, loads and identifies
 * them. AppRootAssemblies and SharedAssemblies fill the registry from their static constructors,
 * so an entry exists only after its subclass has been initialized. SharedAssemblies.TryResolve
 * turns a resolve request into a lookup, then loads the file from the first folder that holds it.
 * AppRootAssemblies.GetCurrent picks the running application by trying the entry assembly, then
 * the call stack, and finally the core AppId.
 */
using System;
using System.Collections.Generic;
using System.Diagnostics;
using System.IO;
using System.Reflection;
using System.Text;
using Lorrorio.Coreless.CompanyInfo;
using Lorrorio.Coreless.Log;

namespace Lorrorio.Coreless.CompanyInfo.Assemblies
{
    public abstract class KnownAssemblies
    {
        /// <summary>
        /// A single dictionary is shared by every subclass, so app roots and shared assemblies sit
        /// side by side. Names must therefore be unique across both lists, and keys compare
        /// case-sensitively.
        /// </summary>
        protected static Dictionary<string, KnownAssembly> mAssemblies = new Dictionary<string, KnownAssembly>();

        protected static void Add(KnownAssembly a)
        {
            // Dictionary.Add throws on a repeated name. Thrown from a static constructor, that
            // shows up as a type initialization failure.
            mAssemblies.Add(a.Name, a);
        }

        public static string MakeKey(Assembly a)
        {
            return MakeKey(a.FullName);
        }

        public static string MakeKey(String name)
        {
            // AssemblyName parses a display name and keeps only the simple name, so a name
            // carrying version, culture and token parts keys as its bare simple name.
            var n = new AssemblyName(name);
            return n.Name;
        }

        public static KnownAssembly Get(string name)
        {
            var key = MakeKey(name);

            // An unknown name returns null instead of throwing, which lets a resolver decline
            // assemblies it does not manage.
            if (!mAssemblies.ContainsKey(key))
                return null;

            return mAssemblies[key];
        }

        public static KnownAssembly Get(Assembly a)
        {
            return Get(a.FullName);
        }

        public static String CoreFolder
        {
            get
            {
                // The stored per-user setting wins only when it is non-empty and names an existing
                // directory. Otherwise the Common folder under the company's program-files folder
                // is used.
                String path = iRegistry.GetUserSetting("SOFTWARE\\Event 1\\Common\\Config", "CoreFolder", "");

                if (!String.IsNullOrEmpty(path) && Directory.Exists(path))
                    return path;

                return iCompany.CommonProgramFiles;
            }

            set
            { iRegistry.SetValue(Microsoft.Win32.RegistryHive.LocalMachine, "SOFTWARE\\Event 1\\Common\\Config", "CoreFolder", value); }
        }
    }

    public abstract class KnownAssembly
    {
        public KnownAssembly(string nameSpace, string extension = ".dll")
        {
            Name = nameSpace;
            Extension = extension;
            FileName = nameSpace + extension;
        }

        protected const string DistributionCoreFolder = @"T:\CoreFolder\";

        private Assembly mAssembly;

        public string Name
        { get; private set; }

        public string Extension
        { get; private set; }

        public string FileName
        { get; private set; }

        /// <summary>
        /// Each probe sets this as a side effect, so after AssemblyFileExists it holds the last
        /// folder tried. TryLoad depends on that.
        /// </summary>
        public string FullPath
        { get; private set; }

        protected virtual bool AssemblyFileExists()
        {
            // The && short-circuits, so outside developer mode no probe runs and FullPath keeps
            // the value the subclass probe last set.
            return State.IsDeveloperMode && AssemblyFileFoundIn(DistributionCoreFolder);
        }

        internal Assembly TryLoad()
        {
            // A loaded assembly is cached, but a failed lookup is not, so every later call probes
            // the folders again.
            if (mAssembly != null)
                return mAssembly;

            if (!AssemblyFileExists())
                return null;

            mAssembly = Assembly.LoadFile(FullPath);
            return mAssembly;
        }

        protected bool AssemblyFileFoundIn(string folder)
        {
            FullPath = Path.Combine(folder, FileName);
            return File.Exists(FullPath);
        }
    }

    public class AppRootAssemblies : KnownAssemblies
    {
        /// <summary>
        /// The AppId for this library itself, with family Common. It is returned whenever no
        /// registered application can be chosen.
        /// </summary>
        public static readonly AppId CoreAppId;

        public static AppId GetCurrent(Dictionary<string, AppId> apps)
        {
            // With zero entries the result is CoreAppId. With one entry that entry is returned,
            // whatever the entry assembly is. Only two or more entries need the search below.
            switch (apps.Count)
            {
                case 0:
                    return CoreAppId;

                case 1:
                    return FirstApp(apps);

                default:
                    AppId appId = GetExeAssembly(apps);

                    if (appId != null)
                        return appId;

                    appId = GetComAssembly(apps);

                    if (appId != null)
                        return appId;

                    TraceAppNotFound(apps);
            
                    return CoreAppId;
            }
        }

        private static void TraceAppNotFound(Dictionary<string, AppId> apps)
        {
            if (!iLog.IsTracing)
                return;

            iLog.Add(DailyLogger.EntryType.Warning, CoreAppId.ShortTitle, "No app root assembly was recognized", "Count", apps.Count, "List", AppList(apps), "StackTrace", Environment.StackTrace);
        }

        private static string AppList(Dictionary<string, AppId> apps)
        {
            var sb = new StringBuilder();

            foreach (var value in apps.Values)
            {
                sb.Append(",");
                sb.Append(value.ShortTitle);
            }

            // Each title is written with a leading comma, and Substring(1) drops the first one:
            // titles A and B give ",A,B", then "A,B". This needs at least one entry, and
            // GetCurrent reaches it only with two or more.
            return sb.ToString().Substring(1);
        }

        private static AppId FirstApp(Dictionary<string, AppId> apps)
        {
            // With exactly one entry, the first value in enumeration order is the only app.
            foreach (var x in apps.Values)
                return x;

            return null;
        }

        private static AppId GetComAssembly(Dictionary<string, AppId> apps)
        {
            AppId appId = null;
            // Frames run from this method outward to the outermost caller, so the innermost frame
            // whose family has a registered candidate decides. Frames in this library map to
            // Common because its name contains Core, so a registered FunctionSelector entry is
            // matched before any caller frame is checked.
            StackFrame[] frames = new StackTrace().GetFrames();

            foreach (StackFrame frame in frames)
            {
                if (AppKeyFound(out appId, frame, apps))
                    break;
            }

            return appId;
        }

        private static AppId GetExeAssembly(Dictionary<string, AppId> apps)
        {
            // GetEntryAssembly is null when managed code is hosted by an unmanaged process. In
            // that case the stack search decides instead.
            var exe = Assembly.GetEntryAssembly();

            if (exe == null)
                return null;

            AppId appId;
            apps.TryGetValue(MakeKey(exe), out appId);
            return appId;
        }

        static AppRootAssemblies()
        {
            // A lookup made through KnownAssemblies directly does not run this constructor, so
            // app-root entries appear only once this class has been touched.
            CoreAppId = new AppId(Assembly.GetExecutingAssembly(), iCompany.AppFamily.Common, "Common", @"Common");
            AddLR(LR.ExcelRibbon);
            AddLR(LR.ExcelClient);
            AddOC(OC.SageMenuIntegration);
            AddOC(OC.OCIWizard);
            AddOC(OC.JCTran);
            AddOC(Common.ComClient);
            AddOC(Common.FunctionSelector);
        }

        private static void AddLR(string name)
        {
            // Each LR app gets the LR family, with LR.AppName as its short title and
            // LR.AppTitleBase as its long title. AddOC does the same with the OC values.
            Add(name, iCompany.AppFamily.LibertyReports, LR.AppName, LR.AppTitleBase);
        }

        private static void AddOC(string name)
        {
            Add(name, iCompany.AppFamily.OfficeConnector, OC.AppName, OC.AppTitleBase);
        }

        public static class LR
        {
            public static string ExcelClient = @"Lorrorio.LibertyReports.Clients.Excel";
            public static string ExcelRibbonAdx = "Lorrorio.LibertyReports.Clients.Excel.Ribbon";
            public static string ExcelRibbon = "Lorrorio.LibertyReports.Excel.Ribbon";
            public static string AppName = @"Liberty Reports";
            public static string AppTitleBase = @"Event 1 " + AppName;
        }

        public static class OC
        {
            public static string SageMenuIntegration = @"EvmeRix";
            public static string OCIWizard = @"Lorrorio.OfficeConnector.Import.Wizard";
            public static string JCTran = @"Lorrorio.OfficeConnector.Import.JCTran";
            public static string AppName = @"Office Connector";
            public static string AppTitleBase = @"Sage " + AppName;
        }

        public static class FC
        {
            public static string Manager = @"FCMGR";
            public static string AppName = "Forecast";
            public static string AppTitleBase = @"Event 1 " + AppName;
        }

        private static class Common
        {
            public static string ComClient = @"E1CoreCOM";
            public static string FunctionSelector = @"Lorrorio.Common.FunctionSelector";
        }

        protected static void Add(string name, string family, string shortTitle, string longTitle)
        {
            // The entry is registered before its titles are set. The dictionary holds this same
            // object, so lookups see the assignments below.
            var rootAssembly = new AppRootAssembly(name);
            KnownAssemblies.Add(rootAssembly);
            rootAssembly.Family = family;
            rootAssembly.ShortTitle = shortTitle;
            rootAssembly.LongTitle = longTitle;
        }

        private static bool AppKeyFound(out AppId appId, StackFrame frame, Dictionary<string, AppId> apps)
        {
            // Within a family, candidates are tried in a fixed priority and the first one present
            // in apps wins. An empty or unlisted family falls through to NotFound.
            var family = iCompany.AppFamily.FromFrame(frame);

            switch (family)
            {
                case iCompany.AppFamily.LibertyReports:
                    if (apps.TryGetValue(LR.ExcelClient, out appId))
                        return true;

                    if (apps.TryGetValue(LR.ExcelRibbonAdx, out appId))
                        return true;

                    if (apps.TryGetValue(LR.ExcelRibbon, out appId))
                        return true;

                    break;

                case iCompany.AppFamily.OfficeConnector:
                    if (apps.TryGetValue(OC.JCTran, out appId))
                        return true;

                    if (apps.TryGetValue(OC.OCIWizard, out appId))
                        return true;

                    if (apps.TryGetValue(OC.SageMenuIntegration, out appId))
                        return true;

                    break;

                case iCompany.AppFamily.Common:
                    if (apps.TryGetValue(Common.FunctionSelector, out appId))
                        return true;

                    break;
            }

            return NotFound(out appId);
        }

        private static bool NotFound(out AppId appId)
        {
            appId = null;
            return false;
        }
    }

    public class AppRootAssembly : KnownAssembly
    {
        public AppRootAssembly(string name)
            : base(name, ".dll")
        { }

        public String Family
        { get; internal set; }

        public String LongTitle
        { get; internal set; }

        public String ShortTitle
        { get; internal set; }

        protected override bool AssemblyFileExists()
        {
            // App roots are looked for first in the program-files root from iDirectory, then in
            // the developer folder.
            if (AssemblyFileFoundIn(iDirectory.ProgramFiles))
                return true;

            return base.AssemblyFileExists();
        }
    }

    public class SharedAssemblies : KnownAssemblies
    {

        public static Assembly TryResolve(ResolveEventArgs args)
        {
            // The as cast yields null for app-root entries, so this resolver loads only shared
            // assemblies.
            var shared = Get(args.Name) as SharedAssembly;

            if (shared == null)
                return null;

            return shared.TryLoad();
        }

        static SharedAssemblies()
        {
            AddByName("Lorrorio.Coreless");
            AddByName("Lorrorio.Core");
            AddByName("Lorrorio.CoreUI");
            AddByName("Lorrorio.Core.LogMonitor");
            AddByName("Lorrorio.Core.LogMonitor.UI");
            AddByName("Lorrorio.Core.Parser");
            AddByName("Lorrorio.Licensing.Core");
            AddByName("Lorrorio.Licensing.Ui");
            AddByName("CommonDesktop");
        }

        private static void AddByName(string name)
        {
            Add(new SharedAssembly(name));
        }
    }

    public class SharedAssembly : KnownAssembly
    {
        public SharedAssembly(string name)
            : base(name, ".dll")
        { }

        protected override bool AssemblyFileExists()
        {
            // CoreFolder is re-read on each probe, so a changed setting takes effect on the next
            // load attempt.
            if (AssemblyFileFoundIn(KnownAssemblies.CoreFolder))
                return true;

            return base.AssemblyFileExists();
        }
    }
}
