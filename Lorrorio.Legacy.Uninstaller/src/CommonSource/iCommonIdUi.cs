/*
 * Wraps iCommonId initialization and shows a warning message box when the core app fails to start,
 * still returning the result.
 */
using System.Windows.Forms;
using CommonSource;

namespace CommonSource
{
   internal static class iCommonIdUi
   {
      internal static bool InitializeCoreAppUi(string appFamily, string appTitleBase)
      {
         // The empty suffix goes through the three-argument overload, which supplies "Event 1" as
         // the company name.
         return InitializeCoreAppUi(appFamily, appTitleBase, string.Empty);
      }

      internal static bool InitializeCoreAppUi(string appFamily, string appTitleBase, string appTitleSuffix)
      {
         return InitializeCoreAppUi("Event 1", appFamily, appTitleBase, appTitleSuffix);
      }

      internal static bool InitializeCoreAppUi(string companyName, string appFamily, string appTitleBase, string appTitleSuffix)
      {
         var isInitialized = iCommonId.InitializeCoreApp(companyName, appFamily, appTitleBase, appTitleSuffix);
         if (!isInitialized)
         {
            // The message and caption use the base title only, without the suffix.
            MessageBox.Show("Unable to initialize " + appTitleBase + ".", appTitleBase, MessageBoxButtons.OK, MessageBoxIcon.Warning);
         }

         return isInitialized;
      }
   }
}
