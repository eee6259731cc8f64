/*
 * A toolbar user control with create, edit, delete and refresh image buttons, centred in the
 * middle cell of a three-by-three table layout. Its public properties pass straight through to the
 * strip's and buttons' Enabled, Visible and ToolTipText, so no state is held in the control
 * itself. Each button click is re-raised as the matching public event.
 */
#region references

using System;
using System.Windows.Forms;

#endregion

namespace Lorrorio.CoreUI.UserControls.Toolstrip {
    public partial class ucCRUD : UserControl {
        /// <summary>
        /// Subscribers get a null sender and EventArgs.Empty, so the arguments never identify which
        /// ucCRUD instance raised the event.
        /// </summary>
        public event EventHandler CreateClicked;
        public event EventHandler RefreshClicked;
        public event EventHandler UpdateClicked;
        public event EventHandler DeleteClicked;

        public ucCRUD() {
            InitializeComponent();
            // Set after InitializeComponent so it replaces the renderer the strip was created
            // with.
            tsCRUD.Renderer = new StandardToolStripProfessionalRenderer();
        }

        /// <summary>
        /// Hides Control.Enabled and acts on the strip only; code holding this control as a plain
        /// Control reference reaches the base property instead.
        /// </summary>
        public new bool Enabled {
            get { return tsCRUD.Enabled; }
            set { tsCRUD.Enabled = value; }
        }

        public bool EnableCreate {
            get { return tsBtnCreate.Enabled; }
            set { tsBtnCreate.Enabled = value; }
        }

        public bool EnableRefresh {
            get { return tsBtnRefresh.Enabled; }
            set { tsBtnRefresh.Enabled = value; }
        }

        /// <summary>
        /// Maps to the update button, which other members call Update.
        /// </summary>
        public bool EnableEdit {
            get { return tsBtnUpdate.Enabled; }
            set { tsBtnUpdate.Enabled = value; }
        }

        public bool EnableDelete {
            get { return tsBtnDelete.Enabled; }
            set { tsBtnDelete.Enabled = value; }
        }

        /// <summary>
        /// A ToolStripItem's Visible getter reports whether the item is actually shown, so it can
        /// read false before the control is displayed even after being set to true.
        /// </summary>
        public bool ShowCreate {
            get { return tsBtnCreate.Visible; }
            set { tsBtnCreate.Visible = value; }
        }

        public bool ShowRefresh {
            get { return tsBtnRefresh.Visible; }
            set { tsBtnRefresh.Visible = value; }
        }

        public bool ShowEdit {
            get { return tsBtnUpdate.Visible; }
            set { tsBtnUpdate.Visible = value; }
        }

        public bool ShowDelete {
            get { return tsBtnDelete.Visible; }
            set { tsBtnDelete.Visible = value; }
        }

        /// <summary>
        /// The four tooltip texts below appear only while this is true.
        /// </summary>
        public bool ShowItemToolTips {
            get { return tsCRUD.ShowItemToolTips; }
            set { tsCRUD.ShowItemToolTips = value; }
        }

        public string CreateToolTipText {
            get { return tsBtnCreate.ToolTipText; }
            set { tsBtnCreate.ToolTipText = value; }
        }

        public string RefreshToolTipText {
            get { return tsBtnRefresh.ToolTipText; }
            set { tsBtnRefresh.ToolTipText = value; }
        }

        public string UpdateToolTipText {
            get { return tsBtnUpdate.ToolTipText; }
            set { tsBtnUpdate.ToolTipText = value; }
        }

        public string DeleteToolTipText {
            get { return tsBtnDelete.ToolTipText; }
            set { tsBtnDelete.ToolTipText = value; }
        }

        /// <summary>
        /// Raised only when at least one handler is attached; the clicked button is not passed on.
        /// </summary>
        private void tsBtnCreate_Click(object sender, EventArgs e) {
            if(CreateClicked != null) CreateClicked(null, EventArgs.Empty);
        }

        private void tsBtnRefresh_Click(object sender, EventArgs e) {
            if(RefreshClicked != null) RefreshClicked(null, EventArgs.Empty);
        }

        private void tsBtnUpdate_Click(object sender, EventArgs e) {
            if(UpdateClicked != null) UpdateClicked(null, EventArgs.Empty);
        }

        private void tsBtnDelete_Click(object sender, EventArgs e) {
            if(DeleteClicked != null) DeleteClicked(null, EventArgs.Empty);
        }
    }
}
