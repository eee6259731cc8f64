/*
 * Replaces a legacy installation by running a legacy uninstaller executable and then setup.exe
 * from the application folder, each as a blocking child process. Run re-quotes the incoming
 * arguments into one command line, UninstallThenInstall stops when the uninstall step yields
 * Cancel or Fail, and RunSetup adds a SILENT property from the detected quiet mode.
 * ExecuteCommandSync captures the child's standard output and error into static strings traced as
 * lines arrive. Exceptions are logged and converted to exit codes rather than propagated.
 */
using System;
using System.Diagnostics;
using System.IO;
using System.Windows.Forms;
using CommonSource;
using Lorrorio.Core;
using Lorrorio.Core.Utility;
using Lorrorio.CoreUI;
using Lorrorio.Deployments;

namespace Lorrorio.Legacy.Upgrader
{
    internal class LegacyUpgrader
    {
        public static int Run(string appFamily, string upgraderTitle, string[] args)
        {
            try
            {
                DeploymentArgs.Initialize();
                // Each argument is re-quoted so the joined string parses back into the same
                // arguments in the child process.
                return UninstallThenInstall(appFamily, upgraderTitle, String.Join(" ", Array.ConvertAll<string, string>(args, QuoteArgument)));

            }
            catch (Exception ex)
            {
                return Log.Exception(ex, "appFamily", appFamily, "upgraderTitle", upgraderTitle).ToExitCode();
            }
            finally
            {
                Log.Flush();
            }
        }

        /// <summary>
        /// Quotes using the Windows command-line parsing rules. "a b" becomes "\"a b\"", x\"y
        /// becomes "x\\\"y" (backslashes before a quote doubled plus one), C:\my dir\ becomes
        /// "C:\my dir\\" (trailing backslashes doubled), and an empty string becomes "".
        /// </summary>
        private static string QuoteArgument(string arg)
        {
            if (arg.Length > 0 && arg.IndexOfAny(new[] { ' ', '\t', '"' }) < 0)
                return arg;
            var sb = new System.Text.StringBuilder("\"");
            int backslashes = 0;
            foreach (char c in arg)
            {
                if (c == '\\') { backslashes++; continue; }
                sb.Append('\\', c == '"' ? backslashes * 2 + 1 : backslashes);
                backslashes = 0;
                sb.Append(c);
            }
            sb.Append('\\', backslashes * 2).Append('"');
            return sb.ToString();
        }

        public static int Uninstall(string family, string title, string args)
        {
            int exitCode = RunSetup("Lorrorio.Legacy.Uninstaller.exe", family + " " + title.Quote("\"")+ " " + args);

            // Cancel passes through; Fail asks the user, and only a No answer returns Fail; a Yes
            // and every other code yield 0 so the install can go on.
            if ( exitCode != ProcessExitCode.Fail )
            {
                if (exitCode == ProcessExitCode.Cancel)
                    return ProcessExitCode.Cancel;
            }
            else if (Messaging.AuditMessage(@"WARNING: " + App.ShortTitle + " (legacy) was not completely uninstalled. Do you want to ignore this issue and try to install the new version of " + App.ShortTitle + " now?", MessageBoxIcon.Warning, MessageBoxButtons.YesNo) == DialogResult.No)
                return ProcessExitCode.Fail;

            return 0;
        }

        static int UninstallThenInstall(string family, string title, string args)
        {
            int exitCode = Uninstall(family, title, args);

            if (exitCode == ProcessExitCode.Cancel || exitCode == ProcessExitCode.Fail)
                return exitCode;


            return RunSetup("setup.exe", args);
        }

        static int RunSetup(string relativePath, string args)
        {
            // bool.ToString gives "True" or "False", so the child sees SILENT=True or
            // SILENT=False.
            args += " SILENT=" + DeploymentArgs.IsSilent.ToString();
            return ExecuteCommandSync(Files.QualifyPath(relativePath, App.Path), args);
        }

        private static int ExecuteCommandSync(string executePath, string args)
        {
            var tracker = new IntervalTracker();
            try
            {

                Log.Trace(executePath, "args", args);
                // Create the new ProcessStartInfo object. Set UseShellExecute to false, 
                // and redirect all standard output.
                var processStartInfo = new System.Diagnostics.ProcessStartInfo(executePath, args)
                                           {
                                               UseShellExecute = false,
                                               RedirectStandardOutput = true,
                                               RedirectStandardError = true
                                           };

                var process = new Process { StartInfo = processStartInfo, EnableRaisingEvents = true };

                process.OutputDataReceived += OnOutputDataReceived;
                process.ErrorDataReceived += OnErrorDataReceived;

                // Start the process
                process.Start();
                // Asynchronous reads start after Start and before WaitForExit so both pipes are
                // drained while the child runs and a full pipe cannot stall it.
                process.BeginOutputReadLine();
                process.BeginErrorReadLine();

                process.WaitForExit();


                // Detach handlers.
                process.OutputDataReceived -= OnOutputDataReceived;
                process.ErrorDataReceived -= OnErrorDataReceived;

                Log.Information(tracker.TimeElapsedLogString(executePath) + " and exited with " + process.ExitCode);

                return process.ExitCode;
            }
            catch (Exception exception)
            {
                Messaging.HandleUnexpected(exception, "executePath", executePath, "args", args);
                mError += exception.Message;

                // -1 equals ProcessExitCode.Fail, so a launch failure takes the same path as a
                // failed uninstall in Uninstall.
                return -1;
            }
        }

        /// <summary>
        /// Both strings gather output across every child run; nothing in this class clears them,
        /// and a null Data at end of stream concatenates as empty.
        /// </summary>
        static string mError;
        static string mOutput;


        private static void OnErrorDataReceived(object sender, System.Diagnostics.DataReceivedEventArgs e)
        {
            mError += e.Data;
            Log.Trace("mError",mError );
        }

        private static void OnOutputDataReceived(object sender, System.Diagnostics.DataReceivedEventArgs e)
        {
            mOutput += e.Data;
            Log.Trace("mOutput", mOutput);
        }
    }
}
