/*
 * Hosts a tutorial videos control inside a desktop tab page: the titled constructor builds the
 * control and passes it with the splash image to Init, LoadUI initializes the control and shows
 * the page, and CloseUI saves the control's state. Only the titled constructor creates the
 * control, so LoadUI and CloseUI need that path.
 */
using System;
using System.ComponentModel;
using System.Windows.Forms;
using System.Drawing;
using System.Diagnostics;
using Lorrorio.CoreUI;
using Lorrorio.Common.Desktop;
using Lorrorio.Core;

namespace Lorrorio.OC.Desktop
{
    public class TutorialTabPage : DesktopTabPage
    {
        private IContainer components;

        public TutorialTabPage()
        {
            InitializeComponent();
        }

        /// <summary>
        /// This path skips InitializeComponent, so components stays null and Dispose passes over
        /// it.
        /// </summary>
        public TutorialTabPage(string title, Image splashImage, string key)
        {
            Text = title;
            _ucTutorialVideos = new ucTutorialVideos(title);
            Name = key;
            Init(title,this._ucTutorialVideos, splashImage);
        }

        /// <summary>
        /// Hidden from the designer, data binding and designer serialization.
        /// </summary>
        [EditorBrowsable(EditorBrowsableState.Never),
        Browsable(false),
        Bindable(false),
        DesignerSerializationVisibility(DesignerSerializationVisibility.Hidden)]
        private ucTutorialVideos _ucTutorialVideos { get; }
     
        public override void LoadUI()
        {
            try
            {
                this._ucTutorialVideos.InitUI();
                this.ShowPage();
            }
            catch (Exception ex)
            {
                // The exception is logged, then rethrown so the caller still sees the load
                // failure.
                Log.Exception(ex);
                throw;
            }  
        }

        public override void CloseUI()
        {
            try
            {
                this._ucTutorialVideos.Save();
                Log.Trace(this.MemberState);
            }
            catch (Exception ex)
            {
                // A failed save is reported rather than thrown, so closing continues.
                Messaging.HandleUnexpected("Unable to save the last selected tutorial video.",ex);
            }
        }

        protected override void Dispose(bool disposing)
        {
            if (disposing && components != null)
            {
                components.Dispose();
            }
            base.Dispose(disposing);
        }

        private void InitializeComponent()
        {
            components = new Container();
        }
    }
}
