/*
 * Detects and removes one legacy deployment, with subclasses supplying its name, client files,
 * Excel add-ins and leftover paths. Uninstall checks that a client is present and waits for Excel
 * to close. It then removes the add-ins and collects VB6 uninstallers from uninstall registry keys
 * whose names contain AppName. MSI packages come from lines in those VB6 logs and from uninstall
 * entries whose DisplayName contains AppName. MSI packages run first, then VB6 uninstallers, then
 * leftovers are deleted. Success is judged by checking IsInstalled again, because each uninstaller
 * logs and swallows its own errors.
 */
using System;
using System.Collections.Generic;
using System.Diagnostics;
using System.IO;
using System.Linq;
using System.Windows.Forms;
using Lorrorio.AddInHelper.Excel;
using Lorrorio.Core;
using Lorrorio.Core.Folders;
using Lorrorio.Core.Utility;
using Lorrorio.Coreless;
using Lorrorio.Coreless.CompanyInfo;
using Lorrorio.CoreUI;
using Microsoft.Win32;
using CommonSource;

namespace Lorrorio.Legacy.Uninstaller.Deployments
{
   public abstract class DeploymentAbstraction
   {
      /// <summary>
      /// Common base for the two uninstall strategies; Name appears in their log entries.
      /// </summary>
      private abstract class Uninstaller
      {
         protected string Name;

         public abstract void Uninstall();
         protected virtual string Filename { get; private set; }
         protected virtual string Arguments { get; private set; }
      }

      private class VB6Uninstaller : Uninstaller
      {
         public string Executable { get; set; }
         public string UninstallLog { get; set; }

         public VB6Uninstaller(string name, string uninstallString)
         {
            Name = name;
            // Fields 1 and 3 of the registry UninstallString, split by ExtractStrList on spaces
            // with the quote character passed, become the executable and the uninstall log path.
            Executable = uninstallString.ExtractStrList(1, " ", "\"");
            UninstallLog = uninstallString.ExtractStrList(3, " ", "\"").UnQuote();
         }

         /// <summary>
         /// The uninstaller is accepted only when both the executable and its log exist on disk.
         /// </summary>
         public bool IsValid { get { return File.Exists(Executable) && File.Exists(UninstallLog); } }

         #region Overrides of Uninstaller

         protected override string Filename { get { return Executable; } }

         /// <summary>
         /// Runs the VB6 uninstaller against its log with -f and -q.
         /// </summary>
         protected override string Arguments { get { return "-n \"" + UninstallLog + "\" -f -q"; } }

         /// <summary>
         /// Waits for the process but does not check its exit code. Exceptions are logged and
         /// swallowed so the remaining uninstallers still run.
         /// </summary>
         public override void Uninstall()
         {
            try
            {
               Log.Information("Starting", "Name", Name);
               var p = new Process();
               p.StartInfo.FileName = Filename;
               p.StartInfo.Arguments = Arguments;
               Log.Information(p.StartInfo.FileName + " " + p.StartInfo.Arguments);
               p.Start();
               p.WaitForExit();
               Log.Information("Completed", "Name", Name);
            }
            catch (Exception ex)
            {
               Log.Exception(ex, "Name", Name, "Filename", Filename, "Arguments", Arguments);
            }
         }

         #endregion Overrides of Uninstaller
      }

      private class MSIUninstaller : Uninstaller
      {
         public string MSIPackage { get; set; }

         public MSIUninstaller(string msiPackage)
         {
            Name = msiPackage;
            MSIPackage = msiPackage;
         }

         /// <summary>
         /// A package counts as valid when it parses as a GUID, such as a product code subkey, or
         /// when it names an existing file.
         /// </summary>
         public bool IsValid
         {
            get
            {
               try
               {
                  // Throws if the package is not a product code GUID
                  Guid.Parse(MSIPackage);
                  return true;
               }
               catch (FormatException) { }

               return File.Exists(MSIPackage);
            }
         }

         #region Overrides of Uninstaller

         public override void Uninstall()
         {
            try
            {
               // Runs msiexec /x with /quiet; errors are logged and not rethrown.
               MSI.SilentUninstall(MSIPackage);
            }
            catch (Exception ex)
            {
               Log.Exception(ex);
            }
         }

         #endregion Overrides of Uninstaller
      }

      /// <summary>
      /// Relative path under HKLM of the uninstall entries scanned below.
      /// </summary>
      protected const string UNINSTALLER_REGKEY = "SOFTWARE\\Microsoft\\Windows\\CurrentVersion\\Uninstall";

      public abstract string AppName { get; }

      public abstract string[] LegacyClients { get; }

