/*
 * Adds a user-facing failure notice to core initialization. It forwards to
 * iCommonId.InitializeCoreApp, shows a modal message box if that returns false, and returns the
 * same result either way.
 */
using System.Windows.Forms;

namespace CommonSource
{
  internal static class iCommonIdUi
  {
    internal static bool InitializeCoreAppUi(string appFamily, string appTitleBase)
    { return InitializeCoreAppUi(appFamily, appTitleBase, string.Empty); }

    internal static bool InitializeCoreAppUi(string appFamily, string appTitleBase, string appTitleSuffix)
    { return InitializeCoreAppUi("Event 1", appFamily, appTitleBase, appTitleSuffix); }

    internal static bool InitializeCoreAppUi(string companyName, string appFamily, string appTitleBase, string appTitleSuffix)
    {
      bool vbInitialized = iCommonId.InitializeCoreApp(companyName, appFamily, appTitleBase, appTitleSuffix);
      if (!vbInitialized)
      {
        // The base title is used, without the suffix or company, in both the message and the box
        // caption.
        MessageBox.Show("Unable to initialize " + appTitleBase + ".",
          appTitleBase, 
          MessageBoxButtons.OK, 
          MessageBoxIcon.Exclamation);
      }

      return vbInitialized;
    }
  }
}
