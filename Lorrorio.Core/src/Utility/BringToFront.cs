/*
 * Holds a window message id registered from a fixed string; every process that registers the same
 * string receives the same id.
 */
namespace Lorrorio.Core.Utility
{
    public static class BringToFront
    {
        public static readonly int ApplicationMonitor =
            Win32Api.RegisterWindowMessage("ShowApplicationMonitor{D5735C8B-FE86-4974-9728-4B108272F283}");
    }
}
