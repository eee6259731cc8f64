/*
 * Builds the two titles that CoreHelper.Initialize receives. The short title is the base plus the
 * suffix, and the long title puts the company name in front. The shorter overloads supply a fixed
 * company name and an empty suffix.
 */
namespace CommonSource
{
  internal static class iCommonId
  {
    internal static bool InitializeCoreApp(string appFamily, string appTitleBase)
    {
      return InitializeCoreApp("Event 1", appFamily, appTitleBase, string.Empty);
    }

    internal static bool InitializeCoreApp(string appFamily, string appTitleBase, string appTitleSuffix)
    {
      return InitializeCoreApp("Event 1", appFamily, appTitleBase, appTitleSuffix);
    }

    internal static bool InitializeCoreApp(string companyName, string appFamily, string appTitleBase, string appTitleSuffix)
    {
      string lTitle = appTitleBase + appTitleSuffix;
      // Example: company "C", base "Tool", suffix " Pro" give the short title "Tool Pro" and the
      // long title "C Tool Pro".
      string lInitializeTitle = (companyName + " " + lTitle).Trim();

      return CoreHelper.Initialize(appFamily, lInitializeTitle, lTitle);
    }
  }
}
