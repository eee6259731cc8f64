/*
 * Builds machine-wide, roaming or local data folder paths under a fixed folder name below the
 * scope's special folder. Each level is chained from the one above it: root, then Common, then
 * Resources or Temp.
 */
using System;
using System.IO;

namespace Lorrorio.Coreless
{
  public static class iData
  {
    /// <summary>
    /// Data root for common data.
    /// </summary>
    public static string Root(Scope scope = Scope.AllUsers)
    {
      Environment.SpecialFolder folder;
      // AllUsers maps to the machine-wide application data folder and Roaming to the roaming
      // profile. Local, like any other value, maps to the local profile.
      switch (scope)
      {
        case Scope.AllUsers: folder = Environment.SpecialFolder.CommonApplicationData; break;
        case Scope.Roaming: folder = Environment.SpecialFolder.ApplicationData; break;
        default: folder = Environment.SpecialFolder.LocalApplicationData; break;
      }
      return Path.Combine(Environment.GetFolderPath(folder), "Event 1");
    }

    /// <summary>
    /// Data root for common data.
    /// </summary>
    public static string Common(Scope scope)
    {
      return iData.Root(scope) + @"\Common";
    }

    /// <summary>
    /// Component-specific resource files.
    /// </summary>
    public static string ComponentResources(Scope scope)
    {
      return iData.Common(scope) + @"\Resources";
    }

    public static string Temp
    {
      get { return Path.Combine(iData.Common(Scope.Local), @"Temp"); }
    }

    public enum Scope
    {
      AllUsers,
      Roaming,
      Local
    }
  }
}
