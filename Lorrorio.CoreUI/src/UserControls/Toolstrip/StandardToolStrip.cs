using System.Drawing.Drawing2D;
using System.Windows.Forms;

namespace Lorrorio.CoreUI.UserControls.Toolstrip
{
    public class StandardToolStrip : System.Windows.Forms.ToolStrip
    {
        protected override bool ProcessDialogKey(Keys keyData)
        {
            // Swallowing Enter stops it from reaching the form's default button or closing the
            // dialog.
            if (keyData == Keys.Return)
            {
                return true; //don't allow ENTER KEY to trigger any dialog action or close the dialog
            }
            return base.ProcessDialogKey(keyData);
        }
    }
}
