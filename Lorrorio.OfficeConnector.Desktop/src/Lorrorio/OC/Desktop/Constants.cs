/*
 * Fixed folder names, titles, a file filter, a command-line switch and a site-relative path used
 * by the desktop's tab setup and its tutorial list.
 */
namespace Lorrorio.OC.Desktop
{
  static class Constants
  {
    internal const string Desktop = "Desktop";
    internal const string ReportFolders = "ReportFolders";

    /// <summary>
    /// Program.zzStarterVersion matches this against each command-line argument to choose the
    /// starter welcome page and tab.
    /// </summary>
    internal static string StarterArgument    { get { return "-Starter"; } }
    internal static string StarterFileFilter  { get { return "*.xlt*"; } }
    internal static string StarterFolder      { get { return "Starter"; } }
    internal static string StarterTitle       { get { return "Starter"; } }
    internal static string TutorialTitle      { get { return "Tutorials"; } }
    internal static string TutorialURL        { get { return "/products/officeconnector/movies2.txt"; } }
    internal static string ManagerTitle       { get { return "Report Manager"; } }
    internal static string OCIFolder          { get { return "\\OCI\\Examples\\"; } }
  }
}
