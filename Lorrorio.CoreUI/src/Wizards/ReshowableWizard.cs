/*
 * Shows a wizard dialog repeatedly within one ShowDialog call: cached state is loaded once, then
 * the base dialog is shown in a loop, with FormHidden raised after each closing, until mReShow
 * stays false, and state is saved at the end. Any exception is logged and reported as Cancel.
 */
using System;
using System.ComponentModel;
using System.Drawing;
using System.Windows.Forms;
using Lorrorio.Core;

namespace Lorrorio.CoreUI.Wizards
{
	public class ReshowableWizard : Wizard
	{
		/// <summary>
		/// Cleared before each showing; subclass code must set it true before the loop test to show
		/// again.
		/// </summary>
		protected bool mReShow;
		private IContainer components;

		public ReshowableWizard()
		{
			InitializeComponent();
			Log.Trace("Text", this.Text);
		}

		public override DialogResult ShowDialog(IWin32Window owner)
		{
			try
			{
				var result = DialogResult.OK;
				LoadCachedState();
				do
				{
					mReShow = false;
					// Each pass overwrites the result, so only the final showing's result is
					// returned.
					result = base.ShowDialog(owner);

					zzOnFormHidden();
				} while (mReShow);
				SaveCacheState();
				return result;
			}
			catch (Exception ex)
			{
				Log.Exception(ex, "mReShow", mReShow, MemberState);
				return DialogResult.Cancel;
			}
		}

		public virtual void LoadCachedState()
		{
		}

		public virtual void SaveCacheState()
		{
		}

		public event EventHandler FormHidden;
		private void zzOnFormHidden()
		{
			Log.TraceRaiseEvent(this, this.Text, "FormHidden");
			try
			{
				// Handler exceptions are reported rather than rethrown, so the loop and
				// SaveCacheState still run.
				FormHidden?.Invoke(this, EventArgs.Empty);
			}
			catch (Exception ex)
			{
				Messaging.DeveloperAlert(ex);
			}
		}

		protected override void Dispose(bool disposing)
		{
			if (disposing && (components != null))
				components.Dispose();
			base.Dispose(disposing);
		}

		private void InitializeComponent()
		{
			this.SuspendLayout();
			this.AutoScaleDimensions = new SizeF(6F, 13F);
			this.AutoScaleMode = AutoScaleMode.Font;
			this.ClientSize = new Size(665, 364);
			this.Name = "ReshowableWizard";
			this.Text = "ReshowableWizard";
			this.ResumeLayout(false);
		}
	}
}
