/*
 * Watches a single file for last-write changes and relays them through its own Changed event,
 * creating the parent folder when it is missing. The base Changed event feeds
 * OnFileWatcherChanged, which pauses the watcher while subscribers run.
 */
using System.IO;
using Lorrorio.Core.Folders;

namespace Lorrorio.Core
{
    public class StandardFileWatcher : FileSystemWatcher
    {
        public event FileSystemEventHandler Changed;

        public string FullPath { get; private set; }

        public StandardFileWatcher(string filePath)
        {
            Log.Trace(nameof(filePath), filePath);
            FullPath = filePath;
            Filter = System.IO.Path.GetFileName(filePath);

            var parentFolder = System.IO.Path.GetDirectoryName(filePath);
            try
            {
                // The Path setter throws ArgumentException for a folder that doesn't exist. The
                // folder is then created and the assignment retried.
                Path = parentFolder;
            }
            catch (System.ArgumentException) //ArgumentException occurs if the directory does not exist
            {
                Log.Warning("Parent folder not found, creating on demand", nameof(parentFolder), parentFolder, nameof(Filter), Filter, nameof(filePath), filePath);
                Folder.CreatePath(parentFolder);
                Path = parentFolder;
            }

            IncludeSubdirectories = false;
            NotifyFilter = NotifyFilters.LastWrite;

            this.StartListening();
        }

        private void StartListening()
        {
            EnableRaisingEvents = true;
            base.Changed += OnFileWatcherChanged;
        }

        private void OnFileWatcherChanged(object sender, FileSystemEventArgs e)
        {
            try
            {
                // Raising is off while handlers run, so writes they make to the file are not
                // reported back. The finally block turns raising on again even if a handler
                // throws.
                EnableRaisingEvents = false;
                if (Changed is object) Changed.Invoke(this, e);
            }
            finally
            {
                EnableRaisingEvents = true;
            }
        }

        /// <summary>
        /// Hides Dispose rather than overriding it, so this unhooking runs only when Dispose is
        /// called through a StandardFileWatcher reference.
        /// </summary>
        public new void Dispose()
        {
            EnableRaisingEvents = false;
            base.Changed -= OnFileWatcherChanged;
            base.Dispose();
        }

    }
}
