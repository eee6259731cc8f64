/*
 * Desktop tab that hosts a tutorial video control. The constructor stores the title, image and
 * tag, then builds the control and subscribes to its TutorialPageLoaded event. When that event
 * fires, the tab raises the base UILoaded notification with its tag. LoadUI and CloseUI forward to
 * the control's InitUI and Save.
 */
using System;
using System.Windows.Forms;
using Lorrorio.Core;
using Lorrorio.CoreUI;
using Lorrorio.Desktop;
using System.Drawing;
using Common = Lorrorio.Common.Desktop;

namespace Lorrorio.OC.Desktop
{
    internal class cTutorialTab : DesktopTab
    {
        #region Constructors (2) 

        /// <summary>
        /// Title must be set before zzCreateUC, because the control is built from it.
        /// </summary>
        public cTutorialTab(string svTitle, Image ovSplashImage, string svTag)
        {
            try
            {
                Title = svTitle;
                SplashImage = ovSplashImage;
                base.Tag = svTag;
                zzCreateUC();
            }
            catch (Exception e)
            {
                Log.Exception(e);
                throw;
            }
        }
        ~cTutorialTab()
        {
        }

        #endregion Constructors 

        #region Properties (5) 

        public override string Title
        {
            get;
            set;
        }
        public override Image SplashImage
        {
            get;
            set;
        }
        public override Lorrorio.Common.Desktop.ucSplash SplashControl
        {
            get;
            set;
        }
        /// <summary>
        /// omUC is set only by zzCreateUC, and a failure there rethrows out of the constructor.
        /// </summary>
        public override UserControl Page { get { return (UserControl)omUC; } }
        /// <summary>
        /// With tracing off, only the tag is reported; otherwise the base class gathers the full
        /// set.
        /// </summary>
        public override object[] ToObjectArray
        {
            get
            {
                try
                {
                    if (!State.IsTracing)
                        return new object[] {
                            "Tag", Tag,
                        };

                    return base.BaseObjectArray(this);
                }
                catch (Exception e)
                {
                    Log.Exception(e);
                    throw;
                }
            }
        }

        #endregion Properties 

        #region Methods (12)

        // Public Methods (5) 
        public override void LoadUI()
        {
            try
            {
                ((ucTutorialVideos)Page).InitUI();
            }
            catch (Exception e)
            {
                Log.Exception(e);
                throw;
            }
        }
        /// <summary>
        /// Save errors are shown to the user but not rethrown, so closing the tab goes on.
        /// </summary>
        public override void CloseUI()
        {
            try
            {
                ((ucTutorialVideos)Page).Save();
                Log.Trace(ToObjectArray);
            }
            catch (Exception e)
            {
                Messaging.HandleUnexpected("Unable to save the last selected tutorial video.", e);
            }
        }
        public override void TabSelected()
        {
            try
            {
                Page.Focus();
            }
            catch (Exception e)
            {
                Log.Exception(e);
                throw;
            }
        }

        // Private Methods (7) 
        private void zzUILoaded(object sender, DesktopTabEventArgs e)
        {
            try
            {
                base.OnUILoaded(e);
            }
            catch (Exception ex)
            {
                Log.Exception(ex);
                throw;
            }
        }
        /// <summary>
        /// Turns the control's event into DesktopTabEventArgs carrying the tag string. A null Tag
        /// would throw here and be reported as unexpected.
        /// </summary>
        private void olTutorials_TutorialPageLoaded(object sender, EventArgs e)
        {
            try
            {
                DesktopTabEventArgs e1 = new DesktopTabEventArgs(Tag.ToString());
                zzUILoaded(this, e1);
            }
            catch (Exception e2)
            {
                Messaging.HandleUnexpected(e2);
            }
        }
        /// <summary>
        /// The handler is attached before the control is stored, so the load event is never missed
        /// once Page is in use.
        /// </summary>
        private void zzCreateUC()
        {
            try
            {
                ucTutorialVideos olTutorials = new ucTutorialVideos(Title);
                olTutorials.TutorialPageLoaded += olTutorials_TutorialPageLoaded;
                omUC = olTutorials;
            }
            catch (Exception e)
            {
                Log.Exception(e);
                throw;
            }
        }
        #endregion Methods 

        private UserControl omUC;
    }
}
