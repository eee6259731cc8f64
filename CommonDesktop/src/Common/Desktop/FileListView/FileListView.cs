/*
 * A StandardListView whose columns are Name, Date modified, Type and Size; each read of
 * ColumnHeaders builds a new set of headers.
 */
using System.Windows.Forms;
using Lorrorio.CoreUI.UserControls.ListView;

namespace Lorrorio.Common.Desktop.FileListView
{
    public class FileListView : StandardListView
    {
        public override ColumnHeader[] ColumnHeaders
        {
            get
            {
                return new ColumnHeader[] { NewColHeader("Name"), NewColHeader("Date modified"),
                    NewColHeader("Type"), NewColHeader("Size") };
            }

        }

    }
}
