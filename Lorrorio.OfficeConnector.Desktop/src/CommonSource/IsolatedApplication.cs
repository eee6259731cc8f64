/*
 * Keeps one copy of the program running per executable and bitness, and brings an existing copy's
 * window forward. IsAlreadyRunning opens a named mutex and keeps it in a static field.
 * SwitchToInstance and CloseDuplicateInstances use GetDuplicateInstanceHandle to find other
 * processes with the same name and executable path, then act on their main windows through user32
 * calls.
 */
using System;
using System.Collections.Generic;
using System.ComponentModel;
using System.Diagnostics;
using System.IO;
using System.Reflection;
using System.Runtime.InteropServices;
using System.Threading;

using Lorrorio.Core;

namespace CommonSource
{
  // IsolatedApplication - Isolate application to prevent duplicate executions
  public class IsolatedApplication
  {
    #region Fields
    [DllImport("user32.dll", SetLastError = false)]
    public static extern int SendMessage(IntPtr hWnd, int Msg, int wParam, int lParam);
    const int SW_RESTORE = 9;
    private static Mutex mutex;
    #endregion Fields

    #region Imports
    [DllImport("user32.dll", EntryPoint = "ShowWindow")]
    private static extern int ShowWindow(IntPtr hWnd, int nCmdShow);

    [DllImport("user32.dll", EntryPoint = "SetForegroundWindow", SetLastError = false)]
    private static extern int SetForegroundWindow(IntPtr hWnd);

    [DllImport("user32.dll", EntryPoint = "IsIconic")]
    private static extern int IsIconic(IntPtr hWnd);
    #endregion

    #region Methods
    public static bool IsAlreadyRunning()
    {
      // Ownership is released at once, but the handle stays open through the static field, so the
      // named mutex keeps existing. A later launch then gets mutexCreated false and reports that
      // an instance is running.
      mutex = new Mutex(true, MutexName(), out bool mutexCreated);
      if (mutexCreated)
        mutex.ReleaseMutex();

      return !mutexCreated; // already running
    }

    public static void SwitchToExistingInstance()
    {
      SwitchToInstance(IntPtr.Zero);
    }

    public static void SwitchToInstance(IntPtr hWnd)
    {
      // A zero handle means the caller has none, so one is searched for among other processes of
      // the same executable.
      if (hWnd == IntPtr.Zero)
        hWnd = GetDuplicateInstanceHandle();

      if (hWnd == (IntPtr)0)
      {
        Log.Warning("Unable to find a duplicate instance handle.");
        return;
      }

      // Check if iconic
      if (IsIconic(hWnd) != 0)
        ShowWindow(hWnd, SW_RESTORE); // Restore window if minimized

      // Set foreground window
      SetForegroundWindow(hWnd);
    }

    internal static void CloseDuplicateInstances()
    {
      var hWnd = GetDuplicateInstanceHandle();
      // Sends WM_SYSCOMMAND with SC_CLOSE and repeats until no other instance window is found,
      // or a window that was already asked to close is found again.
      var sentHandles = new HashSet<IntPtr>();
      while (hWnd != (IntPtr)0 && sentHandles.Add(hWnd))
      {
        SendMessage(hWnd, 0x112, 0xF060, 0);
        hWnd = GetDuplicateInstanceHandle();
      }
    }
    #endregion Methods

    #region Helpers
    static string MutexName()
    {
      var myFile = new FileInfo(Assembly.GetEntryAssembly().Location);
      // Example: a 64-bit run of Lorrorio.OfficeConnector.Desktop.exe uses the name
      // Lorrorio.OfficeConnector.Desktop.exe(True), so 32-bit and 64-bit copies do not block each
      // other.
      return string.Format("{0}({1})", myFile.Name, Environment.Is64BitProcess);
    }

    static IntPtr GetDuplicateInstanceHandle()
    {
      IntPtr hWnd;

      var thisProcess = Process.GetCurrentProcess();
      var processes = Process.GetProcessesByName(thisProcess.ProcessName);

      foreach (var loProcess in processes)
      {
        // Returns the first match. With several other copies running, which one is found depends
        // on the order GetProcessesByName returns them.
        if (IsDuplicateInstanceHandle(loProcess, thisProcess, out hWnd)) return hWnd;
      }
      return (IntPtr)0;
    }

    static bool IsDuplicateInstanceHandle(Process process, Process thisProcess, out IntPtr hWnd)
    {
      hWnd = (IntPtr)0;
      try
      {
        // Reading MainModule of a process this one cannot inspect throws Win32Exception, and that
        // process is then silently treated as no match.
        if (process.MainWindowHandle != IntPtr.Zero && process.Id != thisProcess.Id && process.MainModule.FileName == thisProcess.MainModule.FileName)
          hWnd = process.MainWindowHandle;
      }
      catch (Win32Exception) { }
      catch (Exception ex) { Log.Exception(ex); }

      return hWnd != (IntPtr)0;
    }
    #endregion
  }
}