      /// <summary>
      /// Null means there are no leftovers; RemoveLegacyLeftovers checks for it.
      /// </summary>
      public virtual string[] LegacyLeftovers { get { return null; } }

      public abstract string[] ExcelAddIns { get; }

      /// <summary>
      /// Hook for a client file that exists; the default accepts every such file.
      /// </summary>
      protected virtual bool DoesThisClientQualify(string path)
      {
         return true;
      }

      public ReturnCode Uninstall()
      {
         try
         {
            if (!IsInstalled)
            {
               Messaging.AuditMessage("Legacy deployment of " + AppName + " not detected.  No uninstall is required.");
               return ReturnCode.Success;
            }

            Log.Information("Starting uninstall of legacy " + AppName + " deployment");
            // Repeats the prompt until Excel is no longer running or the user picks Cancel.
            while (IsExcelRunning())
            {
               if (Messaging.AuditMessage("Excel is running. Please close Excel to continue.", MessageBoxIcon.Information, MessageBoxButtons.OKCancel) == DialogResult.Cancel)
               {
                  return ReturnCode.UserCancelled;
               }
            }

            // Add-ins are removed through the 32-bit registry view.
            ExcelAddInCollection.Uninstall(ExcelAddIns, RegistryView.Registry32);
            var uninstallers = GetVB6Uninstallers();
            Log.Trace("Found " + uninstallers.Count + Str.PluralStr(" VB6 uninstaller", uninstallers.Count));
            // MSI discovery reads the log of each VB6 uninstaller found, so it runs after
            // GetVB6Uninstallers and before any of them run.
            var msiPackages = GetMSIPackages(uninstallers);
            Log.Trace("Found " + msiPackages.Count + Str.PluralStr(" MSI Package", msiPackages.Count));

            UninstallComponents(msiPackages);
            UninstallComponents(uninstallers);
            RemoveLegacyLeftovers();

            // The result comes from re-checking for client files, not from the individual
            // uninstallers.
            if (IsInstalled)
            {
               Log.Warning("Uninstall of legacy " + AppName + " deployment failed.");
               return ReturnCode.Failure;
            }

            Log.Information("Legacy deployment of " + AppName + " successfully uninstalled.");
            return ReturnCode.Success;
         }
         catch (Exception ex)
         {
            // The ReturnCode that Log.Exception returns becomes the result.
            return Log.Exception(ex);
         }
      }

      private void RemoveLegacyLeftovers()
      {
         if (LegacyLeftovers == null) { return; }

         foreach (var leftover in LegacyLeftovers)
         {
            RemoveLeftover(leftover);
         }
      }

      /// <summary>
      /// Files and folders are removed with their SafeKill helpers; a missing path is only traced.
      /// The caller ignores the return code.
      /// </summary>
      private ReturnCode RemoveLeftover(string leftover)
      {
         Log.Trace(leftover);
         if (File.Exists(leftover)) { return Files.SafeKill(leftover); }

         if (Directory.Exists(leftover)) { return Folder.SafeKill(leftover); }

         return Log.Trace(leftover, "Exists", false);
      }

      /// <summary>
      /// Returns true at the first client that is found and qualifies. It is evaluated again on
      /// each read, including after uninstalling.
      /// </summary>
      public bool IsInstalled
      {
         get
         {
            foreach (var client in LegacyClients)
            {
               if (ClientIsFound(client)) { return true; }
            }

            Log.Information("Legacy deployment of " + AppName + " not detected.");
            return false;
         }
      }

      private bool ClientIsFound(string client)
      {
         // Client names are relative to iCompany.ProgramFiles32, e.g. "Office Connector\E1OC.dll".
         var path = Path.Combine(iCompany.ProgramFiles32, client);

         if (!File.Exists(path))
         {
            Log.Information("Could not find the Excel client dll.", "client", client, "path", path);
            return false;
         }

         return DoesThisClientQualify(path);
      }

      /// <summary>
      /// Keys are package paths or product codes, so a package found both in a log and in the
      /// registry is added once.
      /// </summary>
      private Dictionary<string, MSIUninstaller> GetMSIPackages(Dictionary<string, VB6Uninstaller> uninstallers)
      {
         var result = new Dictionary<string, MSIUninstaller>();

         // First check the uninstall logs
         foreach (var uninstaller in uninstallers)
         {
            GetMSIPackagesFromLog(result, uninstaller.Value.UninstallLog);
         }

         // Second check the registry
         GetMSIPackagesFromRegistry(result, RegistryView.Registry32);
         // The 64-bit view is also scanned only when this process runs as 64-bit.
         if (Environment.Is64BitProcess) { GetMSIPackagesFromRegistry(result, RegistryView.Registry64); }

         return result;
      }

