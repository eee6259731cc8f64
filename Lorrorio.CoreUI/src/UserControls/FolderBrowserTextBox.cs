/*
 * Gives a text box an ellipsis browse action for picking a folder: browsing calls
 * FileSystem.SelectFolder with Description as its prompt, and every text change colours the text
 * black when the path names an existing directory and red otherwise.
 */
using System;
using System.Windows.Forms;
using System.ComponentModel;
using System.Drawing;
using System.IO;

namespace Lorrorio.CoreUI.UserControls
{
    public class FolderBrowserTextBox : EllipsisTextBox
    {
        #region Initialization

            private IContainer components = null;

            public FolderBrowserTextBox() {            
                InitializeComponent();
                this.Description = "Select a folder";            
                this.TextChanged += new EventHandler(FolderBrowserTextChanged);
            }

            

        #endregion Initialization

        public string Description { get; set; }

        void FolderBrowserTextChanged(object sender, EventArgs e) {
            this.SetTextBoxForeColor();
        }

        protected override bool BrowseAction(ref string text) {
            // The selected path comes back through the ref parameter, and the returned bool comes
            // straight from SelectFolder.
            return FileSystem.SelectFolder(ref text, Description);
        }        

        private void SetTextBoxForeColor() {
            this.txtText.ForeColor = Directory.Exists(this.txtText.Text) ? Color.Black : Color.Red;
        }             

        protected override void Dispose(bool disposing) {
            if (disposing && (components != null))
                components.Dispose();
            base.Dispose(disposing);
        }

        /// <summary>
        /// Creates the container that Dispose later releases.
        /// </summary>
        private void InitializeComponent() {
            components = new System.ComponentModel.Container();
        }
    }
}
