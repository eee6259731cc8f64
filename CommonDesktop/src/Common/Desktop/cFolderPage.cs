/*
 * Models one report folder shown as a list page, with its view style, sort column, sort direction,
 * file filter and selected file. FolderPagePreferences keeps these values in a settings key per
 * folder name. cFolderPage copies them into its own properties when built and writes them back in
 * SavePreferences. The selected file is looked up lazily: first the saved path, then the first
 * file matching the filter.
 */
using System;
using System.IO;
using System.Linq;
using System.Security;
using System.Windows.Forms;
using Lorrorio.Core;
using Lorrorio.CoreUI;

namespace Lorrorio.Common.Desktop
{
    #region FolderPagePreferences Class

    /// <summary>
    /// Every folder with the same Name shares one key, even if the folders sit in different places.
    /// </summary>
    internal class FolderPagePreferences
    {
        private readonly Lorrorio.CoreUI.Settings mPrefs;

        public FolderPagePreferences(string folderName)
        {
            mPrefs = new Lorrorio.CoreUI.Settings("Desktop", Lorrorio.Coreless.iRegKey.Make("ReportFolders", folderName), false);
        }

        public View View
        {
            // Each default applies until the first save: the Details view, sort flag true, column
            // 0 and no selected item.
            get { return mPrefs.Get("View", View.Details); }
            set { mPrefs.Set("View", value); }
        }

        public bool SortOrder
        {
            get { return mPrefs.Get("SortOrder", true); }
            set { mPrefs.Set("SortOrder", value); }
        }

        public int LastColumnClicked
        {
            get { return mPrefs.Get("LastColumnClicked", Convert.ToInt32(0)); }
            set { mPrefs.Set("LastColumnClicked", value); }
        }

        public string SelectedItem
        {
            get { return mPrefs.Get("SelectedItem", ""); }
            set { mPrefs.Set("SelectedItem", value); }
        }
    }

    #endregion

    // ReSharper disable InconsistentNaming
    internal class cFolderPage
    // ReSharper restore InconsistentNaming
    {
        /// <summary>
        /// Holds the saved state; the properties below hold the working copy until SavePreferences
        /// runs.
        /// </summary>
        private readonly FolderPagePreferences mPrefs;
        /// <summary>
        /// Caches the selected path; an empty value makes the next read look it up again.
        /// </summary>
        private string mSelectedItem;
        private DirectoryInfo omDirectory = null;

        #region Constructors and Destructors

        internal cFolderPage(DirectoryInfo directory)
        {
            // Built before the try, so a null directory throws without being logged.
            mPrefs = new FolderPagePreferences(directory.Name);
            try
            {
                omDirectory = directory;

                ListViewStyle = mPrefs.View;
                LastColumnClicked = mPrefs.LastColumnClicked;
                SortOrder = mPrefs.SortOrder;
                // The filter is not saved, so every new page starts with the default that matches
                // all files.
                FileFilter = Common.Desktop.CommonConstants.DefaultFileFilter;
            }
            catch (Exception e)
            {
                Log.Exception(e, "directory", directory);
                throw;
            }
        }

        /// <summary>
        /// Only clears a managed reference and frees no other resource.
        /// </summary>
        ~cFolderPage()
        {
            omDirectory = null;
        }
        #endregion

        #region Properties

        internal int LastColumnClicked { get; set; }

        internal string FileFilter { get; set; }

        internal string FolderPath
        {
            get { return omDirectory.FullName; }
        }

        internal View ListViewStyle { get; set; }

        internal bool SortOrder { get; set; }

        internal string SelectedItemPath
        {
            get
            {
                // Never returns null: the lookup returns "" when it fails, and a later read then
                // tries again.
                if (string.IsNullOrEmpty(mSelectedItem)) mSelectedItem = zzGetSelectedItemPath();
                return mSelectedItem;
            }
            set
            {
                try
                {
                    // A path that is not an existing file is ignored silently, and the earlier
                    // selection is kept.
                    if (!File.Exists(value)) return;
                    mSelectedItem = value;
                }
                catch (Exception e)
                {
                    Log.Exception(e, "SelectedItemPath", value);
                    throw;
                }
            }
        }
        #endregion

        #region General Methods

        internal void SavePreferences()
        {
            try
            {
                // A folder deleted while open is not saved, so its old preferences stay.
                if (!Directory.Exists(FolderPath)) return;
                mPrefs.View = ListViewStyle;
                mPrefs.LastColumnClicked = LastColumnClicked;
                mPrefs.SortOrder = SortOrder;
                // Reading SelectedItemPath may run the lookup, which itself writes SelectedItem
                // before this line does.
                mPrefs.SelectedItem = SelectedItemPath;
            }
            catch (Exception e)
            {
                Log.Exception(e);
                throw;
            }
        }

        internal object[] ToObjectArray()
        {
            try
            {
                // Alternates a label with each value, covering everything but the selected item.
                return new object[] {"Directory", FolderPath, "SortOrder", SortOrder.ToString(),
                                     "ListViewStyle", ListViewStyle.ToString(), "FileFilter", FileFilter,
                                     "ColumnClicked", LastColumnClicked.ToString() };
            }
            catch (Exception e)
            {
                Log.Exception(e);
                throw;
            }
        }
        #endregion

        #region Helper Methods

        /// <summary>
        /// Order: a saved path that still exists; otherwise the first entry that GetFiles returns
        /// for FileFilter, which is then saved.
        /// </summary>
        private string zzGetSelectedItemPath()
        {
            try
            {
                var path = mPrefs.SelectedItem;
                if (File.Exists(path)) return path;

                // On an empty folder First throws InvalidOperationException. The catch below turns
                // that into "" without logging.
                path = omDirectory.GetFiles(FileFilter).First().FullName;
                mPrefs.SelectedItem = path;
                return path;
            }
            catch (SecurityException e)
            {
                Log.Exception(e);
                return "";
            }
            catch (Exception)
            {
                // Every error except a security error is swallowed without being logged.
                return "";
            }
        }
        #endregion
    }
}
