/*
 * Event data that carries a desktop tab's tag string, set once in the constructor and exposed
 * read-only as TabPageTag.
 */
using System;

namespace Lorrorio.Desktop
{
  public class DesktopTabEventArgs : EventArgs
  {
    private String smDesktopTabTag;
    
    public DesktopTabEventArgs(String svDesktopTabTag)
    {
      smDesktopTabTag = svDesktopTabTag;
    }
    
    ~DesktopTabEventArgs()
    {
    }
    
    public String TabPageTag
    {
      get { return smDesktopTabTag; }
    }
  }
}
