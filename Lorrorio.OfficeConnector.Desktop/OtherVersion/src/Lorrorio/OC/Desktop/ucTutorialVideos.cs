/*
 * Shows a list of tutorial videos downloaded as text from the web, keeps the user's pick in page
 * preferences keyed by the control's title, and opens a picked video's http or https link on
 * double-click. After construction the host calls InitUI, which fills the list from the download,
 * restores focus to the saved item, and then raises TutorialPageLoaded. A single click and Save
 * both store the selected item's URL through SelectedVideo. Most failures are logged and rethrown,
 * but InitUI, SelectedVideo and the focus restore log them and carry on.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Windows.Forms;

using Lorrorio.CoreUI;
using Lorrorio.Core;
using Lorrorio.Common.Desktop;
using Lorrorio.Core.Common;
using Lorrorio.Core.Common.Licensing;

using System.Net;

using cc = Lorrorio.Core.Log;

namespace Lorrorio.OC.Desktop {
    public partial class ucTutorialVideos : UserControl {
        /// <summary>
        /// Raised from InitUI only after the list has been built. If building fails, InitUI's catch
        /// swallows the error and the event is never raised.
        /// </summary>
        public event EventHandler TutorialPageLoaded;

        private cPreferences omPreferences = new cPreferences();
        /// <summary>
        /// Used both as the preferences page key and as the list view's column header.
        /// </summary>
        private string smTitle = "";

        public ucTutorialVideos(string Title) {
            try {
                InitializeComponent();

                smTitle = Title;
            } catch(Exception ex) {
                cc.Trace("Title", Title, ex);
                throw;
            }
        }


        ~ucTutorialVideos() {

        }


        #region -  Public Properties -

        internal string SelectedVideo {
            get {
                try {
                    // The fallback is the first item's URL, and it is computed before the lookup
                    // runs. With an empty list, Items[0] throws, so the getter logs the error and
                    // returns null.
                    return omPreferences.GetPagePreferences(smTitle, "SelectedFile", listTutorialVideos.Items[0].Tag.ToString());
                }
                catch(Exception ex) {
                    cc.Exception(ex);
                    return null;
                }
            }

            set {
                try {
                    // A failed write is only logged, so callers such as zzSetSelectedVideo never
                    // see it.
                    omPreferences.SetPagePreferences(smTitle, "SelectedFile", value);
                }
                catch(Exception ex) {
                    cc.Exception(ex);
                }
            }
        }


        #endregion  Public Properties 


        #region -  Public Methods -

        internal void InitUI() {
            try {
                zzInitList();
                // Not reached if zzInitList throws, because the catch below logs the error without
                // rethrowing.
                zzHandleTutorialPageLoaded(this, new System.EventArgs());
                cc.Trace("UI Initialized", this.Name); 
            }
            catch(Exception ex) {
                cc.Exception(ex);
            }
        }


        internal void Save() {
            try {
                // Stores the current selection again and does nothing when no item is selected.
                // Unlike InitUI, a failure here reaches the caller.
                zzSetSelectedVideo();

                cc.Trace("Tutorials selected video saved."); 
            }
            catch(Exception ex) {
                cc.Exception(ex);
                throw;
            }
        }


        #endregion  Public Methods 


        #region -  Class Methods -

        private void zzInitList() {
            try {
                // Layout stays suspended while items are added one by one. The finally block
                // resumes it even when the download or parsing fails.
                this.SuspendLayout();
                listTutorialVideos.SuspendLayout();

				zzInitListView();
                zzBuildVideoList();
                // Runs after the items exist so the saved URL can be matched against them.
                zzSetFocuesItem();
           }
           catch(Exception ex) {
                cc.Exception(ex);
                throw;
           }
           finally {
                listTutorialVideos.ResumeLayout();
                this.ResumeLayout();

                cc.Trace("Initialized Tutorials control.");
            }
        }


        private void zzInitListView() {
            try {
                listTutorialVideos.Columns.Add(this.smTitle);
                listTutorialVideos.View = View.LargeIcon;

                // Clears any earlier items so the list holds only what this download returns.
                listTutorialVideos.Items.Clear();
                listTutorialVideos.AutoArrange = true;

                cc.Trace("Initialized Tutorials List View control.");
            }
            catch(Exception ex) {
                cc.Exception(ex);
                throw;
            }

        }


		private  void zzBuildVideoList() {
            string lvVideoList = null;

            try {
                WebClient loClient = new WebClient();

                // The whole response body is read into one string before any parsing. A
                // WebException also shows an audit message before it is rethrown.
                using (System.IO.Stream loResponseStream = loClient.OpenRead(Utilities.CompanyAbsoltueUri(Constants.TutorialURL))) {
                    System.IO.StreamReader loReader = new System.IO.StreamReader(loResponseStream);
                    lvVideoList = loReader.ReadToEnd();
                    loReader.Close();
                }

                cc.Trace(lvVideoList);

                zzBuildVideoListEx(lvVideoList);
            }
            catch(ArgumentNullException ex) {
                cc.Exception(ex);
                throw;
            }
            catch(WebException ex) {
                Messaging.AuditMessage("Unable to retrieve a list of tutorials from the Internet.", MessageBoxIcon.Information);

                cc.Exception(ex);
                throw;
            }
            catch(Exception ex) {
                cc.Exception(ex);
                throw;
            }
        }


        private void zzBuildVideoListEx(string svVideoList) {
            try {
                string[] lvRecords = svVideoList.Split(new string[] { "\n" }, StringSplitOptions.None);
                string[] lvItems;
                string lvTitle;
                string lvVideoURL;

                foreach (string lvRecord in lvRecords) {
                    lvItems = lvRecord.Split(new string[] { "=" }, 2, StringSplitOptions.None);

                    // A line with nothing before the first equals sign, such as a blank line,
                    // stops parsing. Any records after it are ignored.
                    if (String.IsNullOrEmpty(lvItems[0])) break;
                    // A line without an equals sign is skipped, and parsing continues with the
                    // next line.
                    if (lvItems.Length < 2) continue;

                    lvTitle = lvItems[0].Replace("\"", "");
                    lvVideoURL = lvItems[1].Replace("\"", "");

                    zzAddListViewItem(lvTitle, lvVideoURL);
                }
            }
            catch(Exception ex) {
                cc.Exception(ex);
                throw;
            }
        }


        private void zzAddListViewItem(string title, string url) {
            try {
                // Image index 0 is the first image in imageListLarge, so every entry shows the
                // same icon.
                ListViewItem lvVideoItem = new ListViewItem(title, 0);

                // The URL is kept in Tag. Saving and playing both read it back from there.
                lvVideoItem.Tag = url;
                listTutorialVideos.Items.Add(lvVideoItem);

                cc.Trace("title", title, "url", url);
            }
            catch(Exception ex) {
                cc.Exception(ex);
                throw;
            }
        }

    
        #endregion  Class Methods 


        #region -  Event Handlers -

        private  void zzHandleTutorialPageLoaded(object sender, System.EventArgs e) {
            onTutorialPageLoaded(e);											
        }


        protected virtual void onTutorialPageLoaded(System.EventArgs e) {
            EventHandler handler = TutorialPageLoaded;
            
            if (handler != null) {
                handler(this, e);
            }
        }


        private void listTutorialVideos_Click(object sender, EventArgs e) {
            try {
                // Saves the preference on every click, so the choice persists even if Save is
                // never called.
                zzSetSelectedVideo();
            }
            catch(Exception ex) {
                Messaging.HandleUnexpected(ex);
                throw;
            }
        }


        private void zzSetSelectedVideo() {
            try {
                if(listTutorialVideos.SelectedItems.Count == 0) return;

                this.SelectedVideo = listTutorialVideos.SelectedItems[0].Tag.ToString();
            }
            catch(Exception ex) {
                cc.Exception(ex);
                throw;
            }
        }


        private void listTutorialVideos_DoubleClick(object sender, EventArgs e) {
            try {
                string lvURL;
                string lvName;

                // Throws when nothing is selected. The catch passes the error to HandleUnexpected
                // without rethrowing.
                lvURL = listTutorialVideos.SelectedItems[0].Tag.ToString();
                lvName = listTutorialVideos.SelectedItems[0].Text;

                if (lvURL == null) return;

                Uri lvUri;
                // Only absolute http or https URLs reach the shell, and Trim removes stray
                // whitespace such as a trailing carriage return. Any other value is logged and
                // ignored.
                if (!Uri.TryCreate(lvURL.Trim(), UriKind.Absolute, out lvUri)
                    || (lvUri.Scheme != Uri.UriSchemeHttp && lvUri.Scheme != Uri.UriSchemeHttps)) {
                    cc.Trace("Video URL not opened", lvURL);
                    return;
                }

                cc.Action("User played tutorial " + lvName);
                cc.Trace("Video URL", lvURL);

                Lorrorio.Core.Utility.OS.Shell(lvUri.AbsoluteUri);
            }
            catch(Exception ex) {
                Messaging.HandleUnexpected(ex);
            }
        }


        private void ucTutorialVideos_Load(object sender, EventArgs e) {
            // Focus is restored on Load as well as in InitUI. When the list is still empty,
            // SelectedVideo returns null.
            zzSetFocuesItem();
        }


        private void zzSetFocuesItem() {
            try {
                // Errors are only logged, because a missing focus should not stop the control from
                // showing.
                Utilities.SetListViewFileFocus(listTutorialVideos, this.SelectedVideo);
            }
            catch(Exception ex) {
                cc.Exception(ex);
            }
        }


        #endregion  Event Handlers 
    }
}
