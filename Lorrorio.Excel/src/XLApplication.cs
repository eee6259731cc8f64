/*
 * Locates or starts Excel, brings its window forward, and holds the UI thread until Excel finishes
 * calculating. Both wait chains share one shape: the public entry switches Calculation to
 * automatic, a UI step returns at once if CalculationState is already xlDone, and a loop pumps
 * Windows messages until the state reaches xlDone or the timeout passes, after which the caller's
 * mode is put back. The newer chain measures MySettings.AutoFilterTimeout from the start of the
 * wait, while the _Old chain measures MySettings.InteractiveTimeout from a tick count the caller
 * supplies. Failures inside the waits are logged rather than thrown.
 */
using Lorrorio.Core;
using Lorrorio.Core.Utility;
using Lorrorio.CoreUI;
using System;
using System.Runtime.InteropServices;
using System.Windows.Forms;


namespace Lorrorio.Excel
{
    using Excel = Microsoft.Office.Interop.Excel;

    /// <summary>
    /// Class containing static utility methods related to Excel.Application.
    /// </summary>
    public class XLApplication
    {
        /// <summary>
        /// Returns true only when Window.SetForegroundWindow reports SUCCESS for the application's
        /// main window handle.
        /// </summary>
        public static bool BringToFront(Excel.Application application)
        {
            return Window.SetForegroundWindow((IntPtr)application.Hwnd, 2) == ReturnCode.SUCCESS;
        }

        /// <summary>
        /// Forwards to the overload above with the workbook's owning application, so the whole
        /// Excel window comes forward.
        /// </summary>
        public static bool BringToFront(Excel.Workbook workbook)
        {
            return BringToFront(workbook.Application);
        }

        /// <summary>
        /// Returns the topmost Excel.Application instance, creating one in its absence.
        /// </summary>
        public static Excel.Application GetInstance()
        {
            // Any exception here, not only the absence of a running Excel, leads to creating a new
            // instance; null results only when that creation fails too.
            try
            {
                object excel = Excel.Application.GetActiveObject();
                return (Excel.Application)excel;
            }
            catch (Exception)
            {
                Log.Trace("Could not get an existing instance; creating a new one");
                try
                {
                    // Creates the application from its class, as mono activates no COM class ID; on
                    // failure the error is logged and null is returned.
                    Type excelType = typeof(Excel.Application);
                    return (Excel.Application)Activator.CreateInstance(excelType);
                }
                catch(Exception ex)
                {
                    Log.Exception(ex);
                }
            }

            return null;
        }

        /// <summary>
        /// Wait until all calculations are finished or a timeout has elapsed.
        /// Set application.Calculation to automatic if needed.
        /// </summary>
        public static void WaitForCalculations(Excel.Application application)
        {
            // The limit comes from the "AutoFilterTimeout" preference, 600000 ms unless changed.
            WaitForCalculations(application, MySettings.AutoFilterTimeout);
        }

        private static void WaitForCalculations(Excel.Application application, int timeOutInMilliseconds)
        {
            try
            {
                // Switching to automatic lets pending calculations run so CalculationState can
                // reach xlDone; the saved mode is put back after the wait returns, whether it
                // ended by completion or by timeout.
                Excel.XlCalculation originalCalculation = application.Calculation;
                application.Calculation = Excel.XlCalculation.xlCalculationAutomatic;
                zzWaitForCalculationsUi(application, timeOutInMilliseconds);
                application.Calculation = originalCalculation;
            }
            catch (Exception ex)
            {
                Log.Exception(ex);
            }
        }

        private static void zzWaitForCalculationsUi(Excel.Application application, int timeOutInMilliseconds)
        {
            try
            {
                // Skips starting the timer and pumping messages when nothing is pending.
                if (application.CalculationState == Excel.XlCalculationState.xlDone)
                    return;

                zzWaitForCalculationsLoop(application, timeOutInMilliseconds);
            }
            catch (Exception ex) 
            {
                Log.Exception(ex);
            }
        }

        private static void zzWaitForCalculationsLoop(Excel.Application application, int timeOutInMilliseconds)
        {
            long iterations = 0;
            try
            {
                // The timer starts here, so the limit counts from the start of the wait, unlike
                // the _Old chain.
                IntervalTracker stopwatch = new IntervalTracker(timeOutInMilliseconds);
                do
                {
                    iterations++;
                    // The timeout is checked before the state, so every iteration pumps messages
                    // at least once; with a 600000 ms limit the loop stops after ten minutes even
                    // if Excel is still busy.
                    if (TimeoutHasElapsed(stopwatch))
                    {
                        Log.Warning("WaitForCalculations timeout expired.",
                            "iterations", iterations,
                            "timeOutInMilliseconds", timeOutInMilliseconds);
                        return;
                    }
                } while (application.CalculationState != Excel.XlCalculationState.xlDone);
            } 
            catch (Exception ex) 
            { 
                Log.Exception(ex, "iterations", iterations);
            }
        }

