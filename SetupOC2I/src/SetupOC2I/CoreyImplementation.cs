/*
 * Runs the product's install chain: an optional legacy uninstall, then the main MSI, then an
 * optional starter MSI. Each step runs only when the previous one allowed it, and the last exit
 * code is returned; exceptions become an exit code.
 */
using System;
using System.IO;
using CommonSource;
using Lorrorio.Core;
using Lorrorio.Coreless;
using Lorrorio.Core.Utility;
using Lorrorio.CoreUI;
using Lorrorio.Deployments;
using Lorrorio.Legacy.Upgrader;

namespace SetupOC2I
{
    class CoreyImplementation
    {
        internal static int RunInstallers(string[] args)
        {
            try
            {
                //Legacy combined installers will process this uninstall first to ensure there
                //is zero possibility of version conflict:

                int ret = RunLegacyUninstallerForSageLegacyCommandLineScenario();
                // A non-legacy command line returns Continue and a finished uninstall returns 0;
                // only Cancel or Fail abort before the MSI runs.
                if (ret == ProcessExitCode.Cancel || ret == ProcessExitCode.Fail)
                    return ret;

                // Installs for all users and forwards this process's arguments to msiexec.
                ret = MSI.Install("SetupOfficeConnector.msi", true, true);

                // Then the starter installer, if present
                if ( ret == 0 )
                {
                    string oc2Inst2= Path.Combine(App.Path, "SetupOfficeConnectorStarter.msi");


                    // The starter package is optional; when the file is missing, the main
                    // install's 0 is returned.
                    if ( File.Exists( oc2Inst2 ) )  

                        ret = MSI.Install( oc2Inst2, true, true );
                }

                return ret;
            }
            catch (Exception ex)
            {
                return Log.Exception(ex, "args", args).ToExitCode();
            }
        }
        static int RunLegacyUninstallerForSageLegacyCommandLineScenario()
        {
            if ( !DeploymentArgs.IsLegacyCommandLineArgs )
                return ProcessExitCode.Continue;

            // The full command line, executable path included, is forwarded to the uninstaller.
            return LegacyUpgrader.Uninstall(App.Family, App.ShortTitle, Environment.CommandLine);
        }

    }
}
