/*
 * Builds msiexec command lines and runs them as blocking child processes that return the exit
 * code. Install arguments start from this process's own command line, then add a temp log path and
 * the package path. They end with ALLUSERS and SILENT properties, and silent variants also add
 * /quiet. Every switch or property is added only when not already present, so values the caller
 * passed on its own command line take precedence. The static constructor touches DeploymentArgs
 * first, which ensures State.SuppressUI is set before the SILENT property is built.
 */
using System;
using System.Diagnostics;
using System.IO;
using System.Linq;
using Lorrorio.Core.Utility;
using State = Lorrorio.Core.State;
using Lorrorio.Deployments;
using Lorrorio.Core;
using Lorrorio.Coreless;

namespace CommonSource
{
    internal static class MSI
    {
        /// <summary>
        /// Calling this empty method forces DeploymentArgs' static constructor to run, which sets
        /// State.SuppressUI and IsSilent.
        /// </summary>
        static MSI()
        {
            DeploymentArgs.Initialize();
        }

        internal static string ExecPath { get { return Path.Combine(iDirectory.System, "msiexec.exe"); } }

        internal static int Install(string sourcePackage, bool installForAllUsers = false, bool includeCmdLineArgs = true)
        {
            // Runs with a normal window and no exit handler, returning msiexec's exit code.
            return MsiExe(InstallBaseArgs(sourcePackage, installForAllUsers, includeCmdLineArgs));
        }

        internal static int Install(string filePath, EventHandler afterExit, bool installForAllUsers = false, bool includeCmdLineArgs = true)
        {
            return MsiExe(InstallBaseArgs(filePath, installForAllUsers, includeCmdLineArgs), ProcessWindowStyle.Normal, afterExit);
        }

        internal static int SilentInstall(string filePath, EventHandler afterExit, bool installForAllUsers = false, bool includeCmdLineArgs = true)
        {
            // Same arguments as Install plus /quiet, with a hidden window.
            return MsiExe(SilentInstallArgs(filePath, installForAllUsers, includeCmdLineArgs), ProcessWindowStyle.Hidden, afterExit);
        }

        internal static void SilentUninstall(string filePath)
        {
            // Calls Run directly with the default normal window style and no exit handler; the
            // exit code is discarded.
            Run(ExecPath, SilentUninstallBaseArgs(filePath));
        }

        private static string InstallBaseArgs(string sourcePackage, bool installForAllUsers, bool includeCmdLineArgs)
        {
            var fileName = Path.GetFileName(sourcePackage);
            // A bare file name with no folder, e.g. "setup.msi", becomes App.Path\setup.msi; any
            // path containing a folder is used as given.
            if (sourcePackage == fileName)
            {
                sourcePackage = Path.Combine(App.Path, sourcePackage);
            }

            // includeCmdLineArgs forwards the arguments this process received, so a /log, /package
            // or property given there wins over the ones appended below.
            var args = includeCmdLineArgs ? DeploymentArgs.JustTheArgs : string.Empty;
            // The log goes to a temp file named after the package, e.g. "setup.msi.txt".
            AppendLogArgument(ref args, fileName);
            AppendCommandLineSwitch(ref args, "/package", sourcePackage);
            AssignInstallerProperties(ref args, installForAllUsers);

            return args;
        }

        private static void AssignInstallerProperties(ref string args, bool installForAllUsers)
        {
            AssignInstallerProperty(ref args, "ALLUSERS", installForAllUsers);
            AssignInstallerProperty(ref args, "SILENT", State.SuppressUI);
        }

        /// <summary>
        /// Example: args "a ALLUSERS=FALSE /quiet" with value true finds "ALLUSERS=" and keeps "a
        /// ALLUSERS=". It appends "TRUE", then appends from the next space on, giving "a
        /// ALLUSERS=TRUE /quiet". With no later space, everything after the old value is dropped.
        /// </summary>
        private static void AssignInstallerProperty(ref string args, string property, bool value)
        {
            var propertyWithEquals = property + "=";
            var valueString = value ? "TRUE" : "FALSE";
            var prop = propertyWithEquals + valueString;

            // The exact property=value pair already present, in any letter case, means nothing
            // needs changing.
            if (Str.Contains(args, prop, StringComparison.OrdinalIgnoreCase)) { return; }

            int start;
            string newArgs;
            if (!Str.Contains(args, propertyWithEquals, out start, StringComparison.OrdinalIgnoreCase))
            {
                // When the property is absent, it is appended after a space.
                newArgs = args + " " + prop;
            }
            else
            {
                newArgs = args.Substring(0, start + propertyWithEquals.Length) + valueString;
                // The search starts one character past the property, so the space found is the one
                // ending its current value.
                var space = args.IndexOf(" ", start + 1);
                if (space > start) { newArgs += args.Substring(space); }
            }

            args = newArgs;
        }

        private static void AppendLogArgument(ref string args, string packageFileName)
        {
            var logPath = Files.GetTempFileName(packageFileName + ".txt");
            AppendCommandLineSwitch(ref args, "/log", logPath);
        }

        private static void AppendCommandLineSwitch(ref string args, string parameter, string value)
        {
            // The presence check is a case-sensitive substring test over the whole argument
            // string.
            if (!args.Contains(parameter))
            {
                args += " " + parameter + " " + Str.Quote(value);
            }
        }

        private static string SilentInstallArgs(string sourcePackage, bool installForAllUsers = false, bool includeCmdLineArgs = true)
        {
            return AppendSilentArg(InstallBaseArgs(sourcePackage, installForAllUsers, includeCmdLineArgs));
        }

        private static string AppendSilentArg(string args)
        {
            const string silentOption = "/quiet";
            // The leading space makes the check look for /quiet as its own token,
            // case-insensitively.
            if (Str.Contains(args, " " + silentOption, StringComparison.OrdinalIgnoreCase)) { return args; }

            return args + " " + silentOption;
        }

        private static string UninstallBaseArgs(string target)
        {
            // Only a path to an existing file is quoted; a product code, e.g. a GUID, goes through
            // bare as "/x {GUID}".
            if (File.Exists(target))
            {
                target = Str.Quote(target);
            }

            return "/x " + target;
        }

        private static string SilentUninstallBaseArgs(string filePath)
        {
            return AppendSilentArg(UninstallBaseArgs(filePath));
        }

        private static int MsiExe(string args, ProcessWindowStyle windowStyle = ProcessWindowStyle.Normal, EventHandler afterExit = null)
        {
            return Run(ExecPath, args, windowStyle, afterExit);
        }

        /// <summary>
        /// Logs the command, starts the process and blocks until it exits. An afterExit handler is
        /// attached before Start, with EnableRaisingEvents, so the Exited event can be raised.
        /// </summary>
        private static int Run(string exe, string args, ProcessWindowStyle windowStyle = ProcessWindowStyle.Normal, EventHandler afterExit = null)
        {
            try
            {
                Log.Information(exe, "args", args);
                var p = new Process();
                p.StartInfo.FileName = exe;
                p.StartInfo.Arguments = args;
                p.StartInfo.UseShellExecute = false;
                p.StartInfo.WindowStyle = windowStyle;
                p.StartInfo.Verb = "runas";

                if (afterExit != null)
                {
                    p.EnableRaisingEvents = true;
                    p.Exited += afterExit;
                }

                p.Start();
                p.WaitForExit();
                Log.Trace(exe, "ExitCode", p.ExitCode);

                return p.ExitCode;
            }
            catch (Exception e)
            {
                // The failure is logged and rethrown unchanged to the caller.
                Log.Exception(e);
                throw;
            }
        }
    }
}
