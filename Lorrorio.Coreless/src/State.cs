/*
 * Holds process-wide flags: developer mode persists through the common registry configuration, and
 * the UI suppression flag lives only in memory.
 */
namespace Lorrorio.Coreless
{
  public static class State
  {
    public static bool IsDeveloperMode
    {
      get
      {
        return iRegistry.CommonConfig.Get("DeveloperMode", false);
      }
      set
      {
        iRegistry.CommonConfig.Set("DeveloperMode", value);
      }
    }

    public static bool SuppressUi = false;
  }
}
