/*
 * Copies directory trees, compares and trims paths, and resolves system and program-file folders
 * for the process bitness. A copy checks that the source exists, creates the destination and
 * copies the top-level files. When subdirectories are included, it then recurses through Copy for
 * each child folder with the same flags. The overwrite and continueOnError flags decide whether a
 * failing file copy is skipped, logged or rethrown.
 */
using System;
using System.IO;

namespace Lorrorio.Coreless
{
  public static class iDirectory
  {
    public static void CopyTree(string source, string destination, bool overwrite, bool continueOnError)
    {
      Copy(source, destination, overwrite, true, continueOnError);
    }

    public static void Copy(string source, string destination, bool overwrite, bool includeSubdirectories)
    {
      Copy(source, destination, overwrite, includeSubdirectories, false);
    }

    public static void Copy(string source, string destination, bool overwrite, bool includeSubdirectories, bool continueOnError)
    {
      iLog.Trace(source, "destination", destination, "overwrite", overwrite, "includeSubdirectories", includeSubdirectories, "continueOnError", continueOnError);

      // The source is resolved before the destination is created, so a missing source throws
      // DirectoryNotFoundException without leaving an empty destination folder behind.
      DirectoryInfo parent = GetDirectoryInfo(source);

      Create(destination);
      CopyFiles(parent, destination, overwrite, continueOnError);
      CopySubdirectories(parent, destination, overwrite, includeSubdirectories, continueOnError);
    }

    private static DirectoryInfo GetDirectoryInfo(string source)
    {
      DirectoryInfo parent = new DirectoryInfo(source);
      if (parent.Exists)
        return parent;

      throw new DirectoryNotFoundException("Directory could not be found: " + Environment.NewLine + source);
    }

    public static void Create(string path)
    {
      // Existing folders are left as they are; CreateDirectory also creates any missing parent
      // folders.
      if (Directory.Exists(path))
        return;
      Directory.CreateDirectory(path);
    }

    public static bool IsEquivalent(string path1, string path2)
    {
      try
      {
        // Surrounding spaces and trailing backslashes are ignored, so "C:\Data\ " matches
        // "C:\Data". Any exception from the comparison counts as not equivalent.
        return iStr.IsEqual(Trim(path1), Trim(path2));
      }
      catch (Exception ex)
      {
        iLog.Trace(ex.Message, "path1", path1, "path2", path2);
        return false;
      }
    }

    public static string CommonProgramFiles
    {
      get { return Environment.GetFolderPath(Environment.Is64BitProcess ? Environment.SpecialFolder.CommonProgramFiles : Environment.SpecialFolder.CommonProgramFilesX86); }
    }

    public static string ProgramFiles
    {
      get { return Environment.Is64BitProcess ? ProgramFiles64 : ProgramFiles32; }
    }

    public static string ProgramFiles32
    {
      // Where the platform has no such folder (mono), the variable Windows defines for it is read.
      get { var path = Environment.GetFolderPath(Environment.SpecialFolder.ProgramFilesX86); return path.Length > 0 ? path : Environment.GetEnvironmentVariable("ProgramFiles(x86)") ?? ""; }
    }

    public static string ProgramFiles64
    {
      // Uses the same fallback as ProgramFiles32, reading the ProgramFiles variable when the
      // special folder resolves to an empty string.
      get { var path = Environment.GetFolderPath(Environment.SpecialFolder.ProgramFiles); return path.Length > 0 ? path : Environment.GetEnvironmentVariable("ProgramFiles") ?? ""; }
    }

    public static string System
    {
      get { return Environment.GetFolderPath(Environment.Is64BitProcess ? Environment.SpecialFolder.System : Environment.SpecialFolder.SystemX86); }
    }

    public static string Trim(string path)
    {
      // Null stays null. Only backslashes are trimmed from the end, so trailing forward slashes
      // remain.
      return path?.Trim().TrimEnd(new char[] { '\\' });
    }

    private static void CopyFiles(DirectoryInfo dir, string destination, bool overwrite, bool continueOnError)
    {
      FileInfo[] files = dir.GetFiles();
      foreach (FileInfo file in files)
      {
        string tempPath = Path.Combine(destination, file.Name);
        try
        {
          // With overwrite false, CopyTo throws IOException when the target already exists.
          file.CopyTo(tempPath, overwrite);
          iLog.Trace(tempPath);
        }
        catch (IOException exception)
        {
          // Without overwrite, an IOException is skipped only when the target already exists.
          if (!overwrite && File.Exists(tempPath))
          {
            iLog.Trace("Skipping extant file", "overwrite", overwrite, "fullPath", tempPath);
            continue;
          }
          else
          {
            // Any other IOException is logged and, unless continueOnError is set, rethrown.
            // Exceptions that are not IOExceptions are not caught and always propagate.
            iLog.Exception(exception, "overwrite", overwrite, "continueOnError", continueOnError, "fullPath", tempPath);
            if (!continueOnError)
              throw;
          }
        }
      }
    }

    private static void CopySubdirectories(DirectoryInfo parent, string destination, bool overwrite, bool includeSubdirectories, bool continueOnError)
    {
      if (!includeSubdirectories)  // Quick exit
        return;

      DirectoryInfo[] array = parent.GetDirectories();
      foreach (DirectoryInfo dir in array)
      {
        string tempPath = Path.Combine(destination, dir.Name);
        // Each child goes through the public Copy, so its destination folder is created and the
        // recursion descends to any depth with unchanged flags.
        Copy(dir.FullName, tempPath, overwrite, includeSubdirectories, continueOnError);
      }
    }

  }
}
