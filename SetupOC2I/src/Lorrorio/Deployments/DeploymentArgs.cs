using System;
using System.IO;
using Lorrorio.Core;
using Lorrorio.Core.Utility;

namespace Lorrorio.Deployments
{
	internal class DeploymentArgs
    {
        /// <summary>
        /// Matches /ComponentArgs Setup1: followed by three double quotes; the same three quotes
        /// close the embedded arguments.
        /// </summary>
        const string dotNetBootstrapperArgsPrefix = @"/ComponentArgs Setup1:""""""";

        /// <summary>
        /// Runs once, on first use of the class, so silent mode and SuppressUI are fixed before any
        /// installer arguments are built.
        /// </summary>
        static DeploymentArgs()
        {
            App.IsInstallerContext = true;
            // Matching is case-insensitive against each separate argument, so any of /qn, /quiet
            // or /q switches to silent mode.
            var isSilent = Array.Exists(Environment.GetCommandLineArgs(),p=>p.Match("/qn", "/quiet", "/q") >= 0);
            IsSilent = isSilent;
            State.SuppressUI =  isSilent;
        }

        /// <summary>
        /// Empty on purpose; calling it triggers the static constructor.
        /// </summary>
        internal static void Initialize()
        {
        }
        /// <summary>
        /// Reflects '/qn' in command line
        /// </summary>
        public static bool IsSilent { get; private set; }

        /// <summary>
        /// looks for the presence of "/ComponentArgs Setup1:"""" " identifier in the 
        /// command line
        /// </summary>

        public static bool IsLegacyCommandLineArgs
        {
            get
            {
                return Environment.CommandLine.Contains(dotNetBootstrapperArgsPrefix, StringComparison.OrdinalIgnoreCase );
            }
        }
        /// <summary>
        /// Returns a string current command line params without executable path.
        /// </summary>
        public static string JustTheArgs
        {
            get
            {
                //Return everything but the executable filename.
                try
                {
                    var legacyArgs = Environment.GetCommandLineArgs();

                    // Skips the executable path, and its quotes when it is wrapped in them. A
                    // command line shorter than that throws and yields an empty string.
                    var cmdLine = UpgradeLegacyInstallerArgs();
                    return cmdLine.Substring(legacyArgs[0].Length + (cmdLine.StartsWith("\"") ? 2 : 0));
                }
                catch (ArgumentOutOfRangeException)
                {
                    //Ignore; 
                }

                return string.Empty;
            }
        }

        /// <summary>
        /// Takes an existing #Bootstrapper command line /ComponentArgs Setup1:"""... and converts it to 
        /// legacy command line args.
        /// If the existing legacy args pass %temp% in the log name, 
        /// this replaces it with the temp path. 
        /// </summary>
        internal static string UpgradeLegacyInstallerArgs()
        {
            var cmdLine = Environment.CommandLine;

            int end;
            // end receives the index where the prefix starts, so the text before it is kept as is.
            if (!cmdLine.Contains(dotNetBootstrapperArgsPrefix, out end, StringComparison.OrdinalIgnoreCase))
            {
                Log.Trace(cmdLine, "More", "Not recognized as a legacy command line");
                return cmdLine;
            }
            var modCmdLine = cmdLine.Substring(0, end);

            end += dotNetBootstrapperArgsPrefix.Length;

            var argsEnd = cmdLine.IndexOf(@"""""""", end);

            // IndexOf returns -1 when there is no closing triple quote, which is always below end.
            if (argsEnd < end)
            {

                Log.Exception(new Exception("The command line cannot be processed; end quotes not matched. Continuing with the passed command-line arguments"), cmdLine);
                return cmdLine;
            }

            var legacyArgs = cmdLine.Substring(end, argsEnd - end);

            int start;
            if (legacyArgs.Contains(@"%temp%\", out start, StringComparison.OrdinalIgnoreCase))
            {
                // Only the text after %temp%\ is kept, so anything before the token is dropped.
                // For example, %temp%\oc.log becomes the temp folder path plus oc.log.
                legacyArgs = Path.Combine(Path.GetTempPath(), legacyArgs.Substring(start + @"%temp%\".Length));
            }

            // The embedded arguments are treated as a log file name and turned into an explicit
            // /log switch.
            modCmdLine += " /log " + legacyArgs.Quote("\"") + " ";

            return modCmdLine + cmdLine.Substring(argsEnd + @"""""""".Length);
        }
    }
}
