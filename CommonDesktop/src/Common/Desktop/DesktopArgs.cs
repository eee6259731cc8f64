using System.Collections.Generic;
using Lorrorio.Desktop;
using System.Windows.Forms;

namespace Lorrorio.Common.Desktop
{
  /// <summary>
  /// Container for arguments to use in new Desktop tabs. 
  /// </summary>
  public class DesktopArgs
  {
    public List<DesktopTab> Tabs;
    public string WelcomeCaption;

    /// <summary>
    /// Keeps the list reference it is given rather than a copy, so later changes to that list show
    /// up here.
    /// </summary>
    public DesktopArgs(List<DesktopTab> tabs, string welcomeCaption)
    {
      Tabs = tabs;
      WelcomeCaption = welcomeCaption;
    }
  }
}
