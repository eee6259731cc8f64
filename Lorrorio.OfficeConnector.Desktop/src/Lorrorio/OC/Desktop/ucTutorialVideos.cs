/*
 * Shows tutorial videos listed in a text file fetched from an address built from
 * Constants.TutorialURL, one item per title=url line. A double-click opens the chosen video's
 * address in the system shell. InitUI resets the view, downloads and parses the list and reselects
 * the saved video, and the Load handler reselects it again. Clicks and Save store the selected
 * item's Name in settings kept per control title. Download or parse failures are logged inside
 * InitUI, leaving the list empty or partial.
 */
using System;
using System.Collections.Generic;
using System.Diagnostics;
using System.IO;
using System.Windows.Forms;
using System.Xml.Serialization;

using Lorrorio.Common.Desktop;
using Lorrorio.Core;
using Lorrorio.Core.Folders;
using Lorrorio.Core.Utility;
using Lorrorio.Core.Collections;
using Lorrorio.CoreUI;
using Lorrorio.CoreUI.Controls;
using Lorrorio.CoreUI.UserControls.ListView;
using Lorrorio.Coreless;

using Str = Lorrorio.Core.Utility.Str;
using System.Net;
using System.Web;

namespace Lorrorio.OC.Desktop
{
  public partial class ucTutorialVideos : UserControl
  {
    #region TutorialUrl
    /// <summary>
    /// Keyed item that carries a tutorial's URL as its key when added to the list view.
    /// </summary>
    class TutorialUrl : IKeyedItem
    {
      public TutorialUrl(string url)
      {
        this.Key = url;
      }

      public string Key { get; set; }
    }
    #endregion

    #region Fields
    private string smTitle = "";
    private MySettings omPreferences;
    #endregion

    #region MySettings
    /// <summary>
    /// Per-title settings: the registry key is built from ReportFolders and the control title
    /// within the Desktop settings area, so each title keeps its own selected file.
    /// </summary>
    class MySettings
    {
      private Lorrorio.Core.Settings mSettings;

      public MySettings(string key)
      {
        var loRegKey = iRegKey.Make(Desktop.Constants.ReportFolders, key);
        mSettings = new Core.Settings(Desktop.Constants.Desktop, loRegKey, false);
      }

      public string GetSelectedFile(string defaultValue) { return mSettings.Get("SelectedFile", defaultValue); }
      public void SetSelectedFile(string value) { mSettings.Set("SelectedFile", value); }
    }
    #endregion

    #region Constructors
    public ucTutorialVideos(string Title)
    {
      try
      {
        InitializeComponent();

        this.smTitle = Title;
        // Settings are bound to the title here, so a control created with another title reads and
        // writes a separate stored selection.
        this.omPreferences = new MySettings(this.smTitle);
      }
      catch (Exception ex) { Log.Trace("Title", Title, ex); throw; }
    }
    #endregion

    #region Properties
    internal string SelectedVideo
    {
      get
      {
        // Defaults to the first item's Name when nothing is stored. On an empty list, Items[0]
        // throws, which is logged and gives null.
        try { return omPreferences.GetSelectedFile(this.listTutorialVideos.Items[0].Name.ToString()); }
        catch (Exception ex) { Log.Exception(ex); return null; }
      }

      set
      {
        try { omPreferences.SetSelectedFile(value); }
        catch (Exception ex) { Log.Exception(ex); }
      }
    }
    #endregion

    #region InitUi
    internal void InitUI()
    {
      try
      {
        zzInitList();
        Log.Trace("UI Initialized", Name);
      }
      catch (Exception ex) { Log.Exception(ex); }
    }
    #endregion

    #region Save
    internal void Save()
    {
      try
      {
        SetSelectedVideo();

        Log.Trace("Tutorials selected video saved.");
      }
      catch (Exception ex) { Log.Exception(ex); throw; }
    }
    #endregion

    #region __________________________________________ working methods
    #region Initialize Tutorial   ----------------------------------------------
    /// <summary>
    /// Layout is suspended around the rebuild and resumed in finally, so a failed download still
    /// lets the control lay itself out again.
    /// </summary>
    private void zzInitList()
    {
      try
      {
        this.SuspendLayout();
        this.listTutorialVideos.SuspendLayout();

        // The view is cleared before items are added, and reselection runs last, once the items it
        // looks for exist.
        zzInitListView();
        zzBuildVideoList();
        zzSetFocuesItem();

        return;
      }
      catch (Exception ex) { Log.Exception(ex); throw; }
      finally
      {
        this.listTutorialVideos.ResumeLayout();
        this.ResumeLayout();

        Log.Trace("Initialized Tutorials control.");
      }
    }

    private void zzInitListView()
    {
      try
      {
        this.listTutorialVideos.ColumnHeaders = new ColumnHeader[] { StandardListView.NewColHeader(this.smTitle) };
        this.listTutorialVideos.View = View.LargeIcon;
        this.listTutorialVideos.Items.Clear();
        this.listTutorialVideos.AutoArrange = true;

        Log.Trace("Initialized Tutorials List View control.");
      }
      catch (Exception ex) { Log.Exception(ex); throw; }
    }
    #endregion

