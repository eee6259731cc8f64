/*
 * Helper routines for data folders: they read a company name through a COM object, turn a name
 * into an upper-case identifier for ODBC, test one section rule, and accept a folder only when its
 * control file exists and is non-empty.
 */
using System;
using System.Linq;
using System.Text;
using System.IO;
using Lorrorio.Core;
using Lorrorio.Core.Utility;
using Lorrorio.Core.Collections;

namespace Lorrorio.Paris { 
  internal static class ParisFunctions
  {
/// <summary>
/// Name of DataFolder COM class
/// </summary>
private const string smcSTODataFolderClass = "tsDataFolder.DataFolder";

    internal static string GetCompanyName(string svPath)
    {
      // Any failure in creating or calling the COM object is logged and yields an empty string
      // instead of an exception.
      try
      {
        dynamic o = OS.CreateComObject(smcSTODataFolderClass, false);
        return o.GetCompanyName(svPath);
      }
      catch (Exception e)
      {
        Log.Exception(e);
        return string.Empty;
      }
    }

    internal static string ODBCName(string svName)
    {
      int la = 0;
      StringBuilder lc = new StringBuilder();
      for (int li = 1; li <= Microsoft.VisualBasic.Strings.Len(svName) ; li++)
      {
        la = Microsoft.VisualBasic.Strings.Asc(svName.Substring(li - 1, Math.Min(1, svName.Length - (li - 1)))[0]);
        // Only ASCII letters A–Z and a–z are kept; every other character, digits included, becomes
        // an underscore, so "ab-1" yields "AB__".
        if ((la < 65 || la > 90) && (la < 97 || la > 122))
        {
          lc.Append("_");
        }
        else
        {
          lc.Append(Microsoft.VisualBasic.Strings.Chr(la).ToString());
        } 
      }
      return lc.ToString().ToUpper();
    }

    internal static bool IsNumericSection (string number, string description)
    {
      // Both conditions must hold, and the description match is exact and case-sensitive.
      return Cast.ToInt(number) == 9 && description == "Suffix";
    } 

    internal static bool IsValidDataFolder(string folderPath, ref string controlFile)
    {
      try
      {
        // controlFile is set before any check, so the caller gets the qualified path even when
        // validation fails.
        controlFile = Files.QualifyPath("ts.ctl", folderPath);
        if (File.Exists(controlFile) == true)
        {
          var lo_fi = new FileInfo(controlFile);
          if (lo_fi.Length > 0)
            return true;
          // A control file that exists but is empty is logged and rejected.
          Log.Exception(new Exception(controlFile.Quote() + " is a zero-length file."));
        }
        return false;
      }
      catch (Exception e)
      {
        Log.Exception(e, "folderPath", folderPath, "controlFile", controlFile);
        return false;
      }
    }
    internal static bool IsValidDataFolder(string svFolder) { string vs = ""; return ParisFunctions.IsValidDataFolder(svFolder, ref vs); }
  }
}
