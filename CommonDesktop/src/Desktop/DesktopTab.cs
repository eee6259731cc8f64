/*
 * Defines the base that every desktop tab derives from: a UserControl that supplies a title, a
 * page control and splash data, and that receives LoadUI, CloseUI and TabSelected calls.
 * Subclasses raise UILoaded through OnUILoaded and build their log data from BaseObjectArray.
 */
using System;
using System.Drawing;
using System.Windows.Forms;
using Lorrorio.Core;
using Lorrorio.Common.Desktop;

namespace Lorrorio.Desktop
{
  /// <summary>
  /// Abstract class that lets Desktop programs
  /// work with different types of tabbed tabs. 
  /// </summary>
  public abstract class DesktopTab : UserControl
  {
    public abstract string Title { get; set; }
    public abstract UserControl Page { get; }
    public abstract Image SplashImage { get; set; }
    public abstract ucSplash SplashControl { get; set; }

    public event EventHandler<DesktopTabEventArgs> UILoaded;
    protected virtual void OnUILoaded(DesktopTabEventArgs e)
    {
      // Copying the delegate first means that an unsubscribe between the null check and the call
      // cannot lead to invoking a null delegate.
      EventHandler<DesktopTabEventArgs> oHandler = UILoaded;
      if (oHandler != null)
        oHandler(this, e);
    }

    public abstract void LoadUI();
    public abstract void CloseUI();
    public abstract void TabSelected();

    public abstract Object[] ToObjectArray { get; }
    protected virtual Object[] BaseObjectArray(Object sender)
    {
      try
      {
        // Calls ToString on sender, Page and SplashImage, so a null value in any of them throws;
        // the exception is logged and rethrown.
        return new object[] {
          "Sender", sender.ToString(), 
          "Title", Title, 
          "UC", Page.ToString(), 
          "SplashImage", SplashImage.ToString(),
          "Tag", this.Tag
        };
      }
      catch (Exception loEx)
      {
        Log.Exception(loEx);
        throw;
      }
    }
  }
}
