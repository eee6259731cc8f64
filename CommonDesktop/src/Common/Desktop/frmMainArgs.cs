/*
 * Bundles the tab pages and the welcome caption handed to the main form as one object.
 */
using System.Collections.Generic;

namespace Lorrorio.Common.Desktop
{
    public class frmMainArgs
    {
        public List<DesktopTabPage> TabPages;
        public string WelcomeCaption;

        public frmMainArgs(List<DesktopTabPage> tabPages, string welcomeCaption)
        {
            TabPages = tabPages;
            WelcomeCaption = welcomeCaption;
        }
    }
}
