using System.Windows.Forms;

namespace Lorrorio.CoreUI.UserControls.ListView
{
    public class LabeledListViewPicker : StandardListView
    {
        public LabeledListViewPicker()
        {
            InitUi();
        }

        private void InitUi()
        {
            // There is only ever one column, so clicking the header is turned off.
            HeaderStyle = ColumnHeaderStyle.Nonclickable; //<< no reason to allow re-ordering the column headers - there will only be one
        }

        public string Label
        {
            get
            {
                // Fails if no column has been set up yet through the setter.
                return ColumnHeaders[0].Text;
            }

            set
            {
                // Replaces all columns with a single one that shows the label.
                ColumnHeaders = new ColumnHeader[] {
                     NewColHeader(value)
                };
            }
        }
    }
}
