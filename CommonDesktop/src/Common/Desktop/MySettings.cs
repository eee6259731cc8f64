/*
 * Reads and writes the desktop's user options through one Settings store under
 * "Desktop"/"Options". Each property passes a default that is returned when the key has not been
 * saved yet. The reports folder default comes from a chain: first a command-line argument that is
 * an existing directory, then a Reports subfolder under the application root, then, in developer
 * mode only, a fixed development assets folder.
 */
using System;
using System.Diagnostics;
using System.IO;
using Lorrorio.Core;
using Lorrorio.Core.Utility;

namespace Lorrorio.Common.Desktop
{
    public static class MySettings
    {
        /// <summary>
        /// Shared by every property, so all options go to the same store. Each getter reads that
        /// store on every access instead of caching the value.
        /// </summary>
        private static Settings omPreferences = new Settings("Desktop","Options",false);

        #region Properties
        public static string LastActiveTab
        {
            get { return omPreferences.Get("LastActiveTab", (string)null); }
            set { omPreferences.Set("LastActiveTab", value); }
        }

        public static string ReportsFolder
        {
            // The argument is evaluated before Get runs, so the default is worked out on every
            // read, with its command-line scan and directory checks, even when a value is already
            // stored.
            get { return omPreferences.Get("ReportsFolder", DefaultReportsFolder()); }
            set { omPreferences.Set("ReportsFolder", value); }
        }

        /// <summary>
        /// A command-line argument naming an existing directory wins; otherwise the Reports
        /// subfolder under the application root is used.
        /// </summary>
        private static string DefaultReportsFolder()
        {
            // Returns an empty string when no argument fits. Directory.Exists returns false for
            // that string, so the Reports fallback is used.
            string path = GetReportsFolderFromCommandLine();
            if (Directory.Exists(path)) return path;
            return DefaultReportsFolder("Reports", Core.Folders.System.Application);
        }

        public static string DefaultReportsFolder(string subfolder, string appRoot)
        {
            // Combines the subfolder with appRoot. The result may not exist yet;
            // TryDevelopmentPath decides what happens then.
            string path = Files.QualifyPath(subfolder, appRoot);
            
            TryDevelopmentPath(ref path);

            return path;
        }

        /// <summary>
        /// Leaves an existing path alone. Outside developer mode it logs a warning and keeps the
        /// missing path, so callers can receive a folder that does not exist.
        /// </summary>
        private static void TryDevelopmentPath(ref string path)
        {
            if (Directory.Exists(path)) return;
            if (!State.IsDeveloperMode)
            {
                Log.Warning(path, "Exists", "Unfortunately not.");
                return;
            }

            // If the path contains an \OCI\ segment, the OCI assets folder is chosen; otherwise
            // the folder named after App.Family.
            path = @"T:\git\Distribution\Assets\" + (path.Contains(@"\OCI\") ? "OCI" : App.Family);
        }

        private static string GetReportsFolderFromCommandLine()
        {
            var args = Environment.GetCommandLineArgs();
            // Starts at index 1 because element 0 of GetCommandLineArgs is the program itself. The
            // first argument that is an existing directory wins.
            for (int ili = 1; ili <= args.Length - 1; ili++)
            {
                string slValue = args[ili];

                Log.Trace("Processing Command Line Parameter", "ili", ili, "slValue", slValue);
                if (Directory.Exists(slValue)) return slValue;
            }
            return String.Empty;
        }

        internal static int StartPositionLeft
        {
            get { return omPreferences.Get("StartPositionLeft", 100); }
            set { omPreferences.Set("StartPositionLeft", value); }
        }

        internal static int StartPositionTop
        {
            get { return omPreferences.Get("StartPositionTop", 100); }
            set { omPreferences.Set("StartPositionTop", value); }
        }

        internal static int WindowWidth
        {
            get { return omPreferences.Get("WindowWidth", 800); }
            set { omPreferences.Set("WindowWidth", value); }
        }

        internal static int WindowHeight
        {
            get { return omPreferences.Get("WindowHeight", 600); }
            set { omPreferences.Set("WindowHeight", value); }
        }

        internal static string WelcomePageVersion
        {
            get { return omPreferences.Get("WelcomePageVersion", "Unset"); }
            set { omPreferences.Set("WelcomePageVersion", value); }
        }

        public static bool ShowWelcomePage
        {
            get { return omPreferences.Get("ShowWelcomePage", false); }
            set { omPreferences.Set("ShowWelcomePage", value); }
        }

        public static IntPtr MainWindowHandle
        {
            get
            {
                // The handle is stored as an int; zero means none has been saved and is read back
                // as IntPtr.Zero.
                var iLong = omPreferences.Get("MainWindowHandle", 0);
                if (iLong == 0) return IntPtr.Zero;
                return new IntPtr(iLong);
            }
            set
            {
                omPreferences.Set("MainWindowHandle", (int)value);
            }
        }
        #endregion
    }
}
