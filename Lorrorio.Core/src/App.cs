/*
 * Tracks the applications that call Initialize, exposes the current one's family, titles, version
 * and paths, keeps a list of diagnostic file paths, and runs periodic housekeeping. Initialize
 * adds or replaces an AppId entry in mApps on every call, but only the first call creates
 * MaintenanceTasks. MaintenanceTasks runs a five-second timer that checks a schedule kept under
 * the "MaintenanceTasks" settings section. When maintenance is due, it clears temp files, old logs
 * and environment reports and refreshes the WebInfo file on a separate task. The current-app
 * properties are resolved from mApps on each read. Reading DiagnosticFiles also writes a fresh
 * environment report whenever a generator delegate is set.
 */
using Microsoft.VisualBasic.ApplicationServices;
using System;
using System.Collections.Generic;
using System.Data.SqlTypes;
using System.Diagnostics;
using System.IO;
using System.Linq;
using System.Reflection;
using System.Runtime.CompilerServices;
using System.Threading.Tasks;
using System.Timers;
using static System.DateTime;
using E1 = Lorrorio.Core;
using E1Coreless = Lorrorio.Coreless;
using Lorrorio.Coreless.CompanyInfo.Assemblies;
using Lorrorio.Core.Folders;
using Lorrorio.Core.Net;
using Lorrorio.Core.Properties;
using Lorrorio.Core.Reporting;
using Lorrorio.Core.Utility;

namespace Lorrorio.Core
{
    public static class App
    {
        public delegate EnvironmentReport GenerateEnvironmentReportDelegate();

        internal const string Namespace = "Lorrorio.Core";
        private static readonly string mInstanceID =  Guid.NewGuid().ToString("N");

        /// <summary>
        /// Set by a host to supply the environment report. While it is null,
        /// CreateEnvironmentReportFile returns null and DiagnosticFiles adds no report.
        /// </summary>
        public static GenerateEnvironmentReportDelegate GenerateEnvironmentReport;

        /// <summary>
        /// Computed once, at type initialization, from the bitness of the running process.
        /// </summary>
        public static string Bitness { get; private set; } = Environment.Is64BitProcess ? "64-bit" : "32-bit";

        internal static bool IsInitialized { get; private set; } = false;

        [Obsolete("This method was removed on 2017-12-28. OC 2459 still refers to this method, so it was re-added as Obsolete for compatibility with legacy VB6 OC2459. Once we drop support for that version we can delete this method.", true)]
        public static void ReInitializeForComClients(string family, string longTitle, string shortTitle)
        {
            // Marked obsolete as an error, so source that calls it no longer compiles. The body
            // only traces its arguments.
            Log.Trace(shortTitle, nameof(family), family, nameof(longTitle), longTitle);
        }

        public static void Initialize(string family, string title)
        {
            // Uses the one title as both the long and the short title.
            Initialize(family, title, title);
        }

        public static void Initialize(string family, string longTitle, string shortTitle)
        {
            // The app entry is registered on every call, including repeat calls, before the guard
            // below is checked.
            var appId = UpdateAppsCollection(family, longTitle, shortTitle);            

            Log.Trace(longTitle, nameof(family), family, nameof(Version), appId.Version, nameof(Path), appId.Path, nameof(Bitness), Bitness, nameof(Environment.CommandLine), Environment.CommandLine);
            // Only the first call starts maintenance. Later calls only replace the registration
            // and log it.
            if (IsInitialized) return;
            
            IsInitialized = true;
            // This must follow the registration above, because the constructor reads
            // IsInstallerContext, which reads LongTitle of the current app.
            mMaintenanceTasks = new MaintenanceTasks();
        }
        
