using System;
using System.Windows.Forms;

using CommonSource;

namespace Lorrorio.Core.LogMonitor.Launcher
{
    static class Program
    {
        [STAThread]
        static void Main(string[] args)
        {
            // "close" shuts other running copies and exits without starting a window of its own.
            if(args.Length > 0 && args[0] == "close")
            {
                IsolatedApplication.CloseDuplicateInstances();
                return;
            }

            // If there is already another instance of this application running,
            // just switch to that instance.  We don't open a new window.
            if (IsolatedApplication.IsAlreadyRunning())
            {
                IsolatedApplication.SwitchToExistingInstance();
                return;
            }

            Application.EnableVisualStyles();
            Application.SetCompatibleTextRenderingDefault(false);

            // The window opens only if the framework initialized; otherwise the process exits
            // quietly after logging.
            if(iCommonId.InitializeCoreApp("Common", "Log Monitor"))
                Application.Run(new frmLogMonitor());
        }
    }
}