      private void GetMSIPackagesFromRegistry(Dictionary<string, MSIUninstaller> msiPackages, RegistryView view)
      {
         var installations = iRegistry.GetSubKeyNames(view, RegistryHive.LocalMachine, UNINSTALLER_REGKEY);

         foreach (var installation in installations)
         {
            GetMSIPackageFromRegistry(msiPackages, view, installation);
         }
      }

      private void GetMSIPackageFromRegistry(Dictionary<string, MSIUninstaller> msiPackages, RegistryView view, string installation)
      {
         var displayName = iRegistry.GetSubKeyValue(view, RegistryHive.LocalMachine, iRegKey.Make(UNINSTALLER_REGKEY, installation), "DisplayName");
         // Matches on DisplayName, but the subkey name, such as a product code, is what gets added
         // as the package.
         if (IsPackageToUninstall(displayName)) { AddMSI(msiPackages, installation); }
      }

      private void GetMSIPackagesFromLog(Dictionary<string, MSIUninstaller> msiPackages, string uninstallLog)
      {
         // This one is for VB6 Uninstall Logs
         var lines = File.ReadAllLines(uninstallLog);
         foreach (var line in lines)
         {
            // Only shared or private file actions whose line ends with .msi" are taken; field 3,
            // unquoted, is the package path.
            if ((line.StartsWith("ACTION: SharedFile:") || line.StartsWith("ACTION: PrivateFile:"))
               && (line.EndsWith(".msi\"")))
            {
               var msiFile = line.ExtractStrList(3, " ", "\"").UnQuote();
               AddMSI(msiPackages, msiFile);
            }
         }
      }

      /// <summary>
      /// Adds a package unless it fails IsValid or its key is already present; either way the
      /// outcome is traced.
      /// </summary>
      private void AddMSI(Dictionary<string, MSIUninstaller> msiPackages, string msiFile)
      {
         var msiPackage = new MSIUninstaller(msiFile);
         string result;
         if (!msiPackage.IsValid)
         {
            result = "Skipping invalid package";
         }
         else if (msiPackages.ContainsKey(msiFile))
         {
            result = "Package already added";
         }
         else
         {
            result = "Found package";
            msiPackages.Add(msiFile, msiPackage);
         }
         Log.Trace(msiPackages, "result", result);
      }

      private Dictionary<string, VB6Uninstaller> GetVB6Uninstallers()
      {
         // VB6 uninstallers are looked up only in the 32-bit registry view.
         var uninstallerKeys = iRegistry.GetSubKeyNames(RegistryView.Registry32, RegistryHive.LocalMachine, UNINSTALLER_REGKEY);
         var uninstallers = new Dictionary<string, VB6Uninstaller>();

         foreach (var keyName in uninstallerKeys)
         {
            AddUninstaller(uninstallers, keyName);
         }

         return uninstallers;
      }

      private void AddUninstaller(Dictionary<string, VB6Uninstaller> uninstallers, string keyName)
      {
         // Unlike the MSI registry scan, this matches on the key name, not on DisplayName.
         if (!IsPackageToUninstall(keyName))
         {
            Log.Trace("Package not recognized", "keyName", keyName);
            return;
         }

         var uninstallString = iRegistry.GetValue(RegistryView.Registry32, RegistryHive.LocalMachine, iRegKey.Make(UNINSTALLER_REGKEY, keyName), "UninstallString", "");
         if (string.IsNullOrEmpty(uninstallString))
         {
            Log.Trace("Blank UninstallString", "keyName", keyName);
            return;
         }

         var uninstaller = new VB6Uninstaller(keyName, uninstallString);
         if (!uninstaller.IsValid)
         {
            Log.Trace("Uninstaller failed validation", "keyName", keyName);
            return;
         }

         Log.Trace("Adding uninstaller", "keyName", keyName);
         uninstallers.Add(keyName, uninstaller);
      }

      private bool IsPackageToUninstall(string regUninstallerKey)
      {
         // Case-insensitive substring test, e.g. "Office Connector Import" matches AppName "Office
         // Connector".
         return regUninstallerKey.Contains(AppName, StringComparison.OrdinalIgnoreCase);
      }

      private void UninstallComponents<T>(Dictionary<string, T> uninstallers) where T : Uninstaller
      {
         foreach (var uninstaller in uninstallers)
         {
            uninstaller.Value.Uninstall();
         }
      }

      private bool IsExcelRunning()
      {
         return Process.GetProcessesByName("Excel").Any();
      }
   }
}
