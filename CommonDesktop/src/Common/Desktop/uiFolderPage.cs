/*
 * Shows the files of one folder in a list view, with a toolbar to open a file or its folder and
 * switch between details and icon view, a filter box, and a status strip. LoadUI builds everything
 * once: shell-icon image lists keyed by file extension, a backing list of FolderFile entries read
 * from disk, the list items, the saved sort, and then event handlers and a FileSystemWatcher.
 * mBackingCollection, guarded by mBackingLock, holds every displayable file, and the list view
 * shows either all of it or a filtered subset. Watcher events update the backing list first and
 * then the list view, posting UI work with BeginInvoke when they arrive off the UI thread. View
 * style, selection, sort column and order are written back to cFolderPage and saved on each
 * change.
 */
using Lorrorio.AddInHelper.Excel;
using Lorrorio.Common.Desktop.FileListView;
using Lorrorio.Common.Desktop.Properties;
using Lorrorio.Core;
using Lorrorio.Core.Utility;
using Lorrorio.CoreUI;
using Lorrorio.CoreUI.Controls;
using Lorrorio.CoreUI.UserControls;
using Lorrorio.CoreUI.UserControls.ListView;
using Lorrorio.CoreUI.UserControls.Menus;
using System;
using System.Collections.Generic;
using System.ComponentModel;
using System.Drawing;
using System.IO;
using System.Linq;
using System.Windows.Forms;

namespace Lorrorio.Common.Desktop
{
    public partial class uiFolderPage : UserControl
    {
        #region Members
        /// <summary>
        /// Created only by AddFileWatcher, and only when the folder exists, so it stays null for a
        /// missing folder.
        /// </summary>
        private FileSystemWatcher fileWatcher;
        /// <summary>
        /// Set only after a complete LoadUI, so later calls do nothing.
        /// </summary>
        private bool mLoaded;
        /// <summary>
        /// Holds the folder path, the file filter and the saved preferences (view style, selected
        /// path, sort order, last clicked column) that are read and written throughout.
        /// </summary>
        private cFolderPage mFolderPage = null;
        /// <summary>
        /// Built in InitListViewSort; ApplyFilterOnFiles and UpdateSortPreferences read its Order
        /// and SortColumn, so they need LoadUI to have run first.
        /// </summary>
        private ListViewColumnSorter mListViewColumnSorter1;
        private IntervalTracker mLvwResizeTracker;
        /// <summary>
        /// Every displayable file, filled lazily by AddListViewItems and changed by the watcher
        /// handlers. Each access takes mBackingLock because watcher events can arrive on other
        /// threads.
        /// </summary>
        private List<FolderFile> mBackingCollection;
        private readonly object mBackingLock = new object();
        /// <summary>
        /// Created by InitMessagePanel but only placed in tlpMain when ShowMsg swaps it into the
        /// middle row.
        /// </summary>
        private ucMessagePanel ucMessagePanel1;
        #endregion
        #region Constructors
        /// <summary>
        /// Only builds the designer controls and the folder model; no files are read until LoadUI.
        /// The filter, "*.*" by default, is later used both for GetFiles and as the watcher's
        /// Filter.
        /// </summary>
        public uiFolderPage(DirectoryInfo directory, string FileFilter = "*.*")
        {
            try {
                InitializeComponent();
                mFolderPage = new cFolderPage(directory);
                mFolderPage.FileFilter = FileFilter;
                mBackingCollection = new List<FolderFile>();
                Log.Trace("Initialized Folder", "FullName", directory.FullName);
            }
            catch (Exception ex) {
                Log.Exception(ex);
                throw;
            }
        }
        #endregion

        /// <summary>
        /// Order matters: InitListView loads items, sets the sorter and attaches handlers, zzLoadUI
        /// sorts with that sorter, and InitMessagePanel creates the panel that ShowMsg needs. A
        /// call that throws leaves mLoaded false, so the next call runs the whole sequence again.
        /// </summary>
        public void LoadUI()
        {
            try {
                if (!mLoaded) {
                    InitListView();
                    zzLoadUI();
                    InitMessagePanel();
                    mLoaded = true;
                }
            }
            catch (System.Exception ex) {

                Log.Exception(ex);
                throw;
            }
        }

        /// <summary>
        /// When filter text is present, the filter box gets focus so typing can continue; otherwise
        /// the list view gets it with the saved item reselected.
        /// </summary>
        public void SetFocus()
        {
            if (IsFilterTextAvailable)
                SetFocusToFilterText();
            else
                SetFocusToListView();
        }

        internal void SetFocusToFilterText()
        {
            // Watcher handlers reach this through ResetUI off the UI thread, so focus is posted to
            // the control's thread.
            if (ucFinder.InvokeRequired) {
                ucFinder.BeginInvoke(new MethodInvoker(() => {
                    ucFinder.Focus();
                }));
            }
            else
                ucFinder.Focus();
        }

