/*
 * Describes the legacy Office Connector deployment: two client DLLs, two Excel add-ins and fixed
 * shortcut paths to delete. A client counts only when a known marker file sits next to it.
 */
using System;
using System.IO;
using Lorrorio.Core;

namespace Lorrorio.Legacy.Uninstaller.Deployments
{
   internal class OfficeConnectorDeployment : DeploymentAbstraction
   {
      public override string AppName { get { return "Office Connector"; } }

      public override string[] LegacyClients
      {
         get { return new[] { "Office Connector\\E1OC.dll", "Office Connector Import\\E1OCI.dll" }; }
      }

      /// <summary>
      /// Fixed absolute paths; each one is deleted as a file or folder if present and only traced
      /// otherwise.
      /// </summary>
      public override string[] LegacyLeftovers
      {
         get
         {
            return new[]
                      {
                         @"C:\Users\Public\Desktop\Office Connector Launch Pad.lnk",
                         @"C:\ProgramData\Microsoft\Windows\Start Menu\Programs\Sage Accounting\Office Connector Starter.lnk",
                         @"C:\ProgramData\Microsoft\Windows\Start Menu\Programs\Event 1 Software\Software Updates.lnk",
                         @"C:\ProgramData\Microsoft\Windows\Start Menu\Programs\Event 1 Software\License Registry Viewer.lnk"
                      };
         }
      }

      public override string[] ExcelAddIns { get { return new[] { "OfficeConnector.xla", "OfficeConnectorImport.xla" }; } }

      /// <summary>
      /// Example: "...\Office Connector\E1OC.dll" qualifies only if OC2PostInstall.exe is in the
      /// same folder; E1OCI.dll needs e1ImportDocumentation.pdf.
      /// </summary>
      protected override bool DoesThisClientQualify(string path)
      {
         var folder = Path.GetDirectoryName(path);
         var client = Path.GetFileName(path);
         if (IsLegacyClient(client, "E1OC.dll", folder, "OC2PostInstall.exe")) { return true; }
         if (IsLegacyClient(client, "E1OCI.dll", folder, "e1ImportDocumentation.pdf")) { return true; }

         return false;
      }

      private bool IsLegacyClient(string client, string clientId, string folder, string testFile)
      {
         // File names are compared case-insensitively; any other client is rejected before
         // checking the disk.
         if (!string.Equals(client, clientId, StringComparison.OrdinalIgnoreCase)) { return false;}

         var result = File.Exists(Path.Combine(folder, testFile));
         Log.Trace(result, "client", client, "testFile", testFile, "folder", folder);

         return result;
      }
   }
}
