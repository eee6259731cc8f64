using Lorrorio.Core;

namespace CommonSource
{
#pragma warning disable 1591 // Remove warning for Missing XML comment
  static class iOC       // Functions for common use throughout the main class
  {
    /// <summary>
    /// Built on each access from the company website base and this relative path.
    /// </summary>
    static public string WelcomePageURL { get { return Company.WebsiteUrl("/products/officeconnector/welcome.php"); } }
  }
#pragma warning restore 1591
}