        /// <summary>
        /// Re-posts itself to the UI thread and returns, so neither the reselection nor Focus runs
        /// off-thread. The saved SelectedItemPath is reselected before focusing.
        /// </summary>
        void SetFocusToListView()
        {
            if (listFileView.InvokeRequired) {
                listFileView.BeginInvoke(new MethodInvoker(() => {
                    SetFocusToListView();
                }));
                return;
            }
            else
                ListViewHelper.SetSelectedItem(listFileView, mFolderPage.SelectedItemPath);

            listFileView.Focus();
        }

        /// <summary>
        /// The panel is set to fill the middle row across both columns like the list view, but it
        /// stays out of tlpMain until ShowControl adds it.
        /// </summary>
        void InitMessagePanel()
        {
            ucMessagePanel1 = new ucMessagePanel();
            ucMessagePanel1.BackColor = SystemColors.Window;
            ucMessagePanel1.BorderStyle = BorderStyle.FixedSingle;
            ucMessagePanel1.Dock = DockStyle.Fill;
            ucMessagePanel1.Name = "ucMessagePanel1";
            tlpMain.SetColumnSpan(ucMessagePanel1, 2);
        }

        /// <summary>
        /// Runs after InitListView has assigned the column sorter, so Sort uses the saved column
        /// and order. It then reselects the saved file and refreshes the status text.
        /// </summary>
        void zzLoadUI()
        {
            try {
                listFileView.Sort();
                ListViewHelper.SetSelectedItem(listFileView, mFolderPage.SelectedItemPath);
                UpdateStatus();
                Log.Trace("Loaded UI", mFolderPage.ToObjectArray());
            }
            catch (Exception ex) {
                Log.Exception(ex);
                throw;
            }
        }

        public void SavePreferences()
        {
            try {
                mFolderPage.SavePreferences();
            }
            catch (Exception ex) {
                Log.Exception(ex);
                throw;
            }
        }

        /// <summary>
        /// Raised by the delete handler when the watched folder itself no longer exists; as that
        /// handler is a watcher callback, subscribers may be called off the UI thread.
        /// </summary>
        public event EventHandler FolderDeleted;
        protected virtual void RaiseFolderDeleted(EventArgs e)
        {
            // With no subscribers the delegate is null, and the check keeps the call from
            // throwing.
            if (FolderDeleted != null)
                FolderDeleted(this, e);
        }

        #region Init
        /// <summary>
        /// Context menu that also feeds each selected item's Name, which AddListViewItemEx sets to
        /// the file's full path, into the base recognition.
        /// </summary>
        private class UiFolderPageContextMenu : ListViewContextMenu
        {
            public UiFolderPageContextMenu(StandardListView listview)
                : base(listview) {
            }

            protected override void RecognizeSelection(List<string> recognizedItems)
            {
                // The base selection is recognized first, then each selected item's full path is
                // appended.
                base.RecognizeSelection(recognizedItems);
                foreach (ListViewItem item in this.mListView.SelectedItems) {
                    base.AutoRecognizeContents(item.Name, recognizedItems);
                }
            }
        }

        #region InitListView
        /// <summary>
        /// Image lists must exist before items set their ImageKey, and the sorter is assigned only
        /// after items are in. Handlers are attached last, so selection set during loading does not
        /// reach listFileView_SelectedIndexChanged.
        /// </summary>
        void InitListView()
        {
            try {
                listFileView.IgnoreClientSizeChanged = true;
                InitializeImageLists();
                listFileView.ContextMenuStrip = new UiFolderPageContextMenu(listFileView);
                listFileView.InitializeSort();
                LoadFileList();
                InitListViewSort();
                zzAddEventHandlers();
            }
            catch (Exception ex) {
                Log.Exception(ex);
                throw;
            }
        }

        /// <summary>
        /// The saved bool maps true to Ascending and false to Descending, and the header icon is
        /// drawn on the saved column.
        /// </summary>
        void InitListViewSort()
        {
            mListViewColumnSorter1 = new DesktopColumnSorter();
            mListViewColumnSorter1.Order = (mFolderPage.SortOrder ? SortOrder.Ascending : SortOrder.Descending);
            mListViewColumnSorter1.SortColumn = mFolderPage.LastColumnClicked;
            listFileView.ColumnSorter = mListViewColumnSorter1;
            ListViewHelper.SetColumnHeaderSortIcon(listFileView, mListViewColumnSorter1.SortColumn, mListViewColumnSorter1.Order);
        }

        /// <summary>
        /// Clears the list first; a missing folder leaves it empty and only logs a warning. If
        /// called off the UI thread, it re-posts itself and returns.
        /// </summary>
        void LoadFileList()
        {
            if (listFileView.InvokeRequired) {
                Log.Trace("Invoking this method to work on the background thread");
                listFileView.BeginInvoke(new MethodInvoker(() => {
                    LoadFileList();
                }));
                return;
            }

            listFileView.Items.Clear();
            if (!Directory.Exists(mFolderPage.FolderPath)) {
                Log.Warning("Report folder not found", "FolderPath", mFolderPage.FolderPath);
                return;
            }
            
            // Items are added before SetListViewGridProperties, so the saved selection can be
            // found among them.
            AddListViewItems();

            SetListViewGridProperties();
            Log.Trace(string.Format("Loaded {0} items", listFileView.Items.Count));
        }

