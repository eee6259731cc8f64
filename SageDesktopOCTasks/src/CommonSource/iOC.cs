/*
 * Builds the welcome page address by passing a fixed site path to Company.WebsiteUrl.
 */
using Lorrorio.Core;
namespace CommonSource
{
    internal static class iOC
    {
        public static string WelcomePageURL { get { return Company.WebsiteUrl("/products/officeconnector/welcome.php"); } }
    }
}
