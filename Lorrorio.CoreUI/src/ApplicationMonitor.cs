/*
 * Starts and stops an external log monitor process and reports whether it is running. IsVisible
 * finds out by looking for a process with the launcher's name. Setting IsVisible runs Open or
 * Close under a lock and then raises VisibleChanged. If developer alerts are on when the type
 * loads, each time Log raises BeforeLogException the monitor is shown unless it is already
 * running. Open is rate-limited by an IntervalTracker and finds the executable through
 * CoreLogMonitorPath.
 */
using System;
using System.Diagnostics;
using System.Windows.Forms;
using Ctl = Lorrorio.CoreUI.Ctl;
using Lorrorio.Core;
using Lorrorio.Core.Utility;
using Lorrorio.CoreUI.UserControls.Menus;

namespace Lorrorio.CoreUI
{
    public static class ApplicationMonitor
    {
        /// <summary>
        /// Process name compared by IsVisible; the file actually launched is named separately in
        /// mLogMonitorExe.
        /// </summary>
        private const string cLogMonitor = "Lorrorio.Core.LogMonitor.Launcher";
        private static readonly string mLogMonitorExe;
        /// <summary>
        /// Lets Open proceed only once the interval from the previous accepted Open has elapsed.
        /// </summary>
        private static IntervalTracker mLaunchSpamSuppressor;
        private static object mLockObject;
        public static event System.EventHandler<BooleanEventArgs> VisibleChanged;

        static ApplicationMonitor()
        {
            mLogMonitorExe = "Lorrorio.Core.LogMonitor.Launcher.exe";
            mLaunchSpamSuppressor = new IntervalTracker();
            mLockObject = new object();

            // Whether to subscribe is decided once, at type load; turning developer alerts on
            // later does not add the listener.
            if (State.ShowDeveloperAlerts)
            {
                Log.BeforeLogException += ExceptionListener;
            }
        }

        public static void Initialize()
        {
        }

        private static void ExceptionListener(object sender, EventArgs e)
        {
            // Avoids a second launch when a monitor process is already found.
            if (IsVisible)
                return;

            // Checked again so that turning alerts off after load stops the monitor from being
            // opened on exceptions.
            if (State.ShowDeveloperAlerts)
            {
                IsVisible = true;
            }
        }

        public static bool IsVisible
        {
            get { return CommonSource.ProcessWindows.GetProcessesByName(cLogMonitor).Length != 0; }
            set
            {
                // Locked because they might call Open from the other thread at the same time
                lock (mLockObject)
                {
                    // Setting true always goes to Open, which suppresses repeats itself; setting
                    // false calls Close only when a monitor process is found.
                    if (value)
                        Open();
                    else if (IsVisible)
                        Close();

                    // Subscribers receive the requested value, not the value IsVisible would read
                    // afterwards.
                    zzNotifyVisibleChanged(value);
                }
            }
        }

        private static void zzNotifyVisibleChanged(bool isVisible)
        {
            try
            {
                VisibleChanged?.Invoke(null, new BooleanEventArgs(isVisible));
            }
            catch (Exception ex)
            {
                // One throwing subscriber removes every handler, so later changes raise nothing
                // until handlers subscribe again.
                VisibleChanged = null;
                Messaging.DeveloperAlert(ex);
            }
        }

        private static string CoreLogMonitorPath
        {
            get
            {
                string path;
                // In installer context the application folder wins if the executable is there;
                // otherwise the general search below runs.
                if (App.IsInstallerContext && IsLogMonitorFoundIn(App.Path, out path))
                {
                    return path;
                }

                // Core folder first, then App.Path. If both miss, path ends up as the App.Path
                // candidate, the warning is logged, and Open then reports the file as missing.
                if (!IsLogMonitorFoundIn(Coreless.CompanyInfo.Assemblies.KnownAssemblies.CoreFolder, out path)
                    && !IsLogMonitorFoundIn(App.Path, out path))
                {
                    Log.Warning("Log monitor exe not found.", "executable", path);
                }

                return path;
            }
        }

        private static ReturnCode Open()
        {
            // A call made before the interval set by the previous Reset(1500) has elapsed returns
            // Cancel and launches nothing; an accepted call restarts the interval.
            if (mLaunchSpamSuppressor.IsElapsed)
                mLaunchSpamSuppressor.Reset(1500);
            else
                return ReturnCode.Cancel;

            string path = CoreLogMonitorPath;
            if (!System.IO.File.Exists(path))
            {
                return Messaging.HandleUnexpected("Unable to locate the log monitor launcher.",
                                                  new System.IO.FileNotFoundException(
                                                      "The Log Monitor executable is missing.", path), "executable",
                                                  path);
            }

            Log.Trace("Opening the log monitor", "executable", path);
            return OS.Shell(path);
        }

        private static bool IsLogMonitorFoundIn(string folder, out string fullPath)
        {
            Log.Trace(folder);
            fullPath = System.IO.Path.Combine(folder, mLogMonitorExe);
            return System.IO.File.Exists(fullPath);
        }

        private static ReturnCode Close()
        {
            Log.Trace("Closing the log monitor");
            // Closing runs the same launcher with a "close" argument rather than ending the
            // process directly.
            return OS.Shell(CoreLogMonitorPath, "close");
        }
    }
}
