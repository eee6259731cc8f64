/*
 * Shows a web page in a desktop tab and, in the background, checks whether the welcome page has a
 * new version. The constructor starts a BackgroundWorker that reads meta tags from the internet
 * start page and updates the desktop preferences, then builds a ucWebPage from the internet and
 * local start pages. LoadUI tells that page to navigate. The page's WelcomePageLoaded event is
 * passed on as UILoaded with the tab's Tag, and CloseUI asks the worker to cancel.
 */
using System;
using System.Collections.Generic;
using System.Windows.Forms;
using System.ComponentModel;
using System.Diagnostics;
using System.Drawing;
using System.Net;
using Lorrorio.Core;
using Lorrorio.CoreUI;
using Lorrorio.Desktop;
using Lorrorio.Common.Desktop.Properties;

namespace Lorrorio.Common.Desktop
{
  /// <summary>
  /// A Desktop Tab that displays a webpage.
  /// </summary>
  public class WebpageTab : Lorrorio.Desktop.DesktopTab
  {
    private UserControl omUC = null;
    private string smLocalStartPage = "";
    private string smInternetStartPage = "";

    /// <summary>
    /// Runs zzFlagWelcomePageVersion on a worker thread. Its handlers are attached in
    /// zzInitBGWVersionChecker, which has to run before RunWorkerAsync so that DoWork has a
    /// handler.
    /// </summary>
    private BackgroundWorker omVersionChecker = new BackgroundWorker();

    /// <summary>
    /// The preferences object that the version check reads and writes. It is accessed from the
    /// worker thread.
    /// </summary>
    private cPreferences omDesktopPref = new cPreferences();


    public WebpageTab(string svTitle, Image ovSplashImage, string svTag, string svLocalStartPage, string svInternetStartPage)
    {
      try
      {
        Title = svTitle;
        this.Tag = svTag;
        SplashImage = ovSplashImage;
        smLocalStartPage = svLocalStartPage;
        smInternetStartPage = svInternetStartPage;

        zzInitBGWVersionChecker();
        // The check starts before the page control is created, so it runs at the same time as the
        // page setup.
        omVersionChecker.RunWorkerAsync();

        zzCreateUC();
      }
      catch (Exception loEx)
      {
        Log.Exception(loEx);
        throw;
      }
    }

    ~WebpageTab()
    { 
      omUC = null;
    }


    #region DesktopTab Members

    public override string  Title
    {
      get;
      set;
    }

    public override Image SplashImage
    {
      get;
      set;
    }

    public override ucSplash SplashControl
    {
      get;
      set;
    }

    public override System.Windows.Forms.UserControl  Page
    {
      get { return omUC; }
    }

    public override void LoadUI()
    {
      try
      {
        zzGetWelcomePage().Navigate();
      }
      catch (Exception loEx)
      {
        Log.Exception(loEx);
        throw;
      }
    }

    public override void CloseUI()
    {
      try
      {
        // Only requests cancellation. Any failure is logged and not rethrown, so closing the tab
        // carries on.
        omVersionChecker.CancelAsync();
      }
      catch (Exception loEx)
      {
        Log.Exception(loEx);
      }
    }

    public override void TabSelected()
    {
      this.Page.Focus();
    }

    public override Object[] ToObjectArray
    {
      get
      {
        try
        {
          if (!State.IsTracing)
            return new object[] {
              "Tag", this.Tag
            };
          // Unlike FolderTab, the base array comes first here, as a single nested element ahead of
          // the start page pairs.
          return new object[] {
              BaseObjectArray(this),
              "LocalStartPage", smLocalStartPage,
              "InternetStartPage", smInternetStartPage
            };
        }
        catch (Exception loEx)
        {
          Log.Exception(loEx);
          throw;
        }
      }
    }
    #endregion

    private void olPage_WelcomePageLoaded(object sender, WebBrowserNavigatedEventArgs e)
    {
      try
      {
        DesktopTabEventArgs loEvent = new DesktopTabEventArgs(this.Tag.ToString());
        zzUILoaded(this, loEvent);
      }
      catch (Exception loEx)
      {
        Messaging.HandleUnexpected(loEx);
      }
    }

