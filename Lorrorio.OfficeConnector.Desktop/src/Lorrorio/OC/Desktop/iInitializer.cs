/*
 * Entry point: initializes the core app with the suffix Desktop and exits on failure. It then
 * either brings an already running copy forward, or enables visual styles and runs the program.
 */
using CommonSource;

using Lorrorio.Common.Desktop;
using Lorrorio.Core;
using Lorrorio.Core.Folders;
using Lorrorio.Core.Utility;
using System;
using System.Windows.Forms;

namespace Lorrorio.OC.Desktop
{
  static class iInitializer
  {
    [STAThread]
    static void Main()
    {
      var lvResult1 = iOCID.InitializeCoreApp(" Desktop");

      if (!lvResult1) { Application.Exit(); return; }

      if (IsolatedApplication.IsAlreadyRunning())
        IsolatedApplication.SwitchToInstance(Program.PreviousWindowHandle);
      else
      {
        Application.EnableVisualStyles();
        Application.SetCompatibleTextRenderingDefault(false);
        Program.Run();
      }

    }
  }
}
