namespace Lorrorio.Core.LogMonitor
{
	partial class frmLogMonitor
	{
		/// <summary>
		/// Required designer variable.
		/// </summary>
		private System.ComponentModel.IContainer components = null;

		/// <summary>
		/// Clean up any resources being used.
		/// </summary>
		/// <param name="disposing">true if managed resources should be disposed; otherwise, false.</param>
		protected override void Dispose(bool disposing)
		{
			if (disposing && (components != null))
			{
				components.Dispose();
			}
			base.Dispose(disposing);
		}

		#region Windows Form Designer generated code

		/// <summary>
		/// Required method for Designer support - do not modify
		/// the contents of this method with the code editor.
		/// </summary>
		private void InitializeComponent()
		{
			this.ucLogMonitor1 = new ucLogMonitor();
			this.SuspendLayout();
			// 
			// ucLogMonitor1
			// 
			this.ucLogMonitor1.Dock = System.Windows.Forms.DockStyle.Fill;
			this.ucLogMonitor1.Location = new System.Drawing.Point(0, 0);
			this.ucLogMonitor1.Name = "ucLogMonitor1";
			this.ucLogMonitor1.Size = new System.Drawing.Size(904, 309);
			this.ucLogMonitor1.TabIndex = 0;
			// 
			// frmLogMonitor
			// 
			this.AutoScaleDimensions = new System.Drawing.SizeF(6F, 13F);
			this.AutoScaleMode = System.Windows.Forms.AutoScaleMode.Font;
			this.ClientSize = new System.Drawing.Size(904, 309);
			this.Controls.Add(this.ucLogMonitor1);
			this.KeyPreview = true;
			this.Name = "frmLogMonitor";
			this.StartPosition = System.Windows.Forms.FormStartPosition.Manual;
			this.Text = "frmLogMonitor";
			this.Activated += new System.EventHandler(this.frmLogMonitor_Activated);
			this.FormClosing += new System.Windows.Forms.FormClosingEventHandler(this.frmLogMonitor_FormClosing);
			this.Load += new System.EventHandler(this.frmLogMonitor_Load);
			this.ResizeEnd += new System.EventHandler(this.frmLogMonitor_ResizeEnd);
			this.KeyDown += new System.Windows.Forms.KeyEventHandler(this.frmLogMonitor_KeyDown);
			this.ResumeLayout( false );

		}

		#endregion

		private ucLogMonitor ucLogMonitor1;
	}
}
