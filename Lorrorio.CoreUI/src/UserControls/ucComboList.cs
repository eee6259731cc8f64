using System.Drawing;

namespace Lorrorio.CoreUI.UserControls
{
    /// <summary>
    /// The drop-down list whose button shows a picture and whose Text is the text in the list's
    /// box, typed or chosen.
    /// </summary>
    public class ucComboList : ucDropDownList
    {
        public Image ButtonPicture
        {
            get { return this.cmdEllipses.Image; }
            set
            {
                this.cmdEllipses.Image = value;
                this.cmdEllipses.Text = value == null ? "..." : "";
            }
        }

        public override string Text
        {
            get { return this.cboDropList.Text; }
            set { this.cboDropList.Text = value; }
        }
    }
}