        private static AppId UpdateAppsCollection(string family, string longTitle, string shortTitle)
        {
            // RootAssembly is the entry assembly or, when there is none, the outermost calling
            // assembly found on the stack that is not excluded.
            var appId = new AppId(RootAssembly, family, longTitle, shortTitle);

            // A duplicate key replaces the earlier AppId with a warning. Without the Remove,
            // Dictionary.Add would throw on the duplicate.
            if (mApps.ContainsKey(appId.Key))
            {
                Log.Warning("Re-initializing", nameof(appId.Key), appId.Key, nameof(family), family, nameof(shortTitle), shortTitle);
                mApps.Remove(appId.Key);
            }

            mApps.Add(appId.Key, appId);
            Log.Trace("Added", nameof(appId.Key), appId.Key, nameof(family), family, nameof(shortTitle), shortTitle);
            return appId;
        }

        public static void AddDiagnosticFile(string File)
        {
            // Uses an exact, case-sensitive match on the path string, so "C:\x.txt" and "c:\x.txt"
            // are both kept.
            if (smlDiagnosticFiles.Contains(File)) return;

            Log.Trace(nameof(File), File);
            smlDiagnosticFiles.Add(File);
        }

        /// <summary>
        /// Each read writes a new report file when a generator is set, so read it once and reuse
        /// the result.
        /// </summary>
        public static List<string> DiagnosticFiles => GetDiagnosticFilesAndEnvironmentReport();

        private static List<string> GetDiagnosticFilesAndEnvironmentReport()
        {
            var environmentPath = CreateEnvironmentReportFile();

            // Without a report, the shared list itself is returned, so a caller that modifies it
            // changes later results. With a report, a copy with the report path appended is
            // returned.
            if (string.IsNullOrEmpty(environmentPath)) return smlDiagnosticFiles;

            var files = new List<string>(smlDiagnosticFiles);
            files.Add(environmentPath);
            return files;
        }

        public static string CreateEnvironmentReportFile()
        {
            // The delegate is read once into a local. The null-conditional call then skips the
            // invocation when no generator is set.
            var methodToCall = GenerateEnvironmentReport;
            var report = methodToCall?.Invoke();
            // A generator that returns null also yields null. Otherwise the report's HTML is saved
            // to a temp file.
            return report == null ? null : Files.SaveTextToTempFile(report.ToHTML(), "Environment Report.htm");
        }

        public static void AddDiagnosticFilesLegacy(string tabDelimitedFilePaths)
        {
            // For example, "a.log\t\tb.log" splits into "a.log", "" and "b.log". The empty entry
            // is added like any other, and repeats are dropped by AddDiagnosticFile.
            var files = tabDelimitedFilePaths.Split('\t');
            foreach (var item in files) AddDiagnosticFile(item);
        }

        /// <summary>
        /// Builds the seed list for smlDiagnosticFiles: the log path plus five fixed file names in
        /// the all-users common data folder. Each is listed whether or not it exists.
        /// </summary>
        private static List<string> zzCoreDiagnosticFiles()
        {
            var files = new List<string>();
            files.Add(Log.FilePath);

            var dir = Folders.AppData.Common(Folders.AppData.Scope.AllUsers);
            files.Add(dir + @"\e1ErrLog.txt");
            files.Add(dir + @"\Trace.txt");
            files.Add(dir + @"\Intrinzk.ini");
            files.Add(dir + @"\LicenseRequest.xml");
            files.Add(dir + @"\ServerResponse.xml");

            return files;
        }

        /// <summary>
        /// Registered apps, keyed by AppId.Key. UpdateAppsCollection keeps one entry per key.
        /// </summary>
        private static Dictionary<string, AppId> mApps = new Dictionary<string, AppId>();

        private static AppId ThisApp
        {
            // Resolved from mApps by AppRootAssemblies.GetCurrent on every read. Every current-app
            // property below goes through it.
            get => AppRootAssemblies.GetCurrent(mApps);
        }

        public static string AssemblyFile => ThisApp.AssemblyFile;
        public static string Family => ThisApp.Family;
        public static string ShortTitle => ThisApp.ShortTitle;
        public static string LongTitle => ThisApp.LongTitle;
        public static string Path => ThisApp.Path;
        public static string Version => ThisApp.Version;

