/*
 * Imports user32's RegisterWindowMessage, which gives every process that passes the same string
 * the same message number.
 */
using System.Runtime.InteropServices;

namespace Lorrorio.Core.Utility
{
    public static class Win32Api
    {
        [DllImport("user32.dll", CharSet = CharSet.Unicode)]
        public static extern int RegisterWindowMessage(string message);
    }
}
