namespace Lorrorio.OC.Desktop {
    partial class ucTutorialVideos {
        private System.ComponentModel.IContainer components = null;

        protected override void Dispose(bool disposing) {
            if (disposing && (components != null)) {
                components.Dispose();
            }
            base.Dispose(disposing);
        }

        #region Component Designer generated code

        private void InitializeComponent() {
            this.components = new System.ComponentModel.Container();
            System.ComponentModel.ComponentResourceManager resources = new System.ComponentModel.ComponentResourceManager(typeof(ucTutorialVideos));
            this.listTutorialVideos = new System.Windows.Forms.ListView();
            this.imageListLarge = new System.Windows.Forms.ImageList(this.components);
            this.SuspendLayout();
            // 
            // listTutorialVideos
            // 
            this.listTutorialVideos.AutoArrange = false;
            this.listTutorialVideos.BorderStyle = System.Windows.Forms.BorderStyle.None;
            this.listTutorialVideos.Dock = System.Windows.Forms.DockStyle.Fill;
            this.listTutorialVideos.HeaderStyle = System.Windows.Forms.ColumnHeaderStyle.Nonclickable;
            this.listTutorialVideos.LargeImageList = this.imageListLarge;
            this.listTutorialVideos.Location = new System.Drawing.Point(3, 6);
            this.listTutorialVideos.MultiSelect = false;
            this.listTutorialVideos.Name = "listTutorialVideos";
            this.listTutorialVideos.Size = new System.Drawing.Size(144, 138);
            this.listTutorialVideos.SmallImageList = this.imageListLarge;
            this.listTutorialVideos.TabIndex = 0;
            this.listTutorialVideos.UseCompatibleStateImageBehavior = false;
            this.listTutorialVideos.Click += new System.EventHandler(this.listTutorialVideos_Click);
            this.listTutorialVideos.DoubleClick += new System.EventHandler(this.listTutorialVideos_DoubleClick);
            // 
            // imageListLarge
            // 
            this.imageListLarge.ImageStream = ((System.Windows.Forms.ImageListStreamer)(resources.GetObject("imageListLarge.ImageStream")));
            this.imageListLarge.TransparentColor = System.Drawing.Color.Transparent;
            this.imageListLarge.Images.SetKeyName(0, "msplayer3.png");
            this.imageListLarge.Images.SetKeyName(1, "msplayer2.png");
            this.imageListLarge.Images.SetKeyName(2, "msplayer.png");
            // 
            // ucTutorialVideos
            // 
            this.AutoScaleDimensions = new System.Drawing.SizeF(6F, 13F);
            this.AutoScaleMode = System.Windows.Forms.AutoScaleMode.Font;
            this.Controls.Add(this.listTutorialVideos);
            this.Name = "ucTutorialVideos";
            this.Padding = new System.Windows.Forms.Padding(3, 6, 3, 6);
            this.Load += new System.EventHandler(this.ucTutorialVideos_Load);
            this.ResumeLayout(false);

        }

        #endregion

        private System.Windows.Forms.ListView listTutorialVideos;
        private System.Windows.Forms.ImageList imageListLarge;
    }
}
