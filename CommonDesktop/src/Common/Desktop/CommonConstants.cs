/*
 * Holds fixed strings for the desktop folder pages and the welcome page: the default file filter,
 * which matches every file, and the welcome page file names and title.
 */
namespace Lorrorio.Common.Desktop
{
    public static class CommonConstants
    {
        public static string DefaultFileFilter
        {
            get { return "*.*"; }
        }

        public static string WelcomePageLocal
        {
            get { return @"welcome.htm"; }
        }

        public static string WelcomePageStarterLocal
        {
            get { return @"welcomestarter.htm"; }
        }

        public static string WelcomePageTitle
        {
            get { return @"Welcome"; }
        }

    }
}