        /// <summary>
        /// The large list uses 32x32 icons; the small list keeps the ImageList default size of
        /// 16x16.
        /// </summary>
        void InitializeImageLists()
        {
            try {
                listFileView.LargeImageList = CreateImageList(false);
                listFileView.SmallImageList = CreateImageList(true);
            }
            catch (Exception ex) {
                Log.Exception(ex);
                throw;
            }
        }

        /// <summary>
        /// Each list starts with the three sort images, then gets one shell icon per distinct
        /// extension among the folder's files that match the filter. These files are not run
        /// through ValidateFileToDisplay, so hidden files can also contribute icons.
        /// </summary>
        ImageList CreateImageList(bool useSmall)
        {
            try {
                var imageList = new ImageList();
                if (!useSmall)
                    imageList.ImageSize = new System.Drawing.Size(32, 32);

                AddSortImages(imageList);
                DirectoryInfo reportsDirectory = new DirectoryInfo(mFolderPage.FolderPath);

                // A missing folder has no files and gets only the sort images, as LoadFileList then
                // shows an empty list.
                if (reportsDirectory.Exists)
                    foreach (FileInfo file in reportsDirectory.GetFiles(mFolderPage.FileFilter))
                        AddImageToListInvoke(useSmall, imageList, file);

                return imageList;
            }
            catch (Exception ex) {

                Log.Exception(ex, "useSmall", useSmall);
                throw;
            }
        }

        /// <summary>
        /// Errors are logged and swallowed so one bad icon does not stop the loop in
        /// CreateImageList. Off the UI thread the add is only posted and runs later.
        /// </summary>
        void AddImageToListInvoke(bool useSmall, ImageList imageList, FileInfo file)
        {
            try {
                if (listFileView.InvokeRequired)
                    listFileView.BeginInvoke(new MethodInvoker(() => {
                        AddImageToList(useSmall, imageList, file);
                    }));
                else
                    AddImageToList(useSmall, imageList, file);
            }

            catch (Exception ex) {
                Log.Exception(ex, "useSmall", useSmall, "imageList", "file", file);
            }
        }

        /// <summary>
        /// The key is the extension including its dot, e.g. ".xlsx". A second file with the same
        /// extension returns early, so each extension's icon comes from the first file seen.
        /// AddListViewItemEx sets ImageKey to the same key.
        /// </summary>
        static void AddImageToList(bool useSmall, ImageList imageList, FileInfo file)
        {
            if (imageList.Images.ContainsKey(file.Extension))
                return;

            //create an instance of an Icon for the Associated Type
            //add the Large Icon to the ListView Icon
            IconType iconType = IconType.ShellIconSize;
            var bitmap = Lorrorio.Core.Utility.ExtractIcon.GetIcon(iconType, file.FullName, useSmall).ToBitmap();
            imageList.Images.Add(file.Extension, bitmap);
        }

        /// <summary>
        /// Keys come from SortDirection names, so they are "Ascending", "Descending" and "None".
        /// </summary>
        void AddSortImages(ImageList imageList)
        {
            try {
                imageList.Images.Add(SortDirection.Ascending.ToString(), Resources.Ascending);
                imageList.Images.Add(SortDirection.Descending.ToString(), Resources.Descending);
                imageList.Images.Add(SortDirection.None.ToString(), Resources.None);
            }
            catch (Exception ex) {
                Log.Exception(ex);
                throw;
            }
        }
        #endregion
        #region AddListViewItems
        /// <summary>
        /// The backing list is read from disk only when it is empty, so later reloads reuse it; a
        /// folder with no valid files is rescanned each time. The lock is held while items are
        /// added or posted.
        /// </summary>
        void AddListViewItems()
        {
            try {
                lock (mBackingLock) {
                    if (mBackingCollection.Count == 0)
                        LoadFolderFiles();

                    foreach (FolderFile folderFile in mBackingCollection)
                        AddListViewItemInvoke(folderFile.File);
                }
            }
            catch (Exception ex) {
                Log.Exception(ex);
                throw;
            }
        }

        /// <summary>
        /// Runs inside mBackingLock from AddListViewItems, which calls it only when the list is
        /// empty, so it appends without checking for duplicates.
        /// </summary>
        void LoadFolderFiles()
        {
            var reportsDirectory = new DirectoryInfo(mFolderPage.FolderPath);
            foreach (var file in GetValidFile(reportsDirectory, mFolderPage.FileFilter))
                mBackingCollection.Add(new FolderFile(file));
        }

        /// <summary>
        /// When run directly, an exception rethrown by AddListViewItemEx is logged here and the
        /// loop goes on. When posted with BeginInvoke, the work runs later on the UI thread,
        /// outside this try.
        /// </summary>
        void AddListViewItemInvoke(FileInfo file)
        {
            try {
                if (listFileView.InvokeRequired)
                    listFileView.BeginInvoke(new MethodInvoker(() => {
                        AddListViewItemEx(file);
                    }));
                else
                    AddListViewItemEx(file);
            }
            catch (Exception ex) {
                Log.Exception(ex);
            }
        }

