/*
 * Builds the long and short application titles and passes them to CoreHelper.Initialize. The
 * shorter overloads supply a fixed company name and an empty suffix.
 */
using System;
using Lorrorio.Coreless;

namespace CommonSource
{
    #region iCommonId

    internal static class iCommonId
    {
        internal static bool InitializeCoreApp(string appFamily, string appTitleBase)
        {
            return InitializeCoreApp("Fabrikam", appFamily, appTitleBase, string.Empty);
        }

        internal static bool InitializeCoreApp(string appFamily, string appTitleBase, string appTitleSuffix)
        {
            return InitializeCoreApp("Fabrikam", appFamily, appTitleBase, appTitleSuffix);
        }

        internal static bool InitializeCoreApp(string companyName, string appFamily, string appTitleBase, string appTitleSuffix)
        {
            string appTitle = appTitleBase + appTitleSuffix;
            // For example, a base of "Log Monitor" with an empty suffix gives "Log Monitor". If
            // the company name is empty, Trim drops the leading space, so the long title is also
            // "Log Monitor".
            string longTitle = (companyName + " " + appTitle).Trim();

            bool inited = CoreHelper.Initialize(appFamily, longTitle, appTitle);
            return inited;
        }
    }

    #endregion
}