    private void zzUILoaded(object sender, DesktopTabEventArgs e)
    {
      try
      {
        base.OnUILoaded(e);
      }
      catch (Exception loEx)
      {
        Messaging.HandleUnexpected(loEx);
      }
    }

    private void zzCreateUC()
    {
      try
      {
        ucWebPage ouUC = new ucWebPage(smInternetStartPage, smLocalStartPage);
        // The tab's UILoaded event is driven by the page's WelcomePageLoaded event, through
        // olPage_WelcomePageLoaded.
        ouUC.WelcomePageLoaded += new EventHandler<WebBrowserNavigatedEventArgs>(olPage_WelcomePageLoaded);

        omUC = (UserControl)ouUC;
      }
      catch (Exception loEx)
      {
        Log.Exception(loEx, "InternetStartPage", smInternetStartPage, "LocalStartPage", smLocalStartPage);
        throw;
      }
    }

    private ucWebPage zzGetWelcomePage()
    {
      try
      {
        return (ucWebPage)this.Page;
      }
      catch (Exception)
      {
        throw;
      }
    }

    private void zzInitBGWVersionChecker()
    {
      try
      {
        omVersionChecker.WorkerReportsProgress = false;
        omVersionChecker.WorkerSupportsCancellation = true;
        omVersionChecker.DoWork += new DoWorkEventHandler(omVersionChecker_DoWork);
        omVersionChecker.RunWorkerCompleted += new RunWorkerCompletedEventHandler(omVersionChecker_RunWorkerCompleted);
      }
      catch (Exception)
      {
        throw;
      }
    }

    private void omVersionChecker_RunWorkerCompleted(object sender, RunWorkerCompletedEventArgs e)
    {
      Log.Trace("Completed version check for the Welcome Page.");
    }

    private void omVersionChecker_DoWork(object sender, DoWorkEventArgs e)
    {
      try
      {
        Log.Trace("Starting version check for the Welcome Page.");
        zzFlagWelcomePageVersion();
      }
      catch (Exception loEx)
      {
        // The exception is logged and not rethrown, so the worker's completion result never
        // carries an error from this step.
        Log.Exception(loEx);
      }
    }

    private void zzFlagWelcomePageVersion()
    {
      try
      {
        Uri loURI = new Uri(smInternetStartPage);
        List<MetaTagData> loMetaTags = MetaTags.Parse(loURI);
        // Compares the tag name with the resource name without regard to case, by lowering both
        // sides.
        MetaTagData loVersionTag = loMetaTags.Find(t => t.Name.ToLower() == Resources.WelcomePageVersionTag.ToLower());

        // When the tag that was found has an empty name, the welcome page is switched off and the
        // stored version stays unchanged.
        if (loVersionTag.Name == "")
        {
          omDesktopPref.ShowWelcomePage = false;
          return;
        }

        // A changed version turns the welcome page back on and stores the new value. For example,
        // with stored "3" and page "4", ShowWelcomePage is set and "4" is stored; on the next
        // check the two values match and nothing changes.
        if (loVersionTag.Content != omDesktopPref.WelcomePageVersion)
        {
          omDesktopPref.ShowWelcomePage = true;
          omDesktopPref.WelcomePageVersion = loVersionTag.Content;
        }
      }
      catch (ArgumentNullException loEx)
      {
        // A null start page (rejected by the Uri constructor) or a malformed one is only traced,
        // while network and other failures are logged as exceptions.
        Log.Trace(loEx, "smInternetStartPage", smInternetStartPage);
      }
      catch (UriFormatException loEx)
      {
        Log.Trace(loEx, "smInternetStartPage", smInternetStartPage);
      }
      catch (WebException loEx)
      {
        Log.Exception(loEx, "smInternetStartPage", smInternetStartPage);
      }
      catch (Exception loEx)
      {
        Log.Exception(loEx, "smInternetStartPage", smInternetStartPage);
      }
    }
  }
}