        /// <summary>
        /// Lazy: each file is validated as the caller enumerates, and hidden, temporary or
        /// extension-less files are skipped.
        /// </summary>
        static IEnumerable<FileInfo> GetValidFile(DirectoryInfo reportsDirectory, string fileFilter)
        {
            foreach (FileInfo file in reportsDirectory.GetFiles(fileFilter)) {
                if (ValidateFileToDisplay(file) != ReturnCode.OK)
                    continue;
                yield return file;
            }
        }

        /// <summary>
        /// Only files that are neither hidden nor temporary and that have an extension pass, e.g.
        /// "notes.txt" is OK and "README" fails. Any exception, such as reading the attributes of a
        /// file already gone, returns the code from Log.Exception.
        /// </summary>
        static ReturnCode ValidateFileToDisplay(FileInfo file)
        {
            try {
                // skip hidden or temporary files
                if ((file.Attributes & System.IO.FileAttributes.Hidden) != 0 || (file.Attributes & System.IO.FileAttributes.Temporary) != 0) {
                    return ReturnCode.Fail;
                }

                // we cannot add the file if it's not a valid person report or graph 
                // report.   Personal reports do not have an extension
                if (string.IsNullOrEmpty(file.Extension))
                    return ReturnCode.Fail;

                return ReturnCode.OK;
            }
            catch (Exception ex) {
                return Log.Exception(ex, "file", file);
            }
        }

        /// <summary>
        /// Columns are the title, the last write time, the type description and the size, e.g.
        /// "report.xlsx" becomes the title "report". Name holds the full path, which removal,
        /// selection and the context menu all use as the key.
        /// </summary>
        void AddListViewItemEx(FileInfo file)
        {
            try {
                String title = file.Name.Replace(file.Extension, "");

                string fileType = iFileType.GetDescription(file.FullName);
                string fileLength = iFileSize.ConvertSize((int)file.Length);
                var listViewItem = listFileView.Add(title, file.LastWriteTime.ToString(), fileType, fileLength);
                listViewItem.Name = file.FullName;
                
                // THis key is how the image is accessed that was added in the "CreateImageList" function above
                listViewItem.ImageKey = file.Extension;
            }
            catch (Exception ex) {
                Log.Exception(ex, "file", file);
                throw;
            }
        }
        #endregion
        #region SetListViewGridProperties
        /// <summary>
        /// Called after loading and again from the Load event. ArgumentOutOfRangeException is
        /// ignored; other errors are reported and not rethrown.
        /// </summary>
        void SetListViewGridProperties()
        {
            try {
                SetView(mFolderPage.ListViewStyle);
                ListViewHelper.SetSelectedItem(listFileView, mFolderPage.SelectedItemPath);
            }
            catch (ArgumentOutOfRangeException) {
                // do nothing
            }
            catch (Exception exception1) {
                Messaging.HandleUnexpected(exception1);
            }
        }

        /// <summary>
        /// Only Details and LargeIcon are allowed, so any other saved style, e.g. List, becomes
        /// Details. The view is saved each time, and columns are auto-sized only in Details.
        /// </summary>
        void SetView(View view)
        {
            try {
                if (view != View.Details && view != View.LargeIcon)
                    view = View.Details;

                // CheckOnClick flips a button before Click runs, so clicking the already-checked
                // button would uncheck it; setting both buttons here keeps exactly one checked.
                tsBtnDetails.Checked = view == View.Details;
                tsBtnIcon.Checked = !tsBtnDetails.Checked;
                listFileView.View = view;

                UpdatePreferences();
                if (view == View.Details)
                    AutoResizeLvwColumns();
            }
            catch (Exception ex) {
                Log.Exception(ex);
                throw;
            }
        }
        #endregion
        #endregion
        #region SavePreference
        /// <summary>
        /// Saves the view and the current selection. With nothing selected, SelectedFilePath is "",
        /// so an empty path is saved. Runs on every selection change, view switch and filter
        /// change.
        /// </summary>
        void UpdatePreferences()
        {
            try {
                mFolderPage.ListViewStyle = listFileView.View;
                mFolderPage.SelectedItemPath = SelectedFilePath;
                mFolderPage.SavePreferences();
            }
            catch (Exception ex) {
                Log.Exception(ex);
                throw;
            }
        }

        /// <summary>
        /// Item Name holds the full path, so this is the selected file's full path or "".
        /// </summary>
        string SelectedFilePath
        {
            get {
                if (listFileView.SelectedItems.Count > 0)
                    return listFileView.SelectedItem.Name;
                else
                    return "";
            }
        }

