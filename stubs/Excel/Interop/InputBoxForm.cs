// Stand-in for Excel's interop assembly: the small dialog behind Application.InputBox.
using System.Drawing;
using System.Windows.Forms;

namespace Microsoft.Office.Interop.Excel
{
    /// <summary>
    /// A plain text box and two buttons: unlike Excel's input dialog, it cannot take a reference by
    /// selecting cells with the mouse.
    /// </summary>
    sealed class InputBoxForm : Form
    {
        readonly TextBox mText = new TextBox();

        InputBoxForm(string title, string prompt, string text)
        {
            Text = title;
            FormBorderStyle = FormBorderStyle.FixedDialog;
            StartPosition = FormStartPosition.CenterScreen;
            MinimizeBox = MaximizeBox = false;
            ClientSize = new Size(360, 120);
            var label = new Label { Text = prompt, Location = new Point(10, 10), Size = new Size(340, 36) };
            mText.Text = text;
            mText.Location = new Point(10, 50);
            mText.Width = 340;
            var ok = new Button { Text = "OK", DialogResult = DialogResult.OK, Location = new Point(194, 85) };
            var cancel = new Button { Text = "Cancel", DialogResult = DialogResult.Cancel, Location = new Point(275, 85) };
            Controls.AddRange(new Control[] { label, mText, ok, cancel });
            AcceptButton = ok;
            CancelButton = cancel;
        }

        /// <summary>The text typed, or null when cancelled.</summary>
        internal static string Ask(string title, string prompt, string text)
        {
            using (var form = new InputBoxForm(title, prompt, text))
                return form.ShowDialog() == DialogResult.OK ? form.mText.Text : null;
        }
    }
}
