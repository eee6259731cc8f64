/*
 * Provides a search box with a magnifying-glass icon and turns its text-box events into events for
 * the host. Each text change raises FilterTextChanged with the full text, Enter raises Accept, and
 * Up, Down, Home and End are passed on through Navigate. The IsFocused callback gets true on Enter
 * and false on Leave. Load sets the cue text and empties the box.
 */
using System;
using System.Windows.Forms;
using Lorrorio.Core;

namespace Lorrorio.CoreUI.UserControls
{
    public partial class ucFinder : UserControl
    {
        // Constructor ///////////////////////////////////////////////////////
        public ucFinder()
        {
            //Call to the component designer initializer
            InitializeComponent();
        }


        #region Events ////////////////////////////////////////////////////////
        public event System.EventHandler<StringEventArgs> FilterTextChanged;
        public event System.EventHandler Accept;
        public event System.EventHandler<KeyEventArgs> Navigate;
        #endregion ///////////////////////////////////////////////////////////


        #region Functions /////////////////////////////////////////////////////
        public void SetFocus()
        {
            Ctl.SelectedWithFocus(this.txtSearchFilter);
        }
        #endregion ///////////////////////////////////////////////////////////


        #region Control Event Handlers ////////////////////////////////////////
        /// <summary>
        /// A public delegate field, not an event, so a host can assign it outright or combine
        /// handlers.
        /// </summary>
        public Action<bool> IsFocused;

        #region Textbox Handlers //////////////////////////////////////////////
        private void txtSearchFilter_Enter(object sender, EventArgs e)
        {
            // Entering the box also runs SetFocus, so it is handled the same way as focus set from
            // code.
            SetFocus();
            if (IsFocused != null) { this.IsFocused(true); }
        }

        private void txtSearchFilter_KeyDown(object sender, KeyEventArgs e)
        {
            // A key that an earlier handler already handled is neither raised nor marked again.
            if (e.Handled) { return; }
           
            switch (e.KeyCode)
            {
                case Keys.Enter:
                    { if (Accept != null) { Accept(this, new System.EventArgs()); } }
                    break;
                case Keys.Left:
                case Keys.Right:
                    { return; }
                case Keys.Up:
                case Keys.Down:
                case Keys.Home:
                case Keys.End:
                    { if (Navigate != null) { Navigate(this, e); } }
                    break;
                default:
                    { return; }
            }
            // Only Enter and the four navigation keys reach this line, so they are marked handled.
            e.Handled = true;
        }

        private void txtSearchFilter_Leave(object sender, EventArgs e)
        {
            if (IsFocused != null) { IsFocused(false); }
        }

        private void txtSearchFilter_TextChanged(object sender, System.EventArgs e)
        {
            // Sends the complete current text, not just the change.
            if (FilterTextChanged != null) { FilterTextChanged(this, new Lorrorio.Core.StringEventArgs(this.txtSearchFilter.Text)); }
        }
        #endregion

        #region UC Event Handlers /////////////////////////////////////////////
        private void ucFinder_Load(System.Object sender, System.EventArgs e)
        {
            // The cue is set at load time, after InitializeComponent has set it to null.
            this.txtSearchFilter.Cue = "Find (Ctrl+F)";
            this.txtSearchFilter.Text = string.Empty;
        }
        #endregion
        #endregion ///////////////////////////////////////////////////////////
    }
}