        /// <summary>
        /// Order is stored as a bool, true when ascending, next to the clicked column index.
        /// </summary>
        void UpdateSortPreferences(int clickedColumn)
        {
            try {
                mFolderPage.ListViewStyle = listFileView.View;
                mFolderPage.SortOrder = (mListViewColumnSorter1.Order == SortOrder.Ascending ? true : false);
                mFolderPage.LastColumnClicked = clickedColumn;
                mFolderPage.SavePreferences();
            }
            catch (Exception ex) {
                Log.Exception(ex, "clickedColumn", clickedColumn);
                throw;
            }
        }
        #endregion
        #region Events
        /// <summary>
        /// The Load handler reapplies the saved view and selection when the control first loads.
        /// The watcher is started last, once the list is filled.
        /// </summary>
        void zzAddEventHandlers()
        {
            try {
                listFileView.KeyUp += listFileView_KeyUp;
                listFileView.ColumnClick += listFileView_ColumnClick;
                listFileView.SelectedIndexChanged += listFileView_SelectedIndexChanged;
                Load += uiFolderPage_Load;

                AddFileWatcher();
            }
            catch (Exception ex) {
                Log.Exception(ex);
                throw;
            }
        }


        /// <summary>
        /// Only a plain Enter opens the selected file; events already handled or pressed with Alt,
        /// Ctrl or Shift are ignored.
        /// </summary>
        void listFileView_KeyUp(object sender, KeyEventArgs e)
        {
            if (e.Handled || e.Alt || e.Control || e.Shift)
                return;

            // API keys:  http://msdn.microsoft.com/en-us/library/system.windows.forms.keys.aspx
            // 13 is Enter
            if (e.KeyCode == Keys.Return) {
                OpenSelectedFile();
            }
        }

        void uiFolderPage_Load(object sender, EventArgs e)
        {
            SetListViewGridProperties();
        }

        #region File Watcher
        /// <summary>
        /// Watches only the folder itself, not subfolders, with the same filter as the list. Only
        /// Created, Deleted and Renamed are handled, so size or write changes raise no handled
        /// event. An exception is reported and rethrown, which makes LoadUI fail with mLoaded still
        /// false.
        /// </summary>
        void AddFileWatcher()
        {
            try {
                // A missing folder cannot be watched; LoadFileList shows it as an empty list.
                if (!Directory.Exists(mFolderPage.FolderPath))
                    return;
                fileWatcher = new FileSystemWatcher();
                fileWatcher.Path = mFolderPage.FolderPath;
                fileWatcher.NotifyFilter =
                    NotifyFilters.FileName |
                    NotifyFilters.DirectoryName |
                    NotifyFilters.Size |
                    NotifyFilters.LastWrite |
                    NotifyFilters.LastAccess;

                fileWatcher.Filter = mFolderPage.FileFilter;
                fileWatcher.IncludeSubdirectories = false;
                fileWatcher.Created += FileSystemWatcher_OnCreated;
                fileWatcher.Deleted += FileSystemWatcher_OnDeleted;
                fileWatcher.Renamed += FileSystemWatcher_OnRenamed;

                // Begin watching.
                fileWatcher.EnableRaisingEvents = true;
            }
            catch (Exception ex) {
                Messaging.HandleUnexpected(ex);
                throw;
            }
        }

        // Define the event handlers.
        void FileSystemWatcher_OnDeleted(object source, FileSystemEventArgs e)
        {
            // The backing list is updated before ResetUI so the status count already excludes the
            // file. If the watched folder itself has gone, FolderDeleted is raised. Errors are
            // reported and not rethrown since this runs as a watcher callback.
            try {
                RemoveFromBackingCollection(e.FullPath);
                ResetUI(e.ChangeType, e.FullPath);
                Log.Trace("FolderPath", mFolderPage.FolderPath, "ChangeType", e.ChangeType, "FullPath", e.FullPath);

                if (Directory.Exists(mFolderPage.FolderPath))
                    return;

                RaiseFolderDeleted(EventArgs.Empty);
                Log.Trace("FolderPath", mFolderPage.FolderPath);
            }
            catch (System.Exception exception) {
                Messaging.HandleUnexpected(exception, "ChangeType", e.ChangeType, "FullPath", e.FullPath);
            }
        }

        /// <summary>
        /// Matches the exact full path; every matching entry is removed and an unknown path changes
        /// nothing.
        /// </summary>
        void RemoveFromBackingCollection(string path)
        {
            try {
                lock (mBackingLock)
                    mBackingCollection.RemoveAll(fileInfo => fileInfo.File.FullName == path);
            }
            catch (Exception ex) {
                Log.Exception(ex, "path", path);
            }
        }

        void FileSystemWatcher_OnCreated(object source, FileSystemEventArgs e)
        {
            // Directories created in the folder also raise Created; File.Exists is false for them,
            // so they are skipped along with paths that vanished before the check.
            try {
                // Check to see if the file exists.  Otherwise this is a ghost created item
                if (!File.Exists(e.FullPath))
                    return;

                var file = new FileInfo(e.FullPath);
                if (ValidateFileToDisplay(file) != ReturnCode.OK)
                    return;

                AddToBackingCollection(file);
                ResetUI(e.ChangeType, e.FullPath);
                Log.Trace("FolderPath", mFolderPage.FolderPath, "Validate", e.ChangeType, "Validate", e.FullPath);
            }
            catch (Exception ex) {
                Messaging.HandleUnexpected(ex, "ChangeType", e.ChangeType, "FullPath", e.FullPath);
            }
        }

