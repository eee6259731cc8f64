/*
 * Shows a directory's files as a desktop tab by wrapping a uiFolderPage user control, which the
 * constructor builds from the directory and the file filter. The tab passes its LoadUI,
 * TabSelected and CloseUI calls on to that page, and resizes the page's list view whenever the
 * page itself resizes. When the page raises FolderLoaded, the tab turns it into a UILoaded event
 * that carries its Tag as text.
 */
using System;
using System.Drawing;
using System.IO;
using System.Windows.Forms;
using Lorrorio.Core;
using Lorrorio.CoreUI;
using Lorrorio.Desktop;

namespace Lorrorio.Common.Desktop
{
  /// <summary>
  /// A DesktopTab that lists the files in a directory.
  /// </summary>
  public class FolderTab : Lorrorio.Desktop.DesktopTab
  {
    /// <summary>
    /// Holds the uiFolderPage built by zzCreateUC. Page returns this field, so Page is null until
    /// the constructor has created the control.
    /// </summary>
    private UserControl omUC = null;
    private DirectoryInfo omDirectoryInfo = null;
    private string smFileFilter = "*.*";

    public FolderTab(string svTitle, DirectoryInfo ovDirectoryInfo, string svFileFilter, 
      Image ovImage, string ovTag)
    {
      Title = svTitle;
      omDirectoryInfo = ovDirectoryInfo;
      SplashImage = ovImage;
      this.Tag = ovTag;
      smFileFilter = svFileFilter;
      zzCreateUC();
      // This must come after zzCreateUC, because Page returns omUC and would still be null before
      // the control exists.
      Page.Resize += (omUC_Resize);
    }

    private void omUC_Resize(object sender, EventArgs e)
    {
      this.zzGetFolderPage().AutoSizeListView();
    }

    ~FolderTab()
    {}

    #region DesktopTab Members

    public override string Title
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

    public override UserControl Page
    {
      get { return omUC; }
    }

    public override void LoadUI()
    {
      try
      {
        zzGetFolderPage().LoadUI();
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
        // Any exception from saving preferences is caught and discarded, so CloseUI never throws
        // from this call.
        zzGetFolderPage().SavePreferences();
      }
      catch (Exception)
      {
      }
    }

    public override void TabSelected()
    {
      try
      {
        zzGetFolderPage().TabSelected();
      }
      catch (Exception loEx)
      {
        Log.Exception(loEx);
        throw;
      }
    }

    public override Object[] ToObjectArray
    {
      get
      {
        try
        {
          // Outside tracing, only the Tag pair is returned. When tracing, the directory and filter
          // pairs come first, and the base array follows as one nested element.
          if (!State.IsTracing)
            return new object[] {
              "Tag", this.Tag
            };
          return new object[] {
              "DirectoryInfo", omDirectoryInfo.ToString(), 
              "FileFilter", smFileFilter,
              BaseObjectArray(this)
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

    private void uiFolderPage_FolderLoaded(object sender, EventArgs e)
    {
      try
      {
        // The constructor sets Tag from a string, so its text identifies this tab to UILoaded
        // listeners.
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
        uiFolderPage loFolderPage = new uiFolderPage(omDirectoryInfo, smFileFilter);
        loFolderPage.FolderLoaded += new EventHandler(uiFolderPage_FolderLoaded);
        omUC = loFolderPage;
      }
      catch (Exception loEx)
      {
        Log.Exception(loEx, "DirectoryInfo", omDirectoryInfo, "FileFilter", smFileFilter);
        throw;
      }
    }

    private uiFolderPage zzGetFolderPage()
    {
      try
      {
        // Page always holds the uiFolderPage created in zzCreateUC, so this cast succeeds once
        // construction has finished.
        return (uiFolderPage)this.Page;
      }
      catch (Exception loEx)
      {
        Log.Exception(loEx);
        throw;
      }
    }
  }
}
