using System;
using CommonSource;

namespace SageDesktopOCTasks
{
    static class Program
    {
        /// <summary>
        /// Switches: -s runs without the dialog, -u removes the tasks (iCommand reads them).
        /// </summary>
        [STAThread]
        static void Main()
        {
            if (iOCID.InitializeCoreApp()) iCommand.RunProgram();
        }
    }
}
