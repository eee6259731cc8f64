// Stand-in for the named Windows mutex that CommonSource.IsolatedApplication uses to find a running
// instance: mono keeps a named mutex inside one process, so here the name is a lock file in the
// user's local data folder, locked (flock) for the life of the process that created it. Compiled
// into the programs whose CommonSource set holds IsolatedApplication, where it takes the place of
// System.Threading.Mutex.
using System;
using System.IO;
using System.Runtime.InteropServices;

namespace CommonSource
{
  class Mutex
  {
    [DllImport("libc", SetLastError = true)] static extern int open(string path, int flags, int mode);
    [DllImport("libc", SetLastError = true)] static extern int flock(int fd, int operation);
    const int O_RDWR = 2, O_CREAT = 0x40, LOCK_EX = 2, LOCK_NB = 4;

    /// <summary>
    /// createdNew is false when another process holds the name; a name that cannot be locked at
    /// all counts as new, as mono's own mutex would.
    /// </summary>
    public Mutex(bool initiallyOwned, string name, out bool createdNew)
    {
      var folder = Environment.GetFolderPath(Environment.SpecialFolder.LocalApplicationData);
      Directory.CreateDirectory(folder);
      var fd = open(Path.Combine(folder, name + ".lock"), O_RDWR | O_CREAT, Convert.ToInt32("600", 8));
      createdNew = fd < 0 || flock(fd, LOCK_EX | LOCK_NB) == 0;
    }

    /// <summary>
    /// Ownership is given up, but the name stays taken until the process ends, as a mutex stays
    /// while its handle is open.
    /// </summary>
    public void ReleaseMutex() { }
  }
}
