/*
 * Reads the current process's command line for installer use. The static constructor marks the app
 * as running in an installer context and decides silent mode from the arguments. JustTheArgs
 * returns the command line without the executable, after any legacy bootstrapper form has been
 * rewritten. UpgradeLegacyInstallerArgs turns the bootstrapper's triple-quoted log path into a
 * plain /log switch.
 */
using System;
using Lorrorio.Core;
using Lorrorio.Core.Utility;

namespace Lorrorio.Deployments
{
   internal class DeploymentArgs
   {
      /// <summary>
      /// The text that opens the legacy bootstrapper form, ending in three quote characters before
      /// a log path.
      /// </summary>
      private const string dotNetBootstrapperArgsPrefix = "/ComponentArgs Setup1:\"\"\"";

      static DeploymentArgs()
      {
         const bool isInstallerContext = true;
         // Runs on first use of the class, e.g. through Initialize, so IsInstallerContext is set
         // before any later reads.
         App.IsInstallerContext = isInstallerContext;
         // Any of /qn, /quiet or /q, or the SILENT=True that the setup program passes on, marks
         // the run as silent and suppresses UI.
         var isSilent = Array.Exists(Environment.GetCommandLineArgs(), p => General.Match(p, "/qn", "/quiet", "/q", "SILENT=True") >= 0);
         State.SuppressUI = IsSilent = isSilent;
      }

      /// <summary>
      /// Empty on purpose: calling it only forces the static constructor to run.
      /// </summary>
      internal static void Initialize() { }

      public static bool IsSilent { get; private set; }

      public static bool IsLegacyCommandLineArgs { get { return Str.Contains(Environment.CommandLine, dotNetBootstrapperArgsPrefix, StringComparison.OrdinalIgnoreCase); } }

      public static string JustTheArgs
      {
         get
         {
            try
            {
               var args = Environment.GetCommandLineArgs();
               // Drops the executable path, plus its surrounding quotes when present, from the
               // start; a shorter string yields an empty result.
               var commandLine = UpgradeLegacyInstallerArgs();
               // Example: args[0] "C:\a\setup.exe" (14 characters) and command line
               // "\"C:\a\setup.exe\" /qn" skip 14 + 2 characters, leaving " /qn".
               return commandLine.Substring(args[0].Length + (commandLine.StartsWith("\"", StringComparison.Ordinal) ? 2 : 0));
            }
            catch (ArgumentOutOfRangeException)
            {
               return string.Empty;
            }
         }
      }

      /// <summary>
      /// Example: setup.exe /ComponentArgs Setup1:"""%temp%\x.log""" /qn becomes setup.exe, then
      /// /log with the quoted temp folder path joined to x.log, then " /qn". Without the prefix,
      /// the command line comes back unchanged.
      /// </summary>
      internal static string UpgradeLegacyInstallerArgs()
      {
         const string quote = "\"";
         var result = Environment.CommandLine;

         int i;
         if (!Str.Contains(result, dotNetBootstrapperArgsPrefix, out i, StringComparison.OrdinalIgnoreCase))
         {
            Log.Trace(result, "More", "Not recognized as a legacy command line");
            return result;
         }

         var args = result.Substring(0, i);
         i += dotNetBootstrapperArgsPrefix.Length;
         const string endQuotes = quote + quote + quote;
         var j = result.IndexOf(endQuotes, i);
         // IndexOf returns -1 when the closing quotes are missing, which is always below i.
         if (j < i)
         {
            Log.Exception(new Exception("The command line cannot be processed; end quotes not matched. Continuing with the passed command-line arguments"), result);
            return result;
         }

         var filePath = result.Substring(i, j - i);
         const string tempPath = "%temp%\\";
         if (Str.Contains(filePath, tempPath, out i, StringComparison.OrdinalIgnoreCase))
         {
            // Everything up to and including "%temp%\" is replaced by the real temp folder.
            filePath = System.IO.Path.Combine(System.IO.Path.GetTempPath(), filePath.Substring(i + tempPath.Length));
         }

         args += " /log " + Str.Quote(filePath) + " ";
         return args + result.Substring(j + endQuotes.Length);
      }
   }
}
