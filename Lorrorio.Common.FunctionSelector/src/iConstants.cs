/// <summary>
/// XMLFile is resolved once, when the class is first used, from XMLFileName and the system root
/// folder; XMLWebpage likewise, from the common setting Config\XMLFunctionsWebpage when it is set.
/// </summary>
internal static class iConstants
{
    internal static string XMLWebpage = Lorrorio.Core.CommonConfig.Get("XMLFunctionsWebpage", "http://www.vendor.example/wp-content/help/fn/xmlfunctions.xml");
    internal static string XMLFileName = "xmlFunctions.xml";
    internal static string XMLFile = Lorrorio.Core.Utility.Files.QualifyPath(XMLFileName, Lorrorio.Core.Folders.System.Root);
    internal static string AllCategoriesTitle = "All Categories";
}