        static bool? mIsInstallerContext;
        public static bool IsInstallerContext
        {
            get
            {
                // An explicitly set value wins. Otherwise the answer is recomputed from LongTitle
                // on each read, ignoring case; for example, a long title of "Tool Installer" gives
                // true.
                if (mIsInstallerContext is object) return mIsInstallerContext.ToBool();
                return LongTitle.ContainsAny(InstallerKeywords, StringComparison.OrdinalIgnoreCase);
            }
            set
            {
                mIsInstallerContext = value;
                Log.Trace(mIsInstallerContext);
            }
        }

        static string[] InstallerKeywords
        {
            get => new[] { "Setup", "Install" };
        }

        public static string GetVersion() => "Version " + Version;

        internal static Assembly RootAssembly
        {
            get => zzGetRootAssembly();
        }

        private static Assembly zzGetRootAssembly()
        {
            // GetEntryAssembly returns null when the process was not started from a managed
            // executable, for example when unmanaged code loads this library.
            var root = Assembly.GetEntryAssembly();
            return root is null ? zzGetPenultimateAssembly() : root;
        }

        private static Assembly zzGetPenultimateAssembly()
        {
            // Assemblies whose location contains any of these strings are skipped. This includes
            // every assembly under the Windows .NET framework folder.
            var excludedPaths = new[] {
                "AddinExpress.MSO.2005.dll",
                "mscorlib.dll",
                // OC 1759 - do not target the .NET assemblies, or anything that calls down into .NET
                Files.QualifyPath("Microsoft.Net", Environment.GetEnvironmentVariable("windir"))
                };

            // Frames run from this method outward, so after Distinct the Last match is the
            // outermost calling assembly that is not excluded. Last throws
            // InvalidOperationException when every assembly is excluded.
            var penultimateAppAssembly = new StackTrace()
                .GetFrames()
                .Select(f => f.GetMethod().ReflectedType.Assembly)
                .Distinct()
                .Last(assm => !excludedPaths.Any(path => assm.Location.Contains(path)));

            return penultimateAppAssembly;
        }

        /// <summary>
        /// Owns the maintenance timer and the in-memory due time. LastPerformed, Interval and
        /// LastVersion are read from and written to Settings under the MaintenanceTasks section on
        /// each access.
        /// </summary>
        private class MaintenanceTasks
        {
            System.Timers.Timer mTimer;
            const string mcMaintenanceSettings = "MaintenanceTasks";

            public MaintenanceTasks()
            {
                // Under an installer, no timer is created and no version is recorded.
                if (IsInstallerContext)
                {
                    Log.Trace($"Skipping maintenance tasks due to executing under an installer context.");
                    return;
                }

                UpdateMaintenanceSchedule();
                // The timer fires every 5 seconds on a thread-pool thread, while the schedule
                // itself is measured in hours.
                mTimer = new System.Timers.Timer(5000);
                mTimer.Elapsed += mTimer_Elapsed;
                mTimer.Start();

                zzPerformOneTimeUpgrades();
            }

            void zzPerformOneTimeUpgrades()
            {
                // Returns early only when LastVersion is already set and is not older than the
                // running version. A first run or an upgrade therefore records CurrentVersion.
                if (!ShouldPerformOneTimeUpgrades && !string.IsNullOrEmpty(LastVersion)) return;

                LastVersion = CurrentVersion;
            }

            bool ShouldPerformOneTimeUpgrades
            {
                get
                {
                    var lastVersion = LastVersion;
                    // On a first-ever run LastVersion is empty, so no upgrade runs; it is then
                    // recorded by zzPerformOneTimeUpgrades.
                    if (string.IsNullOrEmpty(lastVersion)) return false;

                    return lastVersion.CompareVersion(CurrentVersion) == CompareResult.Less;
                }
            }

