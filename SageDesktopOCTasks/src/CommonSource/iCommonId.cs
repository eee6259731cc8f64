/*
 * Turns a company name, base title and optional suffix into the long and short titles used for
 * core initialization; the two shorter overloads supply a fixed company name.
 */
namespace CommonSource
{
    internal static class iCommonId
    {
        //********************************************************
        internal static bool InitializeCoreApp(string appFamily, string appTitleBase)
        {
            return InitializeCoreApp("Northwind Labs", appFamily, appTitleBase, string.Empty);
        }

        //************************************************************
        internal static bool InitializeCoreApp(string appFamily, string appTitleBase, string appTitleSuffix)
        {
            return InitializeCoreApp("Northwind Labs", appFamily, appTitleBase, appTitleSuffix);
        }

        //*){************************************************************}
        internal static bool InitializeCoreApp(string companyName, string appFamily, string appTitleBase,
                                                      string appTitleSuffix)
        {
            string appTitle = appTitleBase + appTitleSuffix;
            // The short title is base plus suffix with no separator, and the long title adds the
            // company and a space in front, e.g. company "Co", base "Tasks" and suffix " Pro" give
            // "Tasks Pro" and "Co Tasks Pro"; Trim drops the space when the company is empty.
            string longTitle = (companyName + " " + appTitle).Trim();

            return CoreHelper.Initialize(appFamily, longTitle, appTitle);
        }
    }
}
