using System;
using System.Windows.Forms;

namespace Lorrorio.CoreUI
{
    /// <summary>
    /// A text box showing a grey hint (Cue) while it is empty.
    /// </summary>
    public class CueTextBox : TextBox
    {
        private string mCue;

        public string Cue
        {
            get { return mCue; }
            set
            {
                mCue = value;
                if (IsHandleCreated) Ctl.SetCueText(this, value ?? "");
            }
        }

        protected override void OnHandleCreated(EventArgs e)
        {
            base.OnHandleCreated(e);
            if (mCue != null) Ctl.SetCueText(this, mCue);
        }
    }
}