    #region Build List
    private void zzBuildVideoList()
    {
      try
      {
        string lvValues = null;

        // ServicePointManager settings are process-wide, so forcing TLS 1.2 here also applies to
        // later requests this process makes through it.
        ServicePointManager.Expect100Continue = true;
        ServicePointManager.SecurityProtocol = SecurityProtocolType.Tls12;

        var loRequest = new WebClient();
        // The whole list is read as one string. A WebException also gets an audit message, and
        // every exception is logged and rethrown to zzInitList.
        using (Stream stream = loRequest.OpenRead(Utilities.CompanyAbsoltueUri(Constants.TutorialURL)))
        {
          StreamReader sr = new StreamReader(stream);
          lvValues = sr.ReadToEnd();
          sr.Close();
        }

        Log.Trace(lvValues);

        zzBuildVideoListEx(lvValues);
      }
      catch (ArgumentNullException ex)
      {
        Log.Exception(ex);
        throw;
      }
      catch (WebException ex)
      {
        Messaging.AuditMessage("Unable to retrieve a list of tutorials from the Internet.", MessageBoxIcon.Asterisk);
        Log.Exception(ex);
        throw;
      }
      catch (Exception ex)
      {
        Log.Exception(ex);
        throw;
      }
    }

    /// <summary>
    /// Expects one title=url pair per line, split at the first '=' (a URL may hold more), with
    /// quotes stripped. For example "Intro"="video1?a=b" gives the title Intro and the URL
    /// video1?a=b. A line with an empty title, including a trailing blank line, ends the list.
    /// </summary>
    private void zzBuildVideoListEx(string svVideoList)
    {
      try
      {
        // Lines are split on LF only, so CRLF text leaves a carriage return at the end of each
        // URL. A blank CRLF line is a lone carriage return, which is not empty and so does not end
        // the list; having no '=', it is skipped.
        var lvOtherfilesLines = svVideoList.Split(new[] { "\n" }, StringSplitOptions.None);

        foreach (var v in lvOtherfilesLines)
        {
          var lvSplit = v.Split(new[] { "=" }, 2, StringSplitOptions.None);
          if (string.IsNullOrEmpty(lvSplit[0])) break;
          if (lvSplit.Length < 2) continue;

          var lvTitle = lvSplit[0].Replace("\"", "");
          var lvUrl = lvSplit[1].Replace("\"", "");

          AddListViewItem(lvTitle, lvUrl);
        }
      }
      catch (Exception ex) { Log.Exception(ex); throw; }
    }

    private void AddListViewItem(string title, string url)
    {
      try
      {
        // Image 0 of imageListLarge is the icon every tutorial item shows.
        var lvItem = this.listTutorialVideos.Add(new TutorialUrl(url), title, new[] { title });
        lvItem.ImageIndex = 0;
        Log.Trace(title, "url", url);
      }
      catch (Exception ex) { Log.Exception(ex); throw; }
    }
    #endregion

    #region Update videos
    private void SetSelectedVideo()
    {
      try
      {
        // With no selection nothing is written, so the previously stored video is kept.
        if (this.listTutorialVideos.SelectedItems.Count == 0) return;
        SelectedVideo = this.listTutorialVideos.SelectedItem.Name.ToString();
      }
      catch (Exception ex)        {        Log.Exception(ex);        throw;      }
    }
    #endregion
    #endregion

    #region Event Handling
    /// <summary>
    /// Every click stores the selection at once, so it persists even if Save is never called.
    /// </summary>
    private void listTutorialVideos_Click(object sender, EventArgs e)
    {
      try
      {
        SetSelectedVideo();
      }
      catch (Exception ex) { Messaging.HandleUnexpected(ex); throw; }
    }

    /// <summary>
    /// Opens the selected item's URL through OS.Shell when it is an absolute http or https address
    /// (trimmed of a carriage return left by the line split); anything else is traced and not opened.
    /// Any failure is reported to the user rather than thrown.
    /// </summary>
    private void listTutorialVideos_DoubleClick(object sender, EventArgs e)
    {
      try
      {
        var url = listTutorialVideos.SelectedItem.Name.ToString();
        var title = listTutorialVideos.SelectedItem.Text;

        if (url == null) return;
        if (!Uri.TryCreate(url.Trim(), UriKind.Absolute, out var lvUri) || (lvUri.Scheme != Uri.UriSchemeHttp && lvUri.Scheme != Uri.UriSchemeHttps))
        {
          Log.Trace("Video URL not opened", url);
          return;
        }
        Log.Action("User played tutorial " + title);
        Log.Trace("Video URL", url);
        Core.Utility.OS.Shell(lvUri.AbsoluteUri);
      }
      catch (Exception ex) { Messaging.HandleUnexpected(ex); }
    }
    #endregion

    private void ucTutorialVideos_Load(object sender, EventArgs e)        {        zzSetFocuesItem();      }
    /// <summary>
    /// Selects the item matching the stored video, or the first item's Name when none is stored.
    /// Errors are logged only, so a failed reselect leaves the list as it is.
    /// </summary>
    void zzSetFocuesItem()
    {
      try
      {
        ListViewHelper.SetSelectedItem(this.listTutorialVideos, SelectedVideo, true);
      }
      catch (Exception ex) { Log.Exception(ex); }
    }
  }
}
