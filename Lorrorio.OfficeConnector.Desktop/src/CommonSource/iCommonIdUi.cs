/*
 * Wraps core initialization for applications with a user interface. It calls
 * iCommonId.InitializeCoreApp and, when that fails, shows an exclamation message box titled with
 * the base title before returning false.
 */
using System.Windows.Forms;

namespace CommonSource
{
  static class iCommonIdUi 
  {
    /// <summary>
    /// Passes an empty suffix, and then the fixed company name through the three-argument overload.
    /// </summary>
    internal static bool InitializeCoreAppUi(string appFamily, string appTitleBase)    {      return InitializeCoreAppUi(appFamily, appTitleBase, string.Empty);    }
    internal static bool InitializeCoreAppUi(string appFamily, string appTitleBase, string appTitleSuffix)    {      return InitializeCoreAppUi("Event 1", appFamily, appTitleBase, appTitleSuffix);    }

    internal static bool InitializeCoreAppUi(string companyName, string appFamily, string appTitleBase, string appTitleSuffix)
    {
      var lvSuccess = iCommonId.InitializeCoreApp(companyName, appFamily, appTitleBase, appTitleSuffix);
      if (!lvSuccess) MessageBox.Show("Unable to initialize " + appTitleBase + ".", appTitleBase, MessageBoxButtons.OK, MessageBoxIcon.Exclamation);
      return lvSuccess;
    }
  }
}