        void AddToBackingCollection(FileInfo path)
        {
            try {
                lock (mBackingLock)
                    mBackingCollection.Add(new FolderFile(path));
            }
            catch (Exception ex) {
                Log.Exception(ex, "path", path);
            }
        }


        /// <summary>
        /// A rename can take a file into or out of the display rules, so both lists handle it as a
        /// removal plus a conditional add.
        /// </summary>
        void FileSystemWatcher_OnRenamed(object source, RenamedEventArgs e)
        {
            try {
                RenameFileInBackingCollection(e.OldFullPath, e.FullPath);
                ResetUI(e.ChangeType, e.FullPath, e.OldFullPath);
                Log.Trace("FolderPath", mFolderPage.FolderPath, "OldFullPath", e.OldFullPath, "FullPath", e.FullPath);
            }
            catch (Exception ex) {
                Messaging.HandleUnexpected(ex, "OldFullPath", e.OldFullPath, "FullPath", e.FullPath);
            }
        }

        /// <summary>
        /// The old entry is always removed; the new one is added only if valid. E.g. "a.txt"
        /// renamed to "a" disappears, and "a" renamed to "a.txt" appears.
        /// </summary>
        void RenameFileInBackingCollection(string oldPath, string newPath)
        {
            try {
                var file = new FileInfo(newPath);
                RemoveFromBackingCollection(oldPath);

                if (ValidateFileToDisplay(file) == ReturnCode.OK)
                    AddToBackingCollection(file);
            }
            catch (Exception ex) {
                Log.Exception(ex, "oldPath", oldPath, "newPath", newPath);
            }
        }

        /// <summary>
        /// Other change types fall through the switch and only refresh the status, focus and
        /// selection. It runs on watcher threads, and each callee posts its own UI work when
        /// needed.
        /// </summary>
        void ResetUI(WatcherChangeTypes changeType, String path, String oldPath = "")
        {
            switch (changeType) {
                case WatcherChangeTypes.Created: {
                    AddListViewItem(path);
                    break;
                }
                case WatcherChangeTypes.Deleted: {
                    RemoveListViewItem(path);
                    break;
                }
                case WatcherChangeTypes.Renamed: {
                    RenameListViewItem(path, oldPath);
                    break;
                }
            }

            UpdateStatus();
            SetFocus();
            SetSelectedItem();
        }

        /// <summary>
        /// Re-posts itself to the UI thread, then reselects the saved path. Errors are logged only.
        /// </summary>
        void SetSelectedItem()
        {
            try {
                if (listFileView.InvokeRequired) {
                    listFileView.BeginInvoke(new MethodInvoker(() => {
                        SetSelectedItem();
                    }));
                    return;
                }

                ListViewHelper.SetSelectedItem(listFileView, mFolderPage.SelectedItemPath);
            }
            catch (Exception ex) {
                Log.Exception(ex);
            }
        }

        /// <summary>
        /// Applies the current filter with the same case-insensitive substring test as
        /// GetFilteredList, e.g. filter "rep" shows "Q1 Report.pdf" and skips "notes.txt" (still
        /// kept in the backing list). Icons go into both lists before the item so its ImageKey
        /// resolves.
        /// </summary>
        void AddListViewItem(string path)
        {
            if (IsFilterTextAvailable)
                if (!Path.GetFileName(path).Contains(FilterText, StringComparison.OrdinalIgnoreCase))
                    return;

            var file = new FileInfo(path);
            if (ValidateFileToDisplay(file) != ReturnCode.OK)
                return;

            AddImageToListInvoke(false, listFileView.LargeImageList, file);
            AddImageToListInvoke(true, listFileView.SmallImageList, file);
            AddListViewItemInvoke(file);
        }


        /// <summary>
        /// True for any non-empty text, including whitespace; a null FilterText counts as no
        /// filter.
        /// </summary>
        public Boolean IsFilterTextAvailable
        {
            get { return !string.IsNullOrEmpty(FilterText); }
        }

        void RemoveListViewItem(string filePath)
        {
            RemoveListViewItemInvoke(filePath);
        }


        void RemoveListViewItemInvoke(string path)
        {
            try {
                if (listFileView.InvokeRequired)
                    listFileView.BeginInvoke(new MethodInvoker(() => {
                        RemoveListViewItemEx(path);
                    }));
                else
                    RemoveListViewItemEx(path);
            }
            catch (Exception ex) {
                Log.Exception(ex);
            }
        }

