/*
 * Reads and writes desktop preferences as strings, converting numbers and booleans on read. Window
 * and welcome-page values share one Settings store opened under "Desktop" and "Options". Per-tab
 * values go through a separate Settings object that zzTabPref builds for each call from the tab
 * name. Each getter supplies its own fallback text, for example "100" for position, "800" by "600"
 * for size, and "0" for the welcome page version.
 */
using System;
using Lorrorio.Core;

namespace Lorrorio.Common.Desktop
{
  public class cPreferences
  {
    private Settings omPreferences = new Settings("Desktop", "Options", false);
    private const String smcLastActiveTab = "LastActiveTab";
    private const String smcStartPositionLeft = "StartPositionLeft";
    private const String smcStartPositionTop = "StartPositionTop";
    private const String smcWidth = "WindowWidth";
    private const String smcHeight = "WindowHeight";
    private const String smcWelcomePageVersion = "WelcomePageVersion";
    private const String smcWelcomePageFlag = "ShowWelcomePage";

    public cPreferences()
    {
    }

    ~cPreferences()
    {
    }

    public String GetPagePreferences(String svTabName, String svPreferenceKey, Object svDefault)
    {
      // svDefault must be non-null because it is turned into text with ToString before the lookup,
      // so passing 5 supplies "5".
      return zzTabPref(svTabName).Get(svPreferenceKey, svDefault.ToString());
    }
    
    public void SetPagePreferences(String svTabName, String svPreferenceKey, String svValue = "")
    {
      zzTabPref(svTabName).Set(svPreferenceKey, svValue);
    }

    public String LastActiveTab
    {
      // Unlike the other properties, this passes null as the fallback rather than a default text.
      get { return omPreferences.Get(smcLastActiveTab, null); }
      set { omPreferences.Set(smcLastActiveTab, value); }
    }

    internal int StartPositionLeft
    {
      // Convert.ToInt32 throws FormatException if the stored text is not an integer, and the same
      // applies to the other three size and position getters.
      get { return Convert.ToInt32(omPreferences.Get(smcStartPositionLeft, "100")); }
      set { omPreferences.Set(smcStartPositionLeft, value); }
    }

    internal int StartPositionTop
    {
      get { return Convert.ToInt32(omPreferences.Get(smcStartPositionTop, "100")); }
      set { omPreferences.Set(smcStartPositionTop, value); }
    }

    internal int WindowWidth
    {
      get { return Convert.ToInt32(omPreferences.Get(smcWidth, "800")); }
      set { omPreferences.Set(smcWidth, value); }
    }

    internal int WindowHeight
    {
      get { return Convert.ToInt32(omPreferences.Get(smcHeight, "600")); }
      set { omPreferences.Set(smcHeight, value); }
    }

    internal String WelcomePageVersion
    {
      get { return omPreferences.Get(smcWelcomePageVersion, "0"); }
      set { omPreferences.Set(smcWelcomePageVersion, value); }
    }

    public bool ShowWelcomePage
    {
      // The setter stores bool.ToString output ("True" or "False"), which Convert.ToBoolean parses
      // case-insensitively, and the fallback is "False".
      get { return Convert.ToBoolean(omPreferences.Get(smcWelcomePageFlag, false.ToString())); }
      set { omPreferences.Set(smcWelcomePageFlag, value.ToString()); }
    }

    private Settings zzTabPref(String svTabName)
    {
      // A fresh Settings object is built on every call, and the tab name is appended to the path,
      // so "Reports" opens ReportFolders\Reports.
      return new Settings("Desktop", @"ReportFolders\" + svTabName, false);
    }
  }
}
