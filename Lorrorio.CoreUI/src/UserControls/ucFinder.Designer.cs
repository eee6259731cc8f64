namespace Lorrorio.CoreUI.UserControls
{
	partial class ucFinder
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

		#region Component Designer generated code

		/// <summary> 
		/// Required method for Designer support - do not modify 
		/// the contents of this method with the code editor.
		/// </summary>
		private void InitializeComponent()
		{
            this.components = new System.ComponentModel.Container();
            this.tlp = new Lorrorio.CoreUI.UserControls.NoFlickerTableLayoutPanel();
            this.txtSearchFilter = new Lorrorio.CoreUI.CueTextBox();
            this.pictureBox1 = new System.Windows.Forms.PictureBox();
            this.tlp.SuspendLayout();
            ((System.ComponentModel.ISupportInitialize)(this.pictureBox1)).BeginInit();
            this.SuspendLayout();
            // 
            // tlp
            // 
            this.tlp.ColumnCount = 2;
            this.tlp.ColumnStyles.Add(new System.Windows.Forms.ColumnStyle(System.Windows.Forms.SizeType.Absolute, 25F));
            this.tlp.ColumnStyles.Add(new System.Windows.Forms.ColumnStyle(System.Windows.Forms.SizeType.Percent, 100F));
            this.tlp.Controls.Add(this.txtSearchFilter, 0, 0);
            this.tlp.Controls.Add(this.pictureBox1, 0, 0);
            this.tlp.Dock = System.Windows.Forms.DockStyle.Fill;
            this.tlp.Location = new System.Drawing.Point(0, 0);
            this.tlp.Margin = new System.Windows.Forms.Padding(0);
            this.tlp.Name = "tlp";
            this.tlp.RowCount = 1;
            this.tlp.RowStyles.Add(new System.Windows.Forms.RowStyle(System.Windows.Forms.SizeType.Percent, 100F));
            this.tlp.Size = new System.Drawing.Size(241, 21);
            this.tlp.TabIndex = 0;
            // 
            // txtSearchFilter
            // 
            this.txtSearchFilter.Cue = null;
            this.txtSearchFilter.Dock = System.Windows.Forms.DockStyle.Fill;
            this.txtSearchFilter.Location = new System.Drawing.Point(25, 0);
            this.txtSearchFilter.Margin = new System.Windows.Forms.Padding(0);
            this.txtSearchFilter.Name = "txtSearchFilter";
            this.txtSearchFilter.Size = new System.Drawing.Size(216, 20);
            this.txtSearchFilter.TabIndex = 6;
            this.txtSearchFilter.TextChanged += new System.EventHandler(this.txtSearchFilter_TextChanged);
            this.txtSearchFilter.Enter += new System.EventHandler(this.txtSearchFilter_Enter);
            this.txtSearchFilter.KeyDown += new System.Windows.Forms.KeyEventHandler(this.txtSearchFilter_KeyDown);
            this.txtSearchFilter.Leave += new System.EventHandler(this.txtSearchFilter_Leave);
            // 
            // pictureBox1
            // 
            this.pictureBox1.Dock = System.Windows.Forms.DockStyle.Fill;
            this.pictureBox1.Image = global::Lorrorio.CoreUI.Properties.Resources.MagnifyingGlass;
            this.pictureBox1.Location = new System.Drawing.Point(0, 0);
            this.pictureBox1.Margin = new System.Windows.Forms.Padding(0);
            this.pictureBox1.Name = "pictureBox1";
            this.pictureBox1.Size = new System.Drawing.Size(25, 21);
            this.pictureBox1.SizeMode = System.Windows.Forms.PictureBoxSizeMode.CenterImage;
            this.pictureBox1.TabIndex = 2;
            this.pictureBox1.TabStop = false;
            // 
            // ucFinder
            // 
            this.AutoScaleDimensions = new System.Drawing.SizeF(6F, 13F);
            this.AutoScaleMode = System.Windows.Forms.AutoScaleMode.Font;
            this.AutoValidate = System.Windows.Forms.AutoValidate.EnablePreventFocusChange;
            this.Controls.Add(this.tlp);
            this.Name = "ucFinder";
            this.Size = new System.Drawing.Size(241, 21);
            this.Load += new System.EventHandler(this.ucFinder_Load);
            this.tlp.ResumeLayout(false);
            this.tlp.PerformLayout();
            ((System.ComponentModel.ISupportInitialize)(this.pictureBox1)).EndInit();
            this.ResumeLayout(false);
        }

		#endregion

		private System.Windows.Forms.PictureBox pictureBox1;
        private CueTextBox txtSearchFilter;
        private NoFlickerTableLayoutPanel tlp;
    }
}
