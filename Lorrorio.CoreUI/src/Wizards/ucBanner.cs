using System;
using System.Drawing;
using System.Windows.Forms;

namespace Lorrorio.CoreUI.Wizards
{
    /// <summary>
    /// The wizard's header: the step strip, with an optional decoration (a logo, say) docked to its
    /// right. Its preferred size is the strip's minimum size, widened and heightened by the decoration.
    /// </summary>
    public class ucBanner : UserControl
    {
        ucNavStepStrip mStrip = new ucNavStepStrip();
        Control mDecoration;

        public ucBanner()
        {
            BackColor = SystemColors.Window;
            mStrip.Dock = DockStyle.Fill;
            Controls.Add(mStrip);
        }

        public void Initialize(NavSteps steps)
        {
            mStrip.InitializeSteps(steps);
            Parent?.PerformLayout();
        }

        public Control Decoration
        {
            get { return mDecoration; }
            set
            {
                if (mDecoration != null) Controls.Remove(mDecoration);
                mDecoration = value;
                if (mDecoration == null) return;
                mDecoration.Dock = DockStyle.Right;
                Controls.Add(mDecoration);
                // Added last, so docking places it first and the strip fills the rest.
                mDecoration.SendToBack();
            }
        }

        public override Size GetPreferredSize(Size proposedSize)
        {
            Size size = mStrip.MinimumSize;
            if (mDecoration == null) return size;
            return new Size(size.Width + mDecoration.Width, Math.Max(size.Height, mDecoration.Height));
        }
    }
}
