namespace Lorrorio.CoreUI.Monitoring
{
    internal partial class frmLogMonitor
    {
        private System.ComponentModel.IContainer components;
        private ucLogMonitor logMonitor1;

        protected override void Dispose(bool disposing)
        {
            if (disposing && components != null)
            {
                components.Dispose();
            }
            base.Dispose(disposing);
        }

        #region " Windows Form Designer generated code "

        private void InitializeComponent()
        {
            System.ComponentModel.ComponentResourceManager resources = new System.ComponentModel.ComponentResourceManager(typeof(frmLogMonitor));
            this.logMonitor1 = new ucLogMonitor();
            this.SuspendLayout();
            // 
            // logMonitor1
            // 
            this.logMonitor1.Dock = System.Windows.Forms.DockStyle.Fill;
            this.logMonitor1.Location = new System.Drawing.Point(0, 0);
            this.logMonitor1.Margin = new System.Windows.Forms.Padding(4);
            this.logMonitor1.Name = "logMonitor1";
            this.logMonitor1.Size = new System.Drawing.Size(935, 263);
            this.logMonitor1.TabIndex = 0;
            // 
            // frmLogMonitor
            // 
            this.AutoScaleDimensions = new System.Drawing.SizeF(6F, 13F);
            this.AutoScaleMode = System.Windows.Forms.AutoScaleMode.Font;
            this.ClientSize = new System.Drawing.Size(935, 263);
            this.Controls.Add(this.logMonitor1);
            this.Icon = Lorrorio.Core.Company.Icon();
            this.KeyPreview = true;
            this.MinimumSize = new System.Drawing.Size(136, 136);
            this.Name = "frmLogMonitor";
            this.StartPosition = System.Windows.Forms.FormStartPosition.Manual;
            this.Text = "Log Monitor";
            this.Activated += new System.EventHandler(this.frmLogMonitor_Activated);
            this.FormClosing += new System.Windows.Forms.FormClosingEventHandler(this.LogMonitor_FormClosing);
            this.Load += new System.EventHandler(this.LogMonitor_Load);
            this.ResizeEnd += new System.EventHandler(this.LogMonitor_ResizeEnd);
            this.KeyDown += new System.Windows.Forms.KeyEventHandler(this.LogMonitor_KeyDown);
            this.ResumeLayout(false);
        }

        #endregion
    }
}
