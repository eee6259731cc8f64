/*
 * Supplies the LibertyReports name, client file and Excel add-in to the shared legacy uninstall
 * flow.
 */
using CommonSource;

namespace Lorrorio.Legacy.Uninstaller.Deployments
{
   public class LibertyReportsDeployment : DeploymentAbstraction
   {
      public override string AppName { get { return iLRID.AppName; } }

      /// <summary>
      /// The client is looked for under the 32-bit company Program Files folder in a subfolder
      /// named after the app.
      /// </summary>
      public override string[] LegacyClients { get { return new[] { AppName + "\\E1LR.dll" }; } }

      public override string[] ExcelAddIns { get { return new[] { "LR.xla" }; } }
   }
}