        /// <summary>
        /// Items are keyed by full path. A missing key, e.g. a file hidden by the filter, changes
        /// nothing.
        /// </summary>
        void RemoveListViewItemEx(string key)
        {
            try {
                if (listFileView.Items.ContainsKey(key))
                    listFileView.Items.RemoveByKey(key);
            }
            catch (Exception ex) {
                Log.Exception(ex, "key", key);
            }
        }

        /// <summary>
        /// The new name goes through AddListViewItem, so it is filtered and validated like a
        /// created file.
        /// </summary>
        void RenameListViewItem(string path, string oldPath)
        {
            RemoveListViewItem(oldPath);
            AddListViewItem(path);
        }
        #endregion
        #endregion
        #region File Properties
        void openToolStripMenuItem_Click(object sender, EventArgs e)
        {
            Log.TraceConsumeEvent(this);
            OpenSelectedFile();
        }

        // Called from the reports grid double click event
        internal void OpenSelectedFile()
        {
            // Needs a selection, otherwise the user gets a message. The selected full path is
            // opened through the shell, and errors are reported rather than rethrown.
            try {
                if (listFileView.SelectedItems.Count == 0) {
                    Messaging.AuditMessage("Please select a file to open.");
                    return;
                }

                // If the no add-in then the active excel instance will set to us
                // If there is an add-in then the active excel instance will not be changed to us
                ExcelAddInCollection.Prepare();

                //open the selected row
                var selectedItem = SelectedFilePath;
                Log.Action("User is opening " + selectedItem.Quote());
                OS.Shell(selectedItem);
            }
            catch (Exception ex) {
                Messaging.HandleUnexpected(ex);
            }
        }

        /// <summary>
        /// Also wired to the status label's click.
        /// </summary>
        void openContainingFolderToolStripMenuItem_Click(object sender, EventArgs e)
        {
            zzOpenFileLocation();
        }

        /// <summary>
        /// Uses the saved SelectedItemPath, which every selection change updates. If that file
        /// exists, Explorer opens its folder with the file selected; otherwise the folder itself is
        /// opened. Failures are logged and the user is told.
        /// </summary>
        void zzOpenFileLocation()
        {
            var selectedItem = mFolderPage.SelectedItemPath;
            try {
                if (File.Exists(selectedItem))
                    OS.Shell("explorer.exe", "/select," + selectedItem.Quote());
                else
                    OS.Shell(mFolderPage.FolderPath.Quote());
            }
            catch (Exception ex) {
                Log.Exception(ex, "selectedItem", selectedItem);
                Messaging.AuditMessage("Unable to open the file location.  Please see the error log for more details.");
            }
        }

        void mnuDetail_Click(object sender, EventArgs e)
        {
            SetView(View.Details);
        }

        void mnuIcon_Click(object sender, EventArgs e)
        {
            SetView(View.LargeIcon);
        }

        /// <summary>
        /// Each selection change saves the preferences; errors are reported and not rethrown.
        /// </summary>
        void listFileView_SelectedIndexChanged(object sender, EventArgs e)
        {
            try {
                UpdatePreferences();
            }
            catch (Exception exception1) {
                Messaging.HandleUnexpected(exception1);
                // We don't need to thow the exception up
            }
        }

        /// <summary>
        /// Saves the clicked column and the sorter's current order.
        /// </summary>
        void listFileView_ColumnClick(object sender, ColumnClickEventArgs e)
        {
            try {
                UpdateSortPreferences(e.Column);
            }
            catch (Exception exception1) {
                Messaging.HandleUnexpected(exception1);
                throw;
            }
        }

        void listFileView_DoubleClick(object sender, EventArgs e)
        {
            Log.TraceConsumeEvent(this);
            OpenSelectedFile();
        }
        #endregion
        #region Filter property
        /// <summary>
        /// Set only by ucFinder_FilterTextChanged; it starts null, which IsFilterTextAvailable
        /// treats as no filter.
        /// </summary>
        string FilterText
        {
            get;
            set;
        }

        #endregion
        #region Filter
        /// <summary>
        /// Tests statusStrip1 but posts through listFileView; both are created in
        /// InitializeComponent, so they share a thread.
        /// </summary>
        void UpdateStatus()
        {
            try {
                if (statusStrip1.InvokeRequired)
                    listFileView.BeginInvoke(new MethodInvoker(() => {
                        UpdateStatusEx();
                    }));
                else {
                    UpdateStatusEx();
                }
            }
            catch (Exception ex) {
                Log.Exception(ex);
            }
        }

        /// <summary>
        /// Without a filter, the count comes from the backing list and is followed by "in", with
        /// the folder path in the second label. With a filter, UpdateFilterStatus counts the list
        /// items and clears the path.
        /// </summary>
        void UpdateStatusEx()
        {
            if (IsFilterTextAvailable) {
                UpdateFilterStatus();
                return;
            }

            int count;
            lock (mBackingLock)
                count = mBackingCollection.Count();
            toolStripStatusCountLabel.Text = count + " " + Str.PluralStr("item", count)
                                             + " in";
            toolStripStatusLabel.Text = mFolderPage.FolderPath;
        }

