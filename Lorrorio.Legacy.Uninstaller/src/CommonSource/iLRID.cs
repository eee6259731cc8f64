/*
 * Names the desktop assembly and initializes the core app under family "LR", with its name taken
 * from AppRootAssemblies.LR.
 */
using CommonSource;
using Lorrorio.Coreless.CompanyInfo;
using Lorrorio.Coreless.CompanyInfo.Assemblies;

namespace CommonSource
{
    internal static class iLRID
    {
        public static readonly string DesktopAssembly = "Lorrorio.LibertyReports.Desktop.exe";
        public static readonly string ManageConnectionsTitle = "Manage Connections and Databases";

        public static bool InitializeCoreApp(string appTitleSuffix = "")
        {
            // Family "LR" matches the case in iProgram.GetDeployment that selects
            // LibertyReportsDeployment.
            return iCommonIdUi.InitializeCoreAppUi("LR", AppName, appTitleSuffix);
        }

        public static string AppName { get { return AppRootAssemblies.LR.AppName; } }
    }
}
