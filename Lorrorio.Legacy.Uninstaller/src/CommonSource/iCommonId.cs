/*
 * Builds an application title from base and suffix, prefixes a company name into a long title, and
 * passes both to CoreHelper.Initialize.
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
         var appTitle = appTitleBase + appTitleSuffix;
         // Example: "Event 1", base "Reports", suffix " Setup" give appTitle "Reports Setup" and
         // longTitle "Event 1 Reports Setup"; Trim removes the stray space when the company name
         // is empty.
         var longTitle = (companyName + " " + appTitle).Trim();

         return CoreHelper.Initialize(appFamily, longTitle, appTitle);
      }
   }
}
