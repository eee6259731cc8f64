/*
 * A link label that, on a left click, opens its own Text through OS.Shell when the text names an
 * existing file or folder or is a URL that Web.IsValidUrl accepts. A right click shows a
 * StandardContextMenu subclass bound to the label. Any exception during click handling goes to
 * Messaging.HandleUnexpected.
 */
using System;
using System.Collections.Generic;
using System.Windows.Forms;
using Lorrorio.CoreUI;
using Lorrorio.CoreUI.UserControls.Menus;
using Lorrorio.Core;
using Lorrorio.Core.Net;
using Lorrorio.Core.Utility;

namespace SampleUserControl
{
    public class StandardLinkLabel : LinkLabel
    {

        #region Construction

        public StandardLinkLabel()
        {
            InitializeComponent();

            // OnLinkClicked is virtual, so this subscription reaches a subclass override without
            // the subclass subscribing again.
            LinkClicked += OnLinkClicked;
        }

        #endregion

        protected virtual void OnLinkClicked(object sender, LinkLabelLinkClickedEventArgs e)
        {
            try
            {
                // Clicks with any other button, such as the middle one, do nothing.
                switch (e.Button)
                {
                    case MouseButtons.Left:
                        HandleLinkClicked();
                        break;
                    case MouseButtons.Right:
                        ShowContextMenu();
                        break;
                }
            }
            catch (Exception ex)
            {
                Messaging.HandleUnexpected(ex);
            }
        }

        private void ShowContextMenu()
        {
            new LinkLabelContextMenu(this).Show();
        }

        private void HandleLinkClicked()
        {
            // If a valid file, folder or URL
            if (IsValidPath() || Web.IsValidUrl(Text))
            {
                OS.Shell(Text);
            }
        }

        private bool IsValidPath()
        {
            return System.IO.File.Exists(Text) || System.IO.Directory.Exists(Text);
        }

        #region Dispose
        protected override void Dispose(bool disposing)
        {
            if (disposing && (components != null))
            {
                components.Dispose();
            }
            base.Dispose(disposing);
        }

        System.ComponentModel.IContainer components;

        private void InitializeComponent()
        {
            this.components = new System.ComponentModel.Container();
        }

        #endregion

        private class LinkLabelContextMenu : StandardContextMenu
        {
            // This is the standard functionality.  For overriding the default context menu

            private StandardLinkLabel mStandardLinkLabel;

            public LinkLabelContextMenu(StandardLinkLabel standardLinkLabel) : base(standardLinkLabel)
            {
                mStandardLinkLabel = standardLinkLabel;
            }

            /// <summary>
            /// Reports a selection whenever the label can be selected, not based on any selected
            /// range of text.
            /// </summary>
            public override bool SelectionExists()
            {
                return mStandardLinkLabel.CanSelect;
            }

            protected override void OnCopyContentClicked(object sender, EventArgs e)
            {
                // Copies the whole label text, since a label has no partial selection.
                CopyToClipboard(mStandardLinkLabel.Text);
            }

            protected override void RecognizeSelection(List<string> recognizedItems)
            {
                AutoRecognizeContents(mStandardLinkLabel.Text, recognizedItems);
            }
        }
    }


}
