/*
 * Names the product and its launcher executable, and starts core initialization through the UI
 * wrapper with a fixed company and family code.
 */
namespace CommonSource {
    internal static class iOCID {
        public static bool InitializeCoreApp(string appTitleSuffix = "") {
            return iCommonIdUi.InitializeCoreAppUi("Sage", "OC2", AppName, appTitleSuffix);
        }

        public static string AppName { get { return "Office Connector"; } }
        public static readonly string DesktopAssembly = "Lorrorio.OfficeConnector.Desktop.exe";
    }
}