            int Interval
            {
                // Hours between maintenance runs; the default is 6.
                get => Settings.GetCommon(mcMaintenanceSettings, nameof(Interval), 6);
                set => Settings.SetCommon(mcMaintenanceSettings, nameof(Interval), value);
            }

            /// <summary>
            /// Held in memory only, and rebuilt from LastPerformed plus Interval by
            /// UpdateMaintenanceSchedule.
            /// </summary>
            DateTime nextScheduledMaintenance;

            bool IntervalElapsed()
            {
                if (Now < nextScheduledMaintenance) return false; // no maintenance this cycle

                // Once due, the time is recomputed so that a LastPerformed or Interval changed
                // since scheduling moves it first. For example, with LastPerformed 08:00 and
                // Interval 6 the due time is 14:00. A tick at 14:00:05 recomputes 14:00 and
                // returns true, the run stores 14:00:05, and the next due time becomes 20:00:05.
                UpdateMaintenanceSchedule();
                return Now > nextScheduledMaintenance; // late (or patient)
            }

            void UpdateMaintenanceSchedule()
            {
                var newSchedule = LastPerformed.AddHours(Interval);
                // Logs only when the due time actually changes, so the five-second checks don't
                // log repeatedly.
                if (newSchedule == nextScheduledMaintenance) return;

                nextScheduledMaintenance = newSchedule;
                Log.Trace("Scheduling maintenance tasks", nameof(nextScheduledMaintenance), nextScheduledMaintenance);
            }

            DateTime LastPerformed
            {
                // With nothing stored, the default is Interval hours before now, so a fresh
                // install is due almost at once.
                get => Settings.GetCommon(mcMaintenanceSettings, nameof(LastPerformed), Now.AddHours(-Interval));
                set => Settings.SetCommon(mcMaintenanceSettings, nameof(LastPerformed), value);
            }

            string CurrentVersion
            {
                // This is the version of the assembly containing this code, not the version of the
                // app registered through Initialize.
                get => Assembly.GetExecutingAssembly().GetName().Version.ToString();
            }

            string LastVersion
            {
                get => Settings.GetCommon(mcMaintenanceSettings, nameof(LastVersion), "");
                set => Settings.SetCommon(mcMaintenanceSettings, nameof(LastVersion), value);
            }

            private void mTimer_Elapsed(object sender, ElapsedEventArgs e)
            {
                // Runs on every tick, whether or not maintenance is due.
                State.RefreshTracingState();

                if (!IntervalElapsed()) return;

                // The work runs on a separate task so the timer thread returns at once. Exceptions
                // thrown there stay inside that task and do not reach this handler.
                Task.Factory.StartNew(PerformMaintenanceTasks);
            }

            [MethodImpl(MethodImplOptions.NoInlining)]
            void PerformMaintenanceTasks()
            {
                Log.Trace("Starting periodic maintenance");
                // Stamped at the start, so the next due time counts from when this run began.
                // Later ticks during the run then recompute a due time in the future and are not
                // due.
                LastPerformed = Now;
                // The steps run in order with no catch here, so an exception from DeleteTempFiles
                // or DeleteOldLogs ends the run and skips the steps after it.
                DeleteTempFiles();
                DeleteOldLogs();
                DeleteEnvironmentReportFiles();
                UpdateWebInfo();
                Log.Trace("Maintenance completed");
            }

            private void DeleteTempFiles()
            {
                var folder = AppData.Temp;
                var fileList = Directory.GetFiles(folder);
                var fileCount = fileList.Length;
                // An empty temp folder is left alone without logging.
                if (fileList.Length < 1) return;

                Log.Trace("Clearing temp folder", nameof(fileCount), fileCount, nameof(folder), folder);
                // Every file in the temp folder is passed, whatever its age.
                Files.SafeKillAll(fileList);
            }

