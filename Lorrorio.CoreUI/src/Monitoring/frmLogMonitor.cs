/*
 * Shows a log monitor control in a window docked along the bottom of the primary screen's working
 * area at full width. Loading starts the control listening and closing stops it. Each finished
 * resize saves the height as a common setting, which placement reads back next time.
 */
using Lorrorio.Core;
using System;
using System.Drawing;
using System.Windows.Forms;
using Lorrorio.Core.Utility;

namespace Lorrorio.CoreUI.Monitoring
{
    internal partial class frmLogMonitor : Form
    {
        
        #region " Construction "

        public frmLogMonitor()
            : base()
        {
            InitializeComponent();
            zzInitializeUI();
        }

        private void zzInitializeUI()
        {
            zzInitForm();
            logMonitor1.Dock = DockStyle.Fill;
            logMonitor1.ShowFind();
        }

        private void zzInitForm()
        {
            UpdateTitle();
            zzPlaceForm();
        }

        internal void UpdateTitle()
        {
            Text = "Log Monitor - " + App.ShortTitle;
        }

        private void zzPlaceForm()
        {
            Rectangle workingArea = Screen.PrimaryScreen.WorkingArea;

            // Reads the saved height, passing the current height as its fallback, and bounds it
            // with 136 and the working-area height.
            Height = General.EnforceBounds(136, workingArea.Height, Settings.GetCommon("Config", "LogWindowHeight", Height), false);
            // Runs after Height is set so the bottom edge meets the working area's bottom, e.g.
            // 1040 - 263 gives Y 777.
            Location = new Point(0, workingArea.Height - Height);
            Width = workingArea.Width;

        }

        #endregion

        #region " Events "

        private void LogMonitor_Load(object sender, EventArgs e)
        {
            logMonitor1.StartListening();
        }

        private void LogMonitor_KeyDown(object sender, KeyEventArgs e)
        {
            // KeyPreview is on, so Ctrl+F reaches the form even while a child control has focus.
            if (e.Control && e.KeyCode == Keys.F)
            {
                logMonitor1.ShowFind();
            }
        }

        private void LogMonitor_FormClosing(object sender, FormClosingEventArgs e)
        {
            logMonitor1.StopListening();
        }

        private void LogMonitor_ResizeEnd(object sender, EventArgs e)
        {
            Settings.SetCommon("Config", "LogWindowHeight", Height);
            logMonitor1.AutoResizeGridColumns();
        }

        private void frmLogMonitor_Activated(object sender, EventArgs e)
        {
            BringToFront();
            logMonitor1.Focus();
        }

        #endregion

    }
}
