/*
 * Enforces a single running copy of a WinForms app. A named mutex, keyed on the entry assembly's
 * file name and the process bitness, detects whether another copy is running. Process and window
 * lookups then find that copy's main window so it can be restored and brought to the front, or
 * closed. GetDuplicateInstanceHandle scans processes with the same name and asks
 * IsDuplicateInstanceHandle to reject the current process and any process started from a different
 * executable path. The static mutex field is the state shared across calls.
 */
using System;
using System.Windows.Forms;
using System.Runtime.InteropServices;
using System.Diagnostics;
using System.IO;
using System.Reflection;
using System.Security.Permissions;
using System.Threading;

using Lorrorio.Core;

namespace CommonSource
{
    public class IsolatedApplication
    {
        [DllImport("user32.dll")]
        public static extern int SendMessage(IntPtr hWnd, int Msg, 
            int wParam, int lParam);

        [DllImport("user32.dll")]
        private static extern int ShowWindow(IntPtr hwnd, int nCmdShow);

        [DllImport("user32.dll")]
        private static extern int SetForegroundWindow(IntPtr hwnd);

        [DllImport("user32.dll")]
        private static extern int IsIconic(IntPtr hwnd);

        const int SW_RESTORE = 9;

        /// <summary>
        /// The static field keeps the Mutex referenced for the life of the process, so its named
        /// handle stays open and later copies can detect it.
        /// </summary>
        private static Mutex mutex = null;

        public static bool IsAlreadyRunning()
        {
            bool createdNew;

            // When this call creates the name, createdNew is true and this thread owns the mutex.
            // When the name already exists, createdNew is false and no ownership is taken.
            mutex = new Mutex(true, MutexName(), out createdNew);

            if(createdNew)
            {
                // Ownership is released, but the handle stays open. Detection relies only on the
                // name existing, not on anyone holding the mutex.
                mutex.ReleaseMutex();
            }

            return !createdNew;
        }

        public static void SwitchToExistingInstance()
        {
            SwitchToInstance(IntPtr.Zero);
        }

        public static void SwitchToInstance(IntPtr hWnd)
        {
            // A zero handle means the caller did not supply a window, so the other copy's main
            // window is looked up.
            if(hWnd == IntPtr.Zero)
                hWnd = GetDuplicateInstanceHandle();

            if(hWnd == IntPtr.Zero)
            {
                Log.Warning("Unable to find a duplicate instance handle.");
                return;
            }

            // A nonzero IsIconic result means the window is minimized. SW_RESTORE (9) restores it
            // before SetForegroundWindow brings it forward.
            if(IsIconic(hWnd) != 0)
            {
                ShowWindow(hWnd, SW_RESTORE);
            }

            SetForegroundWindow(hWnd);       
        }

        internal static void CloseDuplicateInstances()
        {
            IntPtr hWnd = GetDuplicateInstanceHandle();
            // Each pass re-queries the process list; the loop ends when no other copy has a main
            // window, or a window already sent a close is found again.
            var sentHandles = new System.Collections.Generic.HashSet<IntPtr>();
            while (hWnd != IntPtr.Zero && sentHandles.Add(hWnd))
            {
                int SC_CLOSE = 0xF060;
                int WM_SYSCOMMAND = 0x0112;

                // WM_SYSCOMMAND with SC_CLOSE asks the window to close as if Close were picked
                // from its system menu. SendMessage waits until the target has handled the
                // message.
                SendMessage(hWnd, WM_SYSCOMMAND, SC_CLOSE, 0);

                hWnd = GetDuplicateInstanceHandle();
            }
        }

        private static string MutexName()
        {
            FileInfo fi = new FileInfo(Assembly.GetEntryAssembly().Location);

            // For example, a 64-bit process started from App.exe gets the name "App.exe(True)". As
            // a result, 32-bit and 64-bit copies never detect each other.
            return string.Format("{0}({1})", fi.Name, Environment.Is64BitProcess);
        }

        private static IntPtr GetDuplicateInstanceHandle()
        {
            IntPtr hWnd;

            Process thisProcess = Process.GetCurrentProcess();

            // Under mono the process list and main windows come from the stand-in stubs/win32.
            Process[] duplicateProcess =
                ProcessWindows.GetProcessesByName(thisProcess.ProcessName);

            // The first matching process in the returned order wins.
            foreach (Process process in duplicateProcess)
            {
                if (IsDuplicateInstanceHandle(process, thisProcess, out hWnd))
                {
                    return hWnd;
                }
            }
            return IntPtr.Zero;
        }

        private static bool IsDuplicateInstanceHandle(Process process, Process thisProcess,
            out IntPtr hWnd)
        {
            hWnd = IntPtr.Zero;

            while (true)
            {
                try
                {
                    // A process matches only if it has a main window, is not this process, and
                    // runs the same executable path. A same-named program from another folder is
                    // therefore ignored.
                    if ((ProcessWindows.MainWindowHandle(process) != IntPtr.Zero) &&
                        (process.Id != thisProcess.Id) &&
                        (process.MainModule.FileName==thisProcess.MainModule.FileName))
                    {
                        hWnd = ProcessWindows.MainWindowHandle(process);
                    }
                    break;
                }
                catch (System.ComponentModel.Win32Exception)
                {
                    break;
                }
                catch (Exception ex)
                {
                    // Any other failure is logged and also counts as no match.
                    Log.Exception(ex);
                    break;
                }
            }

            return hWnd != IntPtr.Zero;
        }
    }
}
