/*
 * Builds an application's short and full titles and hands them to CoreHelper.Initialize, returning
 * its success flag. The shorter overloads fill in a fixed company name.
 */
namespace CommonSource
{
#pragma warning disable 1591 // Remove warning for Missing XML comment
  static class iCommonId       // Functions for common use throughout the main class
  {
    internal static bool InitializeCoreApp(string appFamily, string appTitleBase)    {      return InitializeCoreApp("Event 1", appFamily, appTitleBase, string.Empty);    }
    internal static bool InitializeCoreApp(string appFamily, string appTitleBase, string appTitleSuffix)    {      return InitializeCoreApp("Event 1", appFamily, appTitleBase, appTitleSuffix);    }

    internal static bool InitializeCoreApp(string companyName, string appFamily, string appTitleBase, string appTitleSuffix)
    {
      var lvTitle = appTitleBase + appTitleSuffix;
      // Example: company C, base App and suffix " Desktop" give App Desktop and C App Desktop.
      // With an empty company, Trim drops the leading space.
      var lvFullTitle = (companyName + " " + lvTitle).Trim();
      var success = CoreHelper.Initialize(appFamily, lvFullTitle, lvTitle);
      return success;
    }
  }
#pragma warning restore 1591
}
