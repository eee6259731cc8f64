/*
 * Wraps the WinForms open-file and folder-browser dialogs in calls that return true only when the
 * user confirms, and hand the chosen path back through ref or out parameters. SelectFile and
 * SelectFiles share ShowFileSelector, which builds a fresh OpenFileDialog for each call.
 * SelectFolder shows its dialog on a new STA thread and blocks until that thread ends. Inputs and
 * the result travel through the static folderBrowser field.
 */
using System;
using System.Collections.Generic;
using System.Threading;
using System.Windows.Forms;
using Lorrorio.CoreUI.Forms;
using Lorrorio.Coreless;

namespace Lorrorio.CoreUI
{
    public static class FileSystem
    {

        public static bool SelectFile(ref string FilePath, string Title = "Open File", string AvailableFilters = "All files (*.*)|*.*", bool MustExist = true)
        {

            string lsInitialDirectory = string.Empty;
            string lsFileName = string.Empty;
            // An existing folder becomes the start folder with no file name. Any other non-empty
            // value is split whether or not it exists: for example, C:\Data\a.txt gives the folder
            // C:\Data and the file name a.txt.
            if (System.IO.Directory.Exists(FilePath))
            {
                lsInitialDirectory = FilePath;
            }
            else if (!string.IsNullOrEmpty(FilePath))
            {
                // This will throw if the value has invalid characters.
                lsInitialDirectory = System.IO.Path.GetDirectoryName(FilePath);
                lsFileName = System.IO.Path.GetFileName(FilePath);
            }

            List<string> loSelectedFiles;
            bool lbReturn = ShowFileSelector(out loSelectedFiles, false, Title, lsFileName, AvailableFilters, lsInitialDirectory, MustExist);
            // Without multiselect the list holds a single entry, so index 0 is the choice; on
            // cancel FilePath keeps its incoming value.
            if (lbReturn) FilePath = loSelectedFiles[0];
            return lbReturn;
        }

        public static bool SelectFiles(out List<string> fileNames, string title = "Open Files", string availableFilters = "All files (*.*)|*.*", string initialDirectory = "", int selectedFilterIndex = 0, bool mustExist = true)
        {
            // Starts with no preset file name; fileNames is null when the user cancels.
            return ShowFileSelector(out fileNames, true, title, "", availableFilters, initialDirectory, mustExist);
        }

        private struct rmdFolderBrowser
        {
            internal string FolderPath;
            internal string Description;
            internal bool ReturnValue;
        }

        /// <summary>
        /// Written by the dialog thread and read by SelectFolder only after Join has returned.
        /// </summary>
        private static rmdFolderBrowser folderBrowser;

        public static bool SelectFolder(ref string FolderPath, string Description = "")
        {
            // A fresh value on each call, so a ReturnValue left by an earlier call cannot carry
            // over.
            folderBrowser = new rmdFolderBrowser();
            folderBrowser.FolderPath = FolderPath;
            folderBrowser.Description = Description;

            Thread lobrowserThread = new Thread(zzSelectFolder);

            // The folder browser needs a single-threaded apartment, so it gets its own STA thread
            // whatever the caller's apartment is.
            lobrowserThread.SetApartmentState(ApartmentState.STA);
            lobrowserThread.Start();
            lobrowserThread.Join();  // Suspend current thread until lobrowserThread finishes

            if (folderBrowser.ReturnValue)
                FolderPath = folderBrowser.FolderPath;

            return folderBrowser.ReturnValue;
        }

        private static void zzSelectFolder()
        {
            using (FolderBrowserDialog loBrowser = new FolderBrowserDialog())
            {
                loBrowser.Description = folderBrowser.Description;
                loBrowser.ShowNewFolderButton = false;
                loBrowser.RootFolder = Environment.SpecialFolder.MyComputer;
                // A null path leaves the dialog's default selection; any other path goes through
                // iDirectory.Trim first.
                if (folderBrowser.FolderPath != null)
                {
                    loBrowser.SelectedPath = iDirectory.Trim(folderBrowser.FolderPath);
                }

                if (loBrowser.ShowDialog() == DialogResult.OK)
                {
                    folderBrowser.FolderPath = (string)loBrowser.SelectedPath;
                    folderBrowser.ReturnValue = true;
                }
                else
                {
                    folderBrowser.ReturnValue = false;
                }
            }

        }

        private static bool ShowFileSelector(out List<string> selectedFiles, bool isMultiselect, string title, string defaultFileName, string availableFilters, string initialDirectory, bool mustExist)
        {
            using (OpenFileDialog loDialog = new OpenFileDialog())
            {
                loDialog.Title = title;
                loDialog.FileName = defaultFileName;
                loDialog.Filter = availableFilters;
                loDialog.FilterIndex = 0;
                loDialog.CheckFileExists = mustExist;
                loDialog.InitialDirectory = initialDirectory;
                loDialog.Multiselect = isMultiselect;

                if (loDialog.ShowDialog() == DialogResult.OK)
                {
                    // FileNames holds every chosen path, or the single one when multiselect is
                    // off.
                    selectedFiles = new List<string>(loDialog.FileNames);
                    return true;
                }

                selectedFiles = null;
                return false;
            }
        }
    }
}
