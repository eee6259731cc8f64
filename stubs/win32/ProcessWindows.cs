// Stand-in for what Windows tells of another process that CommonSource.IsolatedApplication asks:
// Process.GetProcessesByName(exe name) and Process.MainWindowHandle. Under mono every managed
// program's process is "mono-sgen" and has no main window handle, so the program is read from the
// process's command line and its window is the X11 top-level window that the X-Resource extension
// says the process owns. The handle is the X window id, which the user32 stand-in (win32.c) acts on.
using System;
using System.Diagnostics;
using System.IO;
using System.Linq;
using System.Runtime.InteropServices;

namespace CommonSource
{
  static class ProcessWindows
  {
    /// <summary>
    /// The processes running the program name.exe.
    /// </summary>
    public static Process[] GetProcessesByName(string name)
    {
      return Process.GetProcesses().Where(p => ProgramOf(p.Id) == name).ToArray();
    }

    static string ProgramOf(int pid)
    {
      try
      {
        var program = File.ReadAllText("/proc/" + pid + "/cmdline").Split('\0').Skip(1).FirstOrDefault(a => a.EndsWith(".exe", StringComparison.OrdinalIgnoreCase));
        return program == null ? null : Path.GetFileNameWithoutExtension(program);
      }
      catch (IOException) { return null; }
      catch (UnauthorizedAccessException) { return null; }
    }

    /// <summary>
    /// The first shown (or minimized), titled top-level window of the process, a child of the root
    /// window or of a window manager's frame; IntPtr.Zero when it has none or there is no display.
    /// </summary>
    public static IntPtr MainWindowHandle(Process process)
    {
      var display = XOpenDisplay(null);
      if (display == IntPtr.Zero) return IntPtr.Zero;
      var previous = XSetErrorHandler(IgnoreErrors);  // a window may go while it is looked at
      try
      {
        foreach (var top in Children(display, XDefaultRootWindow(display)))
          foreach (var window in new[] { top }.Concat(Children(display, top)))
            if (OwnerPid(display, window) == process.Id && HasTitle(display, window) && (IsViewable(display, window) || IsIconic(display, window)))
              return window;
        return IntPtr.Zero;
      }
      finally
      {
        XSetErrorHandler(previous);
        XCloseDisplay(display);
      }
    }

    static readonly XErrorHandler IgnoreErrors = (display, error) => 0;

    static IntPtr[] Children(IntPtr display, IntPtr window)
    {
      IntPtr root, parent, children;
      int count;
      if (XQueryTree(display, window, out root, out parent, out children, out count) == 0 || children == IntPtr.Zero) return new IntPtr[0];
      var result = new IntPtr[count];
      Marshal.Copy(children, result, 0, count);
      XFree(children);
      return result;
    }

    static int OwnerPid(IntPtr display, IntPtr window)
    {
      var spec = new XResClientIdSpec { client = window, mask = 2 /* XRES_CLIENT_ID_PID_MASK */ };
      long count;
      IntPtr ids;
      if (XResQueryClientIds(display, 1, ref spec, out count, out ids) != 0) return -1;
      var pid = -1;
      for (var i = 0; i < count && pid < 0; i++) pid = XResGetClientPid(ids + i * 32 /* sizeof(XResClientIdValue) */);
      XResClientIdsDestroy(count, ids);
      return pid;
    }

    static bool HasTitle(IntPtr display, IntPtr window)
    {
      IntPtr name;
      if (XFetchName(display, window, out name) == 0 || name == IntPtr.Zero) return false;
      XFree(name);
      return true;
    }

    static bool IsViewable(IntPtr display, IntPtr window)
    {
      var attributes = new byte[256];  // XWindowAttributes: map_state is the int at byte 92 (64-bit)
      return XGetWindowAttributes(display, window, attributes) != 0 && BitConverter.ToInt32(attributes, 92) == 2 /* IsViewable */;
    }

    static bool IsIconic(IntPtr display, IntPtr window)
    {
      IntPtr type, count, after, data;
      int format;
      if (XGetWindowProperty(display, window, XInternAtom(display, "WM_STATE", false), IntPtr.Zero, (IntPtr)1, false, IntPtr.Zero, out type, out format, out count, out after, out data) != 0 || data == IntPtr.Zero) return false;
      var state = Marshal.ReadIntPtr(data).ToInt64();
      XFree(data);
      return state == 3 /* IconicState */;
    }

    [StructLayout(LayoutKind.Sequential)]
    struct XResClientIdSpec { public IntPtr client; public uint mask; }

    delegate int XErrorHandler(IntPtr display, IntPtr error);

    [DllImport("libX11")] static extern IntPtr XOpenDisplay(string name);
    [DllImport("libX11")] static extern int XCloseDisplay(IntPtr display);
    [DllImport("libX11")] static extern IntPtr XSetErrorHandler(XErrorHandler handler);
    [DllImport("libX11")] static extern IntPtr XSetErrorHandler(IntPtr handler);
    [DllImport("libX11")] static extern IntPtr XDefaultRootWindow(IntPtr display);
    [DllImport("libX11")] static extern IntPtr XInternAtom(IntPtr display, string name, bool onlyIfExists);
    [DllImport("libX11")] static extern int XQueryTree(IntPtr display, IntPtr window, out IntPtr root, out IntPtr parent, out IntPtr children, out int count);
    [DllImport("libX11")] static extern int XFetchName(IntPtr display, IntPtr window, out IntPtr name);
    [DllImport("libX11")] static extern int XGetWindowAttributes(IntPtr display, IntPtr window, byte[] attributes);
    [DllImport("libX11")] static extern int XGetWindowProperty(IntPtr display, IntPtr window, IntPtr property, IntPtr offset, IntPtr length, bool delete, IntPtr reqType, out IntPtr actualType, out int actualFormat, out IntPtr count, out IntPtr bytesAfter, out IntPtr data);
    [DllImport("libX11")] static extern int XFree(IntPtr data);
    [DllImport("libXRes.so.1")] static extern int XResQueryClientIds(IntPtr display, long numSpecs, ref XResClientIdSpec specs, out long numIds, out IntPtr ids);
    [DllImport("libXRes.so.1")] static extern int XResGetClientPid(IntPtr value);
    [DllImport("libXRes.so.1")] static extern void XResClientIdsDestroy(long numIds, IntPtr ids);
  }
}