            static void UpdateWebInfo()
            {
                try
                {
                    if (!ShouldDownloadWebInfo) return;

                    Log.Information("Downloading new WebInfo file", "From", WebInfo.RemoteUri, "To", WebInfo.LocalFile);
                    Web.DownloadFileAsynch(WebInfo.RemoteUri, WebInfo.LocalFile);
                }
                catch (Exception ex)
                {
                    Log.Exception(ex);
                    // The exception is logged and rethrown into the task started by the timer
                    // handler. This is the last step, so nothing after it is skipped.
                    throw;
                }
            }

            static bool ShouldDownloadWebInfo
            {
                get
                {
                    // A missing local file is downloaded without asking the server for a
                    // timestamp, and an unknown remote timestamp also triggers a download.
                    // Otherwise, only a remote file newer than the local write time is downloaded;
                    // for example, local 09:00 and remote 10:00 gives true.
                    if (!File.Exists(WebInfo.LocalFile)) return true;

                    var webFileTimestamp = Web.GetDateTimeStamp(WebInfo.RemoteUri);
                    if (webFileTimestamp is null)
                    {
                        Log.Warning($"Unable to determine the remote web info file's time stamp; ftp access may be blocked. The file will be downloaded using http even if an update is not actually present.", 
                            nameof(WebInfo.RemoteUri), WebInfo.RemoteUri, nameof(WebInfo.LocalFile), WebInfo.LocalFile);
                        return true;
                    }

                    var localFileTimestamp = File.GetLastWriteTime(WebInfo.LocalFile);

                    return localFileTimestamp < webFileTimestamp;
                }
            }

            static void DeleteEnvironmentReportFiles()
            {
                try
                {
                    var sourceFolder = AppData.Application(AppData.Scope.AllUsers);
                    // Matches by name only, so every such report in the all-users application
                    // folder is deleted regardless of its age.
                    var fileList = Directory.GetFiles(sourceFolder, "Additional Information*.HTM");

                    foreach (var File in fileList) DeleteOldFile(File);

                }
                catch (DirectoryNotFoundException)
                { // no harm, continue
                }
                catch (Exception ex)
                {
                    // Other failures are logged and not rethrown, so the run continues to
                    // UpdateWebInfo.
                    Log.Exception(ex);
                }
            }

            private static void DeleteOldLogs()
            {
                var oldestFileToKeep = OldestLogFileToKeep();
                var fileList = Directory.GetFiles(E1Coreless.iLog.Folder, E1Coreless.Log.DailyLogger.DefaultLogFilePattern);
                foreach (var item in fileList) DeleteOldLogFile(item, oldestFileToKeep);
            }

            private static string OldestLogFileToKeep()
            {
                // DaysToRetain is stored as text, defaults to "3" and is floored at 1. For
                // example, 3 on the 10th makes the log name for the 7th the cutoff.
                var daysToKeep = Math.Max(1, Settings.GetCommon("Log", "DaysToRetain", "3").ToInt());
                return Files.QualifyPath(E1Coreless.Log.DailyLogger.GetLogFileNameForDate(DateTime.Today.AddDays(-daysToKeep)), E1Coreless.iLog.Folder);
            }

            private static void DeleteOldLogFile(string fullPath, string oldestFileToKeep)
            {
                // This is a plain string comparison of full paths: files that sort before the
                // cutoff name are deleted, and the cutoff day's own file is kept. It follows date
                // order only when the generated names sort by date.
                if (fullPath.CompareTo(oldestFileToKeep) >= 0) return;

                DeleteOldFile(fullPath);
            }

            private static void DeleteOldFile(string fullPath)
            {
                Log.Trace("Deleting old file", nameof(fullPath), fullPath);
                Files.SafeKill(fullPath);
            }
        }

        /// <summary>
        /// Declared last, but initialized with the other static fields during type initialization,
        /// which reads Log.FilePath and the common data folder.
        /// </summary>
        private static List<string> smlDiagnosticFiles = zzCoreDiagnosticFiles();
        private static MaintenanceTasks mMaintenanceTasks;
    }
}
