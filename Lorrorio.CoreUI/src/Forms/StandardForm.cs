/*
 * Gives derived forms a one-time InitUi hook that runs before display, a Save hook used by
 * Close(result, save), and a CanClose veto on closing. The mInitialized flag is shared by
 * ShowDialog, OnLoad and OnFormClosing. Whichever of ShowDialog and OnLoad runs first calls
 * InitUi, and CanClose is consulted only once the flag is set.
 */
using System;
using System.Windows.Forms;

namespace Lorrorio.CoreUI.Forms
{
    /// <summary>
    /// Base form: InitUi runs before the form is shown (false: not shown, Cancel); a user's close
    /// asks CanClose; Close(result, save) saves first when asked.
    /// </summary>
    public class StandardForm : Form
    {
        bool mInitialized;

        public StandardForm()
        {
        }

        protected virtual bool InitUi() { return true; }

        protected virtual bool Save() { return true; }

        protected virtual bool CanClose { get { return true; } }

        public string FormTitle { set { Text = value; } }

        public void Close(DialogResult result, bool save)
        {
            // A failed Save leaves the form open with its DialogResult unchanged.
            if (save && !Save()) return;
            DialogResult = result;
            Close();
        }

        public new virtual DialogResult ShowDialog(IWin32Window owner)
        {
            if (!zzInitialize()) return DialogResult.Cancel;
            return base.ShowDialog(owner);
        }

        public new DialogResult ShowDialog()
        {
            return ShowDialog(null);
        }

        bool zzInitialize()
        {
            if (mInitialized) return true;
            mInitialized = true;
            return InitUi();
        }

        protected override void OnLoad(EventArgs e)
        {
            // Covers forms shown without this class's ShowDialog, for example through Show; after
            // ShowDialog has already initialized, this returns true at once.
            if (!zzInitialize())
            {
                DialogResult = DialogResult.Cancel;
                // The close is posted rather than done inside OnLoad, and clearing the flag first
                // keeps OnFormClosing from asking CanClose for this close.
                BeginInvoke(new Action(() => { mInitialized = false; base.Close(); }));
            }
            base.OnLoad(e);
        }

        protected override void OnFormClosing(FormClosingEventArgs e)
        {
            if (e.CloseReason == CloseReason.UserClosing && mInitialized && !CanClose) e.Cancel = true;
            base.OnFormClosing(e);
        }
    }
}
