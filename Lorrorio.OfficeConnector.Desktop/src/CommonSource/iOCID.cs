/*
 * Holds this application's name and desktop executable name. It also starts core initialization
 * with a fixed company and family, the name Office Connector and an optional suffix, and shows a
 * message box if that fails.
 */
using Lorrorio.CoreUI;

namespace CommonSource
{
  #region iOCID
#pragma warning disable 1591 // Remove warning for Missing XML comment
  static class iOCID // Constants -- most of these are not changed by users
  {
    static public string AppName           { get { return "Office Connector"; } }
    static public readonly string DesktopAssembly = "Lorrorio.OfficeConnector.Desktop.exe";
    static public bool InitializeCoreApp(string appTitleSuffix = ""  ) { return iCommonIdUi. InitializeCoreAppUi("Sage", "OC2",                                  AppName, appTitleSuffix); }
#pragma warning restore 1591
  }
  #endregion
}
