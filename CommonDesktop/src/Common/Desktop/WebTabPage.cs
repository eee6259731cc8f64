/*
 * Hosts a web-page control in a desktop tab and decides, in the background, whether the welcome
 * page should be shown. The full constructor builds the ucWebPage from the internet and local
 * start pages. It hooks the control's WelcomePageLoaded event so the tab shows itself once the
 * page arrives, then starts a BackgroundWorker. That worker reads a version meta tag from the
 * online start page, compares it with the stored WelcomePageVersion setting and updates
 * ShowWelcomePage to match. LoadUI starts navigation and CloseUI requests cancellation of the
 * worker.
 */
using System;
using System.Collections.Generic;
using System.ComponentModel;
using System.Drawing;
using System.Windows.Forms;
using Lorrorio.Common.Desktop.Properties;
using Lorrorio.Core;

namespace Lorrorio.Common.Desktop
{
    public class WebTabPage : DesktopTabPage
    {
        string mLocalStartPage = "";
        string mInternetStartPage = "";
        BackgroundWorker mVersionChecker = new BackgroundWorker();
        /// <summary>
        /// Created only by InitializeComponent, which only the parameterless constructor calls; the
        /// full constructor leaves it null, which is why Dispose checks for null.
        /// </summary>
        IContainer components = null;

        public WebTabPage()
        {
            InitializeComponent();
        }


        public WebTabPage(string title, Image splashImage, string key, string localStartPage, string internetStartPage)
        {
            this.mLocalStartPage = localStartPage;
            this.mInternetStartPage = internetStartPage;

            // The argument order is the internet page first, then the local page.
            ucWebPage1 = new ucWebPage(this.mInternetStartPage, this.mLocalStartPage);
            ucWebPage1.WelcomePageLoaded += ucWebPage1_WelcomePageLoaded;
            Init(title, ucWebPage1, splashImage);
            this.Name = key;

            // Handlers are attached before RunWorkerAsync; without a DoWork handler the worker
            // would start and do nothing.
            zzInitBGWVersionChecker();
            mVersionChecker.RunWorkerAsync();
        }

        public override void SetFocus()
        {
            this.Focus();
        }

        [EditorBrowsable(EditorBrowsableState.Never), Browsable(false), DesignerSerializationVisibility(DesignerSerializationVisibility.Hidden), Bindable(false)]
        ucWebPage ucWebPage1 { get; }

        public override void LoadUI()
        {
            // The tab is shown later, through ShowPage, only when the control raises
            // WelcomePageLoaded.
            ucWebPage1.Navigate();
        }

        public override void CloseUI()
        {
            mVersionChecker.CancelAsync();
        }

        void ucWebPage1_WelcomePageLoaded(object sender, EventArgs e)
        {
            ShowPage();
        }


        #region Version Checker
        void zzInitBGWVersionChecker()
        {
            mVersionChecker.WorkerReportsProgress = false;
            mVersionChecker.WorkerSupportsCancellation = true;
            mVersionChecker.DoWork += mVersionChecker_DoWork;
            mVersionChecker.RunWorkerCompleted += mVersionChecker_RunWorkerCompleted;
        }

        void mVersionChecker_RunWorkerCompleted(object sender, RunWorkerCompletedEventArgs e)
        {
            Lorrorio.Core.Log.Trace("Completed version check for the Welcome Page.");
        }

        /// <summary>
        /// Runs on a thread-pool thread; exceptions are logged here, so none reaches
        /// RunWorkerCompleted as e.Error.
        /// </summary>
        void mVersionChecker_DoWork(object sender, DoWorkEventArgs e)
        {
            try
            {
                Lorrorio.Core.Log.Trace("Starting version check for the Welcome Page.");
                HandleWelcomePageVersionChange();
            }
            catch (Exception ex)
            {
                Lorrorio.Core.Log.Exception(ex);
            }
        }

        void HandleWelcomePageVersionChange()
        {
            try
            {
                var onlineWelcomePageVersion = zzGetOnlineWelcomePageVersion();
                // Any failed lookup yields an empty string, which leaves both settings as they
                // are. Example: stored "3", online "4" sets ShowWelcomePage true and stores "4";
                // the next run then sees "4" == "4" and sets it false.
                if (onlineWelcomePageVersion == string.Empty) return;
                if (onlineWelcomePageVersion == MySettings.WelcomePageVersion)
                    MySettings.ShowWelcomePage = false;
                else
                {
                    MySettings.ShowWelcomePage = true;
                    MySettings.WelcomePageVersion = onlineWelcomePageVersion;
                }
            }
            catch (Exception ex)
            {
                Lorrorio.Core.Log.Exception(ex, "mInternetStartPage", mInternetStartPage);
            }
        }

        /// <summary>
        /// Returns the Content of the online start page's version meta tag, or an empty string on
        /// any failure such as a malformed URI, unparsable tags or no matching tag.
        /// </summary>
        string zzGetOnlineWelcomePageVersion()
        {
            try
            {
                Lorrorio.Core.Log.Trace("new Uri", "mInternetStartPage", mInternetStartPage);
                var welcomePage = new Uri(mInternetStartPage);
                
                Lorrorio.Core.Log.Trace("MetaTags.Parse", "welcomePage", welcomePage);
                List<MetaTagData> metaTags = MetaTags.Parse(welcomePage);
                if (metaTags == null)
                    throw new ArgumentException("Unable to parse the meta tags in the welcome page");

                // Both the resource value and each tag name are lowercased, so "Version" and
                // "version" match.
                string versionTag = Resources.WelcomePageVersionTag.ToLower();
                Lorrorio.Core.Log.Trace("metaTags.Find", "versionTag", versionTag);
                var versionMetaTag = metaTags.Find(t => t.Name.ToLower() == versionTag);
                // Find returns null when no tag matches, and the null-conditional turns that, or a
                // nameless tag, into the throw below; the catch then returns an empty string. A
                // found tag with empty Content also yields an empty string.
                if (string.IsNullOrEmpty(versionMetaTag?.Name))
                    throw new ArgumentException("Unable to find the version meta tag in the welcome page");

                Lorrorio.Core.Log.Trace("return", "Content", versionMetaTag?.Content);
                return versionMetaTag.Content;
            }
            catch (Exception ex)
            {
                Lorrorio.Core.Log.Exception(ex, "mInternetStartPage", mInternetStartPage);
                return string.Empty;
            }
        }
        #endregion Version Checker

        /// <summary>
        /// Name/value pairs for this class, with the base class state nested as the last element.
        /// </summary>
        public override object[] MemberState => new object[]{"mInternetStartPage", mInternetStartPage, "mLocalStartPage", mLocalStartPage, base.MemberState};

        protected override void Dispose(bool disposing)
        {
            if (disposing && components != null)
            {
                components.Dispose();
            }
            base.Dispose(disposing);
        }

        void InitializeComponent()
        {
            components = new Container();
        }
    }
}