        /// <summary>
        /// Three DoEvents calls let the UI thread process queued messages between state polls,
        /// keeping the host responsive while it spins.
        /// </summary>
        private static bool TimeoutHasElapsed(IntervalTracker t)
        {
            Application.DoEvents();
            Application.DoEvents();
            Application.DoEvents();
            return t.IsElapsed;
        }

        /// <param name="lastInteractionTickCount">Read and write.</param>
        public static void WaitForCalculations_Old(Excel.Application application, ref int lastInteractionTickCount)
        {
            // Logs how many milliseconds have passed since the caller's last interaction before
            // the "KeepRetainTimeout" preference, 10000 ms unless changed, is applied.
            Log.Trace("Temporal Offset",
                IntervalTracker.UnsignedTickCount - lastInteractionTickCount,
                "ManagedThreadId", System.Threading.Thread.CurrentThread.ManagedThreadId);
            WaitForCalculations_Old(application, ref lastInteractionTickCount, MySettings.InteractiveTimeout);
        }

        /// <param name="lastInteractionTickCount">Read and write.</param>
        public static void WaitForCalculations_Old(Excel.Application application, ref int lastInteractionTickCount, int timeOutInMilliseconds)
        {
            // Initialised before the try so the catch can log a mode even when reading Calculation
            // itself fails.
            Excel.XlCalculation originalCalculation = Excel.XlCalculation.xlCalculationAutomatic;
            try
            {
                originalCalculation = application.Calculation;
                application.Calculation = Excel.XlCalculation.xlCalculationAutomatic;
                zzWaitForCalculationsUi_Old(application, ref lastInteractionTickCount, timeOutInMilliseconds);
                application.Calculation = originalCalculation;
            }
            catch(Exception ex)
            {
                Log.Exception(ex, "originalCalculation", originalCalculation);
            }
        }

        private static void zzWaitForCalculationsUi_Old(Excel.Application application, ref int lastInteractionTickCount, int timeOutInMilliseconds)
        {
            try
            {
                if (application.CalculationState == Excel.XlCalculationState.xlDone)
                    return;

                zzWaitForCalculationsLoop_Old(application, ref lastInteractionTickCount, timeOutInMilliseconds);
            }
            catch (Exception ex) 
            {
                Log.Exception(ex);
            }
        }

        private static void zzWaitForCalculationsLoop_Old(Excel.Application application, ref int lastInteractionTickCount, int timeOutInMilliseconds)
        {
            long iterations = 0;
            try
            {
                do
                {
                    iterations++;
                    // Only a TIMEOUT result ends the loop early; any other code, including
                    // whatever Log.Exception returns after a failed iteration, keeps polling until
                    // xlDone.
                    if (zzWaitForCalculationsIteration_Old(ref lastInteractionTickCount, timeOutInMilliseconds) == ReturnCode.TIMEOUT)
                    {
                        Log.Warning("WaitForCalculations timeout expired",
                            "iterations", iterations,
                            "lastInteractionTickCount", lastInteractionTickCount,
                            "timeOutInMilliseconds", timeOutInMilliseconds);
                        return;
                    }
                } while (application.CalculationState != Excel.XlCalculationState.xlDone);
            } 
            catch (Exception ex) 
            { 
                Log.Exception(ex, "iterations", iterations);
            }
        }

        private static ReturnCode zzWaitForCalculationsIteration_Old(ref int lastInteractionTickCount, int timeOutInMilliseconds)
        {
            try
            {
                Application.DoEvents(); Application.DoEvents(); Application.DoEvents();
                // Timeout is measured from the caller's last interaction, not from when the wait
                // began; masking the difference to 31 bits handles tick-count wraparound, e.g.
                // 5 - 2147483643 gives 10.
                if (((IntervalTracker.UnsignedTickCount - lastInteractionTickCount) & int.MaxValue) < timeOutInMilliseconds)
                    return ReturnCode.SUCCESS;

                // Because the reference point is the caller's tick count, a last interaction
                // already 12000 ms old with a 10000 ms limit returns TIMEOUT on the first pass,
                // right after pumping messages.
                return ReturnCode.TIMEOUT;
            }
            catch (Exception ex)
            {
                return Log.Exception(ex);
            }
        }
    }
}
