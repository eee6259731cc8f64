/*
 * Wraps a StandardWebBrowser that fills the control. Navigate picks the start page from
 * State.WorkingOffline, which is true when no network interface is available, logs that page and
 * navigates to it. Each Navigated event of the browser is passed on as WelcomePageLoaded.
 */
using System;
using System.Windows.Forms;
using Lorrorio.Core;
using Lorrorio.CoreUI.UserControls;

namespace Lorrorio.Common.Desktop
{
    /// <summary>
    /// Shows the internet start page, or the local start page while working offline, and tells
    /// when the page has been reached.
    /// </summary>
    public class ucWebPage : UserControl
    {
        readonly string mInternetStartPage;
        readonly string mLocalStartPage;
        readonly StandardWebBrowser webBrowser1;

        /// <summary>
        /// Raised for every navigation the browser completes, not only the first, and carries the
        /// browser's own event arguments.
        /// </summary>
        public event EventHandler<WebBrowserNavigatedEventArgs> WelcomePageLoaded;

        public ucWebPage(string internetStartPage, string localStartPage)
        {
            mInternetStartPage = internetStartPage;
            mLocalStartPage = localStartPage;
            webBrowser1 = new StandardWebBrowser { Dock = DockStyle.Fill, Name = "webBrowser1", ScriptErrorsSuppressed = true };
            webBrowser1.Navigated += webBrowser1_Navigated;
            Controls.Add(webBrowser1);
        }

        public void Navigate()
        {
            var startPage = State.WorkingOffline ? mLocalStartPage : mInternetStartPage;
            Log.Trace("startPage", startPage);
            webBrowser1.Navigate(startPage);
        }

        void webBrowser1_Navigated(object sender, WebBrowserNavigatedEventArgs e)
        {
            WelcomePageLoaded?.Invoke(this, e);
        }
    }
}
