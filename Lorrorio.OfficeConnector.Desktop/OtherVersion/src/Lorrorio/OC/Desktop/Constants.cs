/*
 * Fixed strings the desktop launcher uses to build its tabs: tab titles, file filters, local
 * welcome page file names, the starter command-line switch and relative web paths that are later
 * made absolute.
 */
using System.Windows.Forms;
using Lorrorio.Core;
using Lorrorio.CoreUI;
using Lorrorio.Common.Desktop;
using Lorrorio.Desktop;

namespace Lorrorio.OC.Desktop
{
    static class Constants
    {
        #region Constants

        internal static string DefaultFileFilter
        {
            get { return "*.*"; }
        }
        /// <summary>
        /// Program compares each command-line argument to this with an exact, case-sensitive
        /// Equals, so "-starter" does not match.
        /// </summary>
        internal static string StarterArgument
        {
            get { return "-Starter"; }
        }
        /// <summary>
        /// Matches Excel template extensions such as .xlt, .xltx and .xltm, so the starter tab
        /// lists templates only.
        /// </summary>
        internal static string StarterFileFilter
        {
            get { return "*.xlt*"; }
        }
        /// <summary>
        /// Program skips a reports subfolder whose name equals StarterTitle, so this folder name
        /// and StarterTitle must stay equal or the starter folder appears twice.
        /// </summary>
        internal static string StarterFolder
        {
            get { return "Starter"; }
        }
        internal static string StarterTitle
        {
            get { return "Starter"; }
        }
        internal static string TutorialTitle
        {
            get { return "Tutorials"; }
        }
        internal static string TutorialURL
        {
            get { return "/products/officeconnector/movies2.txt"; }
        }
        internal static string WelcomePageLocal
        {
            get { return "welcome.htm"; }
        }
        internal static string WelcomePageStarterLocal
        {
            get { return "welcomestarter.htm"; }
        }
        internal static string WelcomePageTitle
        {
            get { return "Welcome"; }
        }
        /// <summary>
        /// Relative path; Program turns it into a full address with
        /// Common.Utilities.CompanyAbsoltueUri.
        /// </summary>
        internal static string WelcomPageURL
        {
            get { return "/products/officeconnector/welcome.php"; }
        }
        internal static string ManagerTitle
        {
            get { return "Report Manager"; }
        }
        #endregion
    }
}
