/*
 * Lets background work be stopped by aborting its thread. OnDoWork records the running thread in a
 * lock-guarded field for the length of the work, and AbortAsync aborts whatever thread is
 * recorded, doing nothing when no work runs.
 */
using System.ComponentModel;
using System.Threading;

namespace Lorrorio.CoreUI.UserControls
{
    public class StandardBackgroundWorker : BackgroundWorker
    {
        Thread workerThread;
        readonly object workerThreadLock = new object();

        protected override void OnDoWork(DoWorkEventArgs e)
        {
            try
            {
                lock (workerThreadLock) {
                    workerThread = Thread.CurrentThread;
                }
                base.OnDoWork(e);
            }
            catch (ThreadAbortException)
            {
                e.Cancel = true;
                // Without ResetAbort the abort exception would be raised again at the end of this
                // catch; resetting it lets the work end as cancelled.
                Thread.ResetAbort();
            }
            finally
            {
                lock (workerThreadLock) {
                    workerThread = null;
                }
            }
        }

        public void AbortAsync()
        {
            lock (workerThreadLock) {
                if (workerThread != null) {
                    workerThread.Abort();
                    workerThread = null;
                }
            }
        }
    }
}
