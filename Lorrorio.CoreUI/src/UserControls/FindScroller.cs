/*
 * Combines a cue-text search box, a matches label and three buttons into one bar that raises
 * SeekPrevious, SeekNext and Close for its host to act on; the bar itself searches nothing. The
 * host reads Text, which is the search box's text, and reports results back through UpdateMatches.
 */
using System;
using System.Windows.Forms;

namespace Lorrorio.CoreUI.UserControls
{
    /// <summary>
    /// A find bar: the text to find, "n of m" matches, previous / next and close buttons.
    /// </summary>
    public class FindScroller : UserControl
    {
        private CueTextBox txtFind;
        private Label lblMatches;
        private Button cmdPrevious, cmdNext, cmdClose;

        public event EventHandler Close;
        public event EventHandler SeekPrevious;
        public event EventHandler SeekNext;

        public FindScroller()
        {
            txtFind = new CueTextBox { Dock = DockStyle.Fill, Cue = "Find" };
            lblMatches = new Label { Dock = DockStyle.Right, Width = 90, TextAlign = System.Drawing.ContentAlignment.MiddleCenter };
            cmdPrevious = new Button { Text = "<", Dock = DockStyle.Right, Width = 24 };
            cmdNext = new Button { Text = ">", Dock = DockStyle.Right, Width = 24 };
            cmdClose = new Button { Text = "x", Dock = DockStyle.Right, Width = 24 };
            Controls.Add(txtFind);
            Controls.AddRange(new Control[] { lblMatches, cmdPrevious, cmdNext, cmdClose });
            // Re-raises the inner box's change as this control's TextChanged, so the host sees
            // each edit to the search text.
            txtFind.TextChanged += (s, e) => OnTextChanged(e);
            txtFind.KeyDown += txtFind_KeyDown;
            cmdPrevious.Click += (s, e) => SeekPrevious?.Invoke(this, EventArgs.Empty);
            cmdNext.Click += (s, e) => SeekNext?.Invoke(this, EventArgs.Empty);
            cmdClose.Click += (s, e) => Close?.Invoke(this, EventArgs.Empty);
        }

        public override string Text
        {
            get { return txtFind.Text; }
            set { txtFind.Text = value; }
        }

        /// <summary>
        /// Shows "current of total"; nothing when there is no match.
        /// </summary>
        public void UpdateMatches(int current, int total)
        {
            // Examples: total 0 with an empty box gives an empty label, total 0 with text gives
            // "No matches", and current 2 with total 5 gives "2 of 5".
            lblMatches.Text = total == 0 ? (txtFind.Text.Length == 0 ? "" : "No matches") : current + " of " + total;
        }

        public void SelectAll() { txtFind.SelectAll(); }

        public new bool Focus() { return txtFind.Focus(); }

        private void txtFind_KeyDown(object sender, KeyEventArgs e)
        {
            // Enter seeks forward, Shift+Enter seeks backward, and Esc raises Close.
            if (e.KeyCode == Keys.Enter) (e.Shift ? SeekPrevious : SeekNext)?.Invoke(this, EventArgs.Empty);
            else if (e.KeyCode == Keys.Escape) Close?.Invoke(this, EventArgs.Empty);
            else return;
            // Reached only for the handled keys; suppressing them keeps the text box from also
            // processing Enter or Esc as a key press.
            e.SuppressKeyPress = true;
        }
    }
}
