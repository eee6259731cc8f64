using System.Windows.Forms;

namespace Lorrorio.CoreUI.UserControls
{
    /// <summary>
    /// A text box that hides what is typed.
    /// </summary>
    public class PasswordTextBox : TextBox
    {
        public PasswordTextBox()
        {
            UseSystemPasswordChar = true;
        }
    }
}
