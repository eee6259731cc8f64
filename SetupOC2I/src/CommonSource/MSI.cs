/*
 * Builds msiexec.exe command lines and runs them as a blocking child process, returning its exit
 * code. The install entry points share InstallBaseArgs, which starts from the forwarded command
 * line and appends /log, /package, ALLUSERS and SILENT only where that text does not already set
 * them; the silent variants then add /quiet. Every run goes through Run, which waits for exit and
 * rethrows after logging.
 */
using System;
using System.Diagnostics;
using System.IO;
using Lorrorio.Coreless;
using Lorrorio.Core;
using Lorrorio.Core.Utility;
using Lorrorio.Deployments;
using State = Lorrorio.Core.State;

namespace CommonSource
{
	static internal class MSI
    {
        /// <summary>
        /// Calling the empty Initialize forces DeploymentArgs' static constructor to run; it scans
        /// the command line for quiet switches and sets State.SuppressUI before
        /// AssignInstallerProperties reads it.
        /// </summary>
        static MSI()
        {
            DeploymentArgs.Initialize();
        }

        internal static string ExecPath
    	{
    		get { return Path.Combine(iDirectory.System, "msiexec.exe"); }
    	}

        /// <summary>
        /// Shows the msiexec window normally and attaches no exit handler.
        /// </summary>
        internal static int Install(string sourcePackage, bool installForAllUsers =false, bool includeCmdLineArgs = true)
        {
            return MsiExe(InstallBaseArgs(sourcePackage, installForAllUsers, includeCmdLineArgs));
        }

        /// <summary>
        /// Runs the .msi file specified using the EXE msiexec.exe
        /// </summary>
        /// <param name="filePath">Fully qualified path to .msi file</param>
        /// <param name="afterExit">Handler raised when msiexec exits</param>
        /// <param name="installForAllUsers">
        /// if true, will include ALLUSERS=TRUE on the cmdline. This will
        /// produce hard installs to all_users folders (e.g. appdata, program files)
        /// Vista devs should refer to ALLUSERS: http://msdn.microsoft.com/en-us/library/aa368011(VS.85).aspx
        /// </param>
        /// <param name="includeCmdLineArgs">if true, passes on this process's command-line arguments</param>
        /// <returns>The ExitCode from the msi</returns>

        internal static int Install(string filePath, EventHandler afterExit, bool installForAllUsers = false, bool includeCmdLineArgs = true)
        {
            return MsiExe(InstallBaseArgs(filePath, installForAllUsers, includeCmdLineArgs), ProcessWindowStyle.Normal, afterExit);
        }

        /// <summary>
        /// Runs msiexec hidden and with /quiet appended, so no installer UI appears.
        /// </summary>
        internal static int SilentInstall(string filePath, EventHandler afterExit, bool installForAllUsers=false, bool includeCmdLineArgs=true)
        {
            return MsiExe(SilentInstallArgs(filePath, installForAllUsers, includeCmdLineArgs), ProcessWindowStyle.Hidden, afterExit);
        }

        /// <summary>
        /// The exit code is dropped here; a failure to start still throws from Run.
        /// </summary>
        internal static void SilentUninstall(string filePath)
        {
            Run(ExecPath, SilentUninstallBaseArgs(filePath));
        }

        private static string InstallBaseArgs(string sourcePackage, bool installForAllUsers, bool includeCmdLineArgs)
        {
            string fileName = Path.GetFileName(sourcePackage);
            // A bare name such as "SetupOfficeConnector.msi" equals its own GetFileName and is
            // resolved against App.Path; a path with a directory part is used as given.
            if (sourcePackage == fileName)
                sourcePackage = Path.Combine(App.Path, sourcePackage);
            // Forwarded args come first, so a /log or /package the caller already passed wins over
            // the ones appended below.
            var args = includeCmdLineArgs ? DeploymentArgs.JustTheArgs : string.Empty;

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
        /// Forces NAME=TRUE or NAME=FALSE into args without duplicating it. Example: " /package x
        /// ALLUSERS=FALSE /quiet" with ALLUSERS true keeps the text up to "ALLUSERS=", adds "TRUE",
        /// then the rest from the next space, giving " /package x ALLUSERS=TRUE /quiet"; if
        /// ALLUSERS is absent, " ALLUSERS=TRUE" is appended.
        /// </summary>
        private static void AssignInstallerProperty(ref string args, string property, bool value)
        {
            var part = property + "=";
            var forValue = value ? "TRUE" : "FALSE";
            var wholepart = part + forValue;

            if (args.Contains(wholepart, StringComparison.OrdinalIgnoreCase))
                return;

            int tok;
            string newArgs;
            if (!args.Contains(part, out tok, StringComparison.OrdinalIgnoreCase))
                newArgs = args + " " + wholepart;
            else
            {
                newArgs = args.Substring(0, tok + part.Length) + forValue;
                // Searching from tok + 1 finds the space ending this property's value; when none
                // follows, the property was last and nothing is appended after the new value.
                var nextArg = args.IndexOf(" ", tok + 1);
                if (nextArg > tok)
                    newArgs += args.Substring(nextArg);
            }

            args = newArgs;
        }


        private static void AppendLogArgument(ref string args, string packageFileName)
        {
            var name = packageFileName + ".txt";
            // The log goes to a temp path obtained for "<package>.txt", e.g.
            // "SetupOfficeConnector.msi.txt".
            var pathname = Files.GetTempFileName(name);

            AppendCommandLineSwitch(ref args, "/log", pathname);
        }

        private static void AppendCommandLineSwitch(ref string args, string parameter, string value)
        {
            // The check is case-sensitive; a switch already present keeps its value and this one
            // is dropped.
            if ( !args.Contains(parameter) ) 
                args += " " + parameter + " " + value.Quote("\"");
            
        }
        private static string SilentInstallArgs(string sourcePackage, bool installForAllUsers = false, bool includeCmdLineArgs = true)
        {
            return AppendSilentArg(InstallBaseArgs(sourcePackage, installForAllUsers, includeCmdLineArgs));
        }

        private static string AppendSilentArg(string args)
        {
            // Adds /quiet once, unless " /quiet" is already present in any letter case.
            if (!args.Contains(" /quiet", StringComparison.OrdinalIgnoreCase))
                return args + " /quiet";

            return args;
        }

        private static string UninstallBaseArgs(string target)
        {
            // Only an existing file path is quoted; any other target is passed to /x unchanged.
            if ( File.Exists(target) )
                target = target.Quote("\"");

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
        /// Blocks until the process exits; afterExit is wired through Exited, which fires only with
        /// EnableRaisingEvents set. Any exception is logged and rethrown to the caller.
        /// </summary>
        private static int Run(string exe, string args, ProcessWindowStyle windowStyle = ProcessWindowStyle.Normal, EventHandler afterExit = null)
        {
            try
            {

                Log.Information(exe, "args", args);

                var process = new Process();
                var processStartInfo = process.StartInfo;

                processStartInfo.FileName = exe;
                processStartInfo.Arguments = args;
                processStartInfo.UseShellExecute = false;
                processStartInfo.WindowStyle = windowStyle;
                processStartInfo.Verb = "runas";

                if (afterExit != null)
                {
                    process.EnableRaisingEvents = true;
                    process.Exited += afterExit;
                }

                process.Start();
                process.WaitForExit();

                Log.Trace(exe, "ExitCode", process.ExitCode);
                return process.ExitCode;
            }
            catch (Exception ex)
            {
                Log.Exception(ex);
                throw;
            }
        }
    }
}
