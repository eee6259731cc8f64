/*
 * Turns the uninstall flow into process exit codes. The deployment is chosen from App.Family,
 * which came from the first program argument, and the user confirms before Uninstall runs.
 * Exceptions become an exit code through Log.Exception, and the log is always flushed. Not
 * applicable covers an unknown family and a deployment that is not installed.
 */
using System;
using System.Windows.Forms;
using Lorrorio.Core;
using Lorrorio.Core.Utility;
using Lorrorio.CoreUI;
using Lorrorio.Deployments;
using Lorrorio.Legacy.Uninstaller.Deployments;

namespace Lorrorio.Legacy.Uninstaller
{
   internal static class iProgram
   {
      /// <summary>
      /// Exit codes returned to the caller; failure is -1, not a positive value.
      /// </summary>
      internal const int ExitSuccess = 0;
      internal const int ExitNotApplicable = 1;
      internal const int ExitUserCancelled = 2;
      internal const int ExitFailure = -1;

      public static int Run()
      {
         try
         {
            return UninstallAll();
         }
         catch (Exception ex)
         {
            // Converts the ReturnCode produced by logging the exception into an exit code.
            return Log.Exception(ex).ToExitCode();
         }
         finally
         {
            // Runs on success and on failure, so buffered log entries are written before exit.
            Log.Flush();
         }
      }

      public static int UninstallAll()
      {
         var deploymentType = DeploymentArgs.IsSilent ? "silent" : "interactive";
         Log.Trace(deploymentType);

         var deployment = GetDeployment();
         if (deployment == null)
         {
            return ExitNotApplicable;
         }

         if (!deployment.IsInstalled)
         {
            return ExitNotApplicable;
         }

         // Cancel at the confirmation returns 2 before anything is changed.
         if (Messaging.AuditMessage("Uninstall legacy " + deployment.AppName + "?", MessageBoxIcon.Question, MessageBoxButtons.OKCancel) == DialogResult.Cancel)
         {
            return ExitUserCancelled;
         }

         var rc = deployment.Uninstall();
         if (rc == ReturnCode.Success)
         {
            Messaging.AuditMessage("Legacy " + deployment.AppName + " deployment was successfully uninstalled.");
            return ExitSuccess;
         }

         Messaging.AuditMessage("Uninstallation of legacy " + deployment.AppName + " deployment failed.", MessageBoxIcon.Warning);
         return ExitFailure;
      }

      private static DeploymentAbstraction GetDeployment()
      {
         DeploymentAbstraction deployment;
         // "LR" is the family iLRID passes; "OC2" selects Office Connector. Any other family is
         // logged and gives ExitNotApplicable.
         switch (App.Family)
         {
            case "LR":
               deployment = new LibertyReportsDeployment();
               break;
            case "OC2":
               deployment = new OfficeConnectorDeployment();
               break;
            default:
               Log.Exception(new UnrecognizedIdentifierException(App.Family));
               return null;
         }

         // Reading IsInstalled here probes the file system, and UninstallAll and Uninstall probe
         // it again.
         Log.Information("Legacy application " + deployment.AppName, "IsInstalled", deployment.IsInstalled);
         return deployment;
      }
   }
}
