using System;
using System.Runtime.InteropServices;
using Lorrorio.Core;

namespace Lorrorio.CoreUI
{
    /// <summary>
    /// Top-level windows of other programs, by handle.
    /// </summary>
    public static class Window
    {
        [DllImport("user32.dll", EntryPoint = "SetForegroundWindow")]
        private static extern bool zzSetForegroundWindow(IntPtr hWnd);

        /// <summary>
        /// Brings the window to the front, asking up to the given number of times, since Windows
        /// may refuse a request from a program that is not in front itself. Where user32 is
        /// missing, as under mono, the failure is logged and returned.
        /// </summary>
        public static ReturnCode SetForegroundWindow(IntPtr hWnd, int attempts)
        {
            try
            {
                for (int attempt = 0; attempt < attempts; attempt++)
                {
                    if (zzSetForegroundWindow(hWnd))
                        return ReturnCode.Success;
                }
                return ReturnCode.Failure;
            }
            catch (Exception ex)
            {
                return Log.Exception(ex, "hWnd", hWnd, "attempts", attempts);
            }
        }
    }
}
