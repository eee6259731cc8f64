using System.ComponentModel;
using System.Threading;

namespace Lorrorio.CoreUI.UserControls
{
    /// <summary>
    /// A worker whose running DoWork handler can be stopped by aborting its thread; the abort is
    /// turned into a cancelled result.
    /// </summary>
    public class StandardBackgroundWorker : BackgroundWorker
    {
        Thread workerThread;

        protected override void OnDoWork(DoWorkEventArgs e)
        {
            workerThread = Thread.CurrentThread;

            try
            {
                base.OnDoWork(e);
            }
            catch (ThreadAbortException)
            {
                e.Cancel = true;
                // Without this the abort would be rethrown at the end of the catch and the
                // cancellation would not be reported.
                Thread.ResetAbort();
            }
        }

        public void AbortAsync()
        {
            if (workerThread != null) {
                workerThread.Abort();
                workerThread = null;
            }
        }
    }
}
