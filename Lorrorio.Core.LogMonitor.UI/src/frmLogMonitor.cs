/*
 * Shows a log monitor control in a window that spans the full width of the primary screen's
 * working area and sits along its bottom. The constructor sizes and places the form and loads the
 * log file; the control starts listening on Load and stops on closing. Ctrl+F opens find, and
 * Ctrl+E seeks to the previous exception.
 */
using System;
using System.Drawing;
using System.Windows.Forms;

using Lorrorio.Core;

namespace Lorrorio.Core.LogMonitor
{
	public partial class frmLogMonitor : Lorrorio.CoreUI.Forms.StandardForm
	{
		public frmLogMonitor()
		{
			InitializeComponent();
			InitializeUI();
			InitializeLogMonitor();
		}

		private void InitializeUI()
		{
			PlaceForm();
		}

		private void PlaceForm()
		{
			var screenSize = Screen.PrimaryScreen.WorkingArea;
			Height = Lorrorio.Core.Utility.General.EnforceBounds( 136, screenSize.Height, Lorrorio.Core.Settings.GetCommon("Config", "LogWindowHeight", Height), false);
			// Top is the working area height minus the form height, which puts the bottom edge at
			// the working area's bottom; a 1040 area and a 300 form give a top of 740.
			Location = new Point(0, screenSize.Height - Height);
			Width = screenSize.Width;

		}

		private void InitializeLogMonitor()
		{
			this.ucLogMonitor1.LoadLogFile(Lorrorio.Core.Log.FilePath);
		}

		private void frmLogMonitor_Load(object sender, EventArgs e)
		{
			this.ucLogMonitor1.AppendExistingAndStartListening();
			this.ucLogMonitor1.AutoResizeGridColumns();
		}

		private void frmLogMonitor_FormClosing(object sender, FormClosingEventArgs e)
		{
			this.ucLogMonitor1.StopListening();
		}

		private void frmLogMonitor_KeyDown(object sender, KeyEventArgs e)
		{
			if (e.Control && e.KeyCode == Keys.F)
			{
				this.ucLogMonitor1.ShowFind();
			}

			if (e.Control && e.KeyCode == Keys.E)
			{
				this.ucLogMonitor1.SeekToPreviousException();
			}
		}

		private void frmLogMonitor_ResizeEnd(object sender, EventArgs e)
		{
			// PlaceForm reads this saved height the next time the form is built.
			Lorrorio.Core.Settings.SetCommon("Config", "LogWindowHeight", this.Height);
			this.ucLogMonitor1.AutoResizeGridColumns();
		}

		private void frmLogMonitor_Activated(object sender, EventArgs e)
		{
			this.BringToFront();

			this.ucLogMonitor1.Focus();
		}
	}
}
