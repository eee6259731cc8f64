/*
 * Builds a fixed-size modal prompt with a label, one text box and OK and Cancel buttons. After it
 * closes, the caller reads Input, which is the box's text at that point. The protected constructor
 * takes the text box from its caller, so PasswordInputBox reuses the same layout with a masked
 * box.
 */
using System.Windows.Forms;

namespace Lorrorio.CoreUI.Forms
{
    /// <summary>
    /// A modal one-line prompt; Input holds what was entered.
    /// </summary>
    public class InputBox : StandardForm
    {
        protected TextBox txtInput;

        /// <summary>
        /// Hands a plain TextBox to the shared layout, then sets the starting text once the box
        /// exists.
        /// </summary>
        public InputBox(string text, string prompt, string title) : this(prompt, title, new TextBox())
        {
            txtInput.Text = text;
        }

        protected InputBox(string prompt, string title, TextBox input)
        {
            txtInput = input;
            var lblPrompt = new Label { Text = prompt, AutoSize = true, UseMnemonic = true, Location = new System.Drawing.Point(10, 12) };
            txtInput.SetBounds(10, 34, 300, 20);
            var cmdOK = new Button { Text = "OK", DialogResult = DialogResult.OK, Location = new System.Drawing.Point(154, 66) };
            var cmdCancel = new Button { Text = "Cancel", DialogResult = DialogResult.Cancel, Location = new System.Drawing.Point(235, 66) };
            Controls.AddRange(new Control[] { lblPrompt, txtInput, cmdOK, cmdCancel });
            Text = title;
            ClientSize = new System.Drawing.Size(320, 100);
            FormBorderStyle = FormBorderStyle.FixedDialog;
            MinimizeBox = MaximizeBox = false;
            StartPosition = FormStartPosition.CenterParent;
            // Enter and Esc press OK and Cancel, and each button's DialogResult closes the modal
            // form with that result.
            AcceptButton = cmdOK;
            CancelButton = cmdCancel;
        }

        public string Input { get { return txtInput.Text; } }
    }

    /// <summary>
    /// An InputBox whose entry is hidden.
    /// </summary>
    public class PasswordInputBox : InputBox
    {
        public PasswordInputBox(string prompt, string title) : base(prompt, title, new UserControls.PasswordTextBox())
        {
        }
    }
}
