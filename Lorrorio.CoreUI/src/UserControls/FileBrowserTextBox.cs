/*
 * Gives a text box an ellipsis browse action for picking a file. Browsing opens
 * FileSystem.SelectFile with the Title and AvailableFilters properties. Each text change colours
 * the text black when a file exists at that path and red otherwise. Leaving the control raises
 * FileChanged when IsChanged is true.
 */
using System;
using System.ComponentModel;
using System.Drawing;
using System.IO;

namespace Lorrorio.CoreUI.UserControls
{
    public class FileBrowserTextBox : EllipsisTextBox
    {
        #region Initialization

            private IContainer components = null;

            public FileBrowserTextBox() { 
                InitializeComponent();
                // Defaults are set after InitializeComponent, so callers can replace Title and
                // AvailableFilters once the control is constructed.
                InitializeProperties();
                this.TextChanged += new EventHandler(FileBrowserTextChanged);
            }

            private void InitializeProperties() { 
                this.Title = "Open File";
                // Uses the dialog filter format of a description and a pattern separated by a
                // pipe; this single pair shows all files.
                this.AvailableFilters = "All files (*.*)|*.*";
            }

        #endregion Initialization

        public string Title { get; set; }
        public string AvailableFilters { get; set; }

        protected override bool BrowseAction(ref string text) {
            return FileSystem.SelectFile(ref text, Title, AvailableFilters, true);        
        }

        void FileBrowserTextChanged(object sender, EventArgs e) {
            this.SetTextBoxForeColor();
        }

        #region FileChanged Event

            public event EventHandler FileChanged;

            private void RaiseFileChangedEvent() {            
                EventHandler handler = this.FileChanged;
                if (handler != null)
                    handler(this, EventArgs.Empty);
            } 

            private void FileBrowserTextBox_Leave(object sender, EventArgs e) {
                // FileChanged fires on leaving the control, only when IsChanged is true, not on
                // every keystroke.
                if (!this.IsChanged)
                    return;
                this.RaiseFileChangedEvent();
            } 

        #endregion FileChanged Event

        private void SetTextBoxForeColor() {
            this.txtText.ForeColor = File.Exists(this.txtText.Text) ? Color.Black : Color.Red;
        }             

        protected override void Dispose(bool disposing) {
            if (disposing && (components != null))
                components.Dispose();
            base.Dispose(disposing);
        }

        private void InitializeComponent() {
            this.SuspendLayout();
            // 
            // FileBrowserTextBox
            // 
            this.Name = "FileBrowserTextBox";
            this.Leave += new System.EventHandler(this.FileBrowserTextBox_Leave);
            this.ResumeLayout(false);

        }


    }
}
