using System;
using System.Windows.Forms;

namespace Lorrorio.CoreUI.UserControls
{
    /// <summary>
    /// A text box with a "..." button; the button runs BrowseAction, which may replace the text.
    /// IsChanged tells whether the text differs from what it was when the control was entered.
    /// </summary>
    public class EllipsisTextBox : UserControl
    {
        protected TextBox txtText;
        private Button cmdEllipsis;
        private string mTextOnEnter = "";

        public EllipsisTextBox()
        {
            txtText = new TextBox { Dock = DockStyle.Fill };
            cmdEllipsis = new Button { Text = "...", Dock = DockStyle.Right, Width = 24, TabStop = false };
            Controls.Add(txtText);
            Controls.Add(cmdEllipsis);
            Height = txtText.PreferredHeight;
            txtText.TextChanged += (s, e) => OnTextChanged(e);
            cmdEllipsis.Click += cmdEllipsis_Click;
            Enter += (s, e) => mTextOnEnter = txtText.Text;
        }

        public override string Text
        {
            get { return txtText.Text; }
            set { txtText.Text = value; }
        }

        public bool IsChanged { get { return txtText.Text != mTextOnEnter; } }

        public void SelectAll() { txtText.SelectAll(); }

        public new bool Focus() { return txtText.Focus(); }

        /// <summary>
        /// Returns true when text holds a new value.
        /// </summary>
        protected virtual bool BrowseAction(ref string text) { return false; }

        private void cmdEllipsis_Click(object sender, EventArgs e)
        {
            var text = txtText.Text;
            if (BrowseAction(ref text)) txtText.Text = text;
        }
    }
}
