using System;
using System.IO;
using System.Text;
using System.Timers;

namespace Lorrorio.Coreless.Log
{
    public class BufferedLogger
    {
        public BufferedLogger() 
            : this(path: null)
        { }

        public BufferedLogger(String path)
        {
            // The Path setter also runs TryFlushBuffer, which returns straight away here because
            // the line count starts at 0.
            Path = path;
            ResetBuffer();
            StartFlushTimer();
        }

        private String mPath;

        public String Path
        {
            get { return mPath; }
            set
            {
                // Lines already buffered are written to the old path before the path changes.
                TryFlushBuffer();

                if (mPath == value)
                    return;

                mPath = value;
                RaiseFilePathChangedEvent();
            }
        }

        public event EventHandler FilePathChanged;

        private void RaiseFilePathChangedEvent()
        {
            try
            {
                // An exception from a handler is logged and swallowed, so a change of path can't
                // fail because of a subscriber.
                if (FilePathChanged != null)
                    FilePathChanged(this, EventArgs.Empty);
            }
            catch (Exception ex)
            {
                iLog.Exception(ex);
            }
        }

        public virtual String ColumnHeaders
        { get; }

        private void HandleColumnHeaders()
        {
            if (String.IsNullOrEmpty(ColumnHeaders))
                return;

            // Headers are written only when a file is being created, so existing files never get a
            // second header row.
            if (File.Exists(Path))
                return;

            File.AppendAllText(Path, ColumnHeaders + Environment.NewLine);
        }

        private int mLineCount;
        private StringBuilder mBuffer;
        private readonly Object mSync = new Object();
        private Timer mTimer;

        private void StartFlushTimer()
        {
            // Flushes every 800 ms on a thread-pool thread. The buffer is locked, since it is
            // shared with threads calling AppendLine.
            mTimer = new Timer(800);
            mTimer.Elapsed += new ElapsedEventHandler(mTimer_Elapsed);
            mTimer.Start();
        }

        private void mTimer_Elapsed(Object sender, ElapsedEventArgs e)
        {
            TryFlushBuffer();
        }

        /// <summary>
        /// Writes all the logged traces accumulated in memory if there are any. When the write fails and more than 100 lines are buffered, the text is dumped to a separate file and the buffer is cleared whether or not the dump succeeds, so text may be lost if the file is unavailable, but at least memory exhausation is avoided and today's date is not damaged during the debug session.
        /// </summary>
        public void TryFlushBuffer()
        {
            lock (mSync)
            {
                // Nothing is written for an empty buffer, so no header-only file is created.
                if (mLineCount < 1)
                    return;

                try
                {
                    HandleColumnHeaders();
                    File.AppendAllText(Path, mBuffer.ToString());
                    ResetBuffer();
                }
                catch (DirectoryNotFoundException)
                {
                    // The folder is created, but this batch stays buffered and is retried on the next
                    // flush.
                    CreateLogFolder();
                }
                catch (IOException)
                { }
                catch (UnauthorizedAccessException)
                { }
                catch (Exception)
                { }
                finally
                {
                    // Runs whether or not the write worked. After a successful write the count is 0,
                    // so only a failed write with more than 100 lines leads to a dump.
                    if (mLineCount > 100)
                        DumpAndRun();
                }
            }
        }

        private void CreateLogFolder()
        {
            String folder = System.IO.Path.GetDirectoryName(Path);
            iDirectory.Create(folder);
        }

        private void DumpAndRun()
        {
            try
            {
                // The dump file's name has a minute-level time stamp with ':' replaced, so dumps
                // within the same minute append to one file.
                String path = Path + "_BufferOverflowDump_" + DateTime.Now.ToShortTimeString().Replace(':', '-') + ".txt";
                File.AppendAllText(path, mBuffer.ToString());
            }
            catch (Exception)
            { }
            finally
            {
                // The buffer is cleared even if the dump fails, which keeps memory bounded and may
                // lose those lines.
                ResetBuffer();
            }
        }

        private void ResetBuffer()
        {
            mBuffer = new StringBuilder();
            mLineCount = 0;
        }

        public virtual void AppendLine(String text)
        {
            lock (mSync)
            {
                mBuffer.Append(text + Environment.NewLine);
                mLineCount++;

                // A flush runs every time the count goes above 50; if writes keep failing, the buffer
                // grows until DumpAndRun clears it above 100.
                if (mLineCount > 50)
                    TryFlushBuffer();
            }
        }
    }
}
