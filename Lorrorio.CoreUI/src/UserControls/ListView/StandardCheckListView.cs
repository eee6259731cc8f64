using System;
using System.Linq;
using System.Windows.Forms;
using Lorrorio.CoreUI.Controls;

namespace Lorrorio.CoreUI.UserControls.ListView
{
    public class StandardCheckListView : StandardListView
    {
        public StandardCheckListView()
        {
            KeyPress += StandardCheckListView_KeyPress;
        }

        /// <summary>
        /// Indicates whether descednants should have CheckBoxes (default is False).
        /// </summary>
        /// <remarks>
        /// base.InitListView() will read this property to determine what style to set the ListView based upon. 
        /// </remarks>
        protected override bool ShouldHaveCheckBoxes
        {
            get
            {
                return true;
            }
        }

        /// <summary>
        /// Space moves the selection down one item after the list toggles the checkbox; this makes
        /// ticking through a list fast.
        /// </summary>
        private void StandardCheckListView_KeyPress(object sender, KeyPressEventArgs e)
        {
            if (e.Handled)
            {
                return;
            }

            if (e.KeyChar != ' ')
            {
                return;
            }

            var lView = (StandardListView)sender;

            var nextItem = lView.SelectedIndex + 1;

            // Returns when nothing is selected (index -1 gives 0) or the last item is selected, so
            // the space press is then left unhandled.
            if (nextItem < 1 || nextItem >= lView.Items.Count)
            {
                return;
            }

            ListViewHelper.SetSelectedItem(lView, nextItem, false);
            
            e.Handled = true;
        }
    }
}
