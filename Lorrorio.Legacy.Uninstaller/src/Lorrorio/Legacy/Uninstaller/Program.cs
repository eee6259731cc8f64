/*
 * Entry point that initializes the core app from two required arguments, family then title base,
 * and runs the uninstall. Every failure path returns iProgram.ExitFailure.
 */
using System;
using System.Windows.Forms;
using CommonSource;

namespace Lorrorio.Legacy.Uninstaller
{
   public static class Program
   {
      /// <summary>
      /// The main entry point for the application.
      /// </summary>
      [STAThread]
      public static int Main(string[] args)
      {
         try
         {
            // Fewer than two arguments raise IndexOutOfRangeException, which is reported as a
            // direct launch.
            if (iCommonIdUi.InitializeCoreAppUi(args[0], args[1]))
            {
               return iProgram.Run();
            }
         }
         catch (IndexOutOfRangeException)
         {
            MessageBox.Show("This program cannot be run directly.");
         }
         catch (Exception ex)
         {
            MessageBox.Show("An unexpected error occurred: " + ex.Message, "Legacy Uninstaller");
         }

         // Also reached when initialization returns false; that case has already shown its own
         // warning.
         return iProgram.ExitFailure;
      }
   }
}