        void UpdateFilterStatus()
        {
            toolStripStatusLabel.Text = String.Empty;
            int count = listFileView.Items.Count;
            toolStripStatusCountLabel.Text = count + " " + Str.PluralStr("item", count);
        }

        /// <summary>
        /// Cancels the opening when the mouse is not over an item, so the menu shows only for a
        /// file.
        /// </summary>
        void contextMenuStripFile_Opening(object sender, System.ComponentModel.CancelEventArgs e)
        {
            try {
                var point = listFileView.PointToClient(Control.MousePosition);
                var hitTest = listFileView.HitTest(point);
                e.Cancel = hitTest.Item == null;
            }
            catch (Exception exception1) {
                Messaging.HandleUnexpected(exception1);
                throw;
            }
        }

        /// <summary>
        /// Stores the text first, since ApplyFilterOnFiles and AddListViewItem read it from
        /// FilterText.
        /// </summary>
        void ucFinder_FilterTextChanged(object sender, StringEventArgs e)
        {
            FilterText = e.Text;
            ApplyFilterOnFiles();
        }

        void uiFolderPage_Resize(object sender, EventArgs e)
        {
            AutoResizeLvwColumns();
        }

        void AutoResizeLvwColumns()
        {
           listFileView.AutoResizeColumns();
        }

        /// <summary>
        /// Saves preferences, then rebuilds the list from a filtered copy of the backing list. No
        /// matches shows the message panel in place of the list; otherwise the list is shown again.
        /// Needs the sorter and message panel from LoadUI.
        /// </summary>
        void ApplyFilterOnFiles()
        {
            // The exception is the caller
            UpdatePreferences();
            var filteredFiles = GetFilteredListItems();
            // The returned array has one slot per matching file, so Length is the match count;
            // e.g. a filter matching no file gives 0.
            if (filteredFiles.Length == 0) {
                listFileView.Items.Clear();
                ShowMsg(showMsg: true, caption:"No matches found", message:"No files match " + FilterText.Quote());
            }
            else
                ShowMsg(showMsg: false);

            UpdateStatus();
            SetSelectedItem();
            ListViewHelper.SetColumnHeaderSortIcon(listFileView, mListViewColumnSorter1.SortColumn, mListViewColumnSorter1.Order);
        }

        ListViewItem[] GetFilteredListItems()
        {
            List<FolderFile> filteredFiles = GetFilteredList();
  
            return LoadListView(filteredFiles);
        }

        #region GetFilteredFiles
        /// <summary>
        /// With no filter this returns a copy of the whole backing list. A match is a
        /// case-insensitive substring of the file name including its extension, e.g. filter "REP"
        /// matches "monthly report.xlsx".
        /// </summary>
        List<FolderFile> GetFilteredList()
        {
            // Copies under the lock so the caller can work on the result while watcher threads
            // change the backing list.
            if (!IsFilterTextAvailable) {
                lock (mBackingLock)
                    return new List<FolderFile>(mBackingCollection);
            }
            else {
                List<FolderFile> backingCollection = new List<FolderFile>();
                lock (mBackingLock)
                    backingCollection.AddRange(mBackingCollection);

                // IndexOf with OrdinalIgnoreCase finds the filter anywhere in the name, extension
                // included.
                List<FolderFile> filteredFiles = backingCollection.Where(s => s.File.Name.IndexOf(FilterText, StringComparison.OrdinalIgnoreCase) != -1)
                                              .ToList();

                return filteredFiles;
            }
        }

        /// <summary>
        /// Clears the list and adds one item per given file, so a filter change always starts from
        /// an empty list.
        /// </summary>
        ListViewItem[] LoadListView(List<FolderFile> filteredFiles)
        {
            listFileView.Items.Clear();
            ListViewItem[] arrayFiles = new ListViewItem[filteredFiles.Count];
            foreach (FolderFile file in filteredFiles)
                AddListViewItemInvoke(file.File);

            return arrayFiles;
        }
        #endregion
        #endregion
        #region Show Msg Panel
        /// <summary>
        /// Caption and message are used only when showing the panel; false brings the list view
        /// back.
        /// </summary>
        public void ShowMsg(Boolean showMsg, string caption = "", string message = "")
        {
            if (showMsg) {
                ucMessagePanel1.Initialize(caption, message);
                ShowControl(ucMessagePanel1);
            }
            else
                ShowControl(listFileView);
        }

        /// <summary>
        /// Cell (0,1) holds either the list view or the message panel. The current occupant is
        /// removed before the new control is added, and Dock and the two-column span are set on
        /// each swap.
        /// </summary>
        void ShowControl(Control control)
        {
            // Remove the current control from the tablelayout panel
            // Get the current control
            var currentControl = tlpMain.GetControlFromPosition(0, 1);

            // Remove the current control
            tlpMain.Controls.Remove(currentControl);

            // Add the new control
            tlpMain.Controls.Add(control, 0, 1);
            control.Dock = DockStyle.Fill;
            tlpMain.SetColumnSpan(control, 2);
        }
        #endregion
    }
}
