using System.Drawing;

namespace Lorrorio.CoreUI.Wizards
{
    /// <summary>
    /// Fonts, colours and paddings of the step strip and the step tree.
    /// </summary>
    public class NavStepStyle
    {
        /// <summary>
        /// Each instance creates its own Font objects; nothing here disposes them.
        /// </summary>
        public NavStepStyle()
        {
            ButtonFont = new Font("Segoe UI", 9F);
            InstructionFont = new Font("Segoe UI", 9F);
            ButtonFontColor = Color.White;
            ButtonFontShadowColor = Color.Black;
            Light3DColor = Color.WhiteSmoke;
            MediumLight3DColor = Color.DarkGray;
            MediumDark3DColor = Color.LightGray;
            Dark3DColor = Color.Black;
            ButtonTextPadding = 10;
            ControlPadding = 10;
            InstructionTextPadding = 5;
            EnabledColors = new NavColorGradient(Color.SteelBlue, Color.MidnightBlue);
            DisabledColors = new NavColorGradient(Color.Silver, Color.Gray);
            SelectedColors = new NavColorGradient(Color.Orange, Color.DarkOrange);
            TreeNodeColors = new NavColorGradient(Color.White, Color.Gainsboro);
            InstructionBoxColors = new NavColorGradient(Color.White, Color.LightSteelBlue);
        }

        /// <summary>
        /// A new instance on every read, so changing the returned style never alters what the next
        /// caller gets.
        /// </summary>
        public static NavStepStyle Default
        {
            get { return new NavStepStyle(); }
        }

        public Font ButtonFont { get; set; }
        public Font InstructionFont { get; set; }
        public Color ButtonFontColor { get; set; }
        public Color ButtonFontShadowColor { get; set; }
        public Color Light3DColor { get; set; }
        public Color MediumLight3DColor { get; set; }
        public Color MediumDark3DColor { get; set; }
        public Color Dark3DColor { get; set; }
        public int ButtonTextPadding { get; set; }
        public int ControlPadding { get; set; }
        public int InstructionTextPadding { get; set; }
        /// <summary>
        /// The gradients are assigned only in the constructor; callers cannot assign other
        /// gradients.
        /// </summary>
        public NavColorGradient EnabledColors { get; private set; }
        public NavColorGradient DisabledColors { get; private set; }
        public NavColorGradient SelectedColors { get; private set; }
        public NavColorGradient TreeNodeColors { get; private set; }
        public NavColorGradient InstructionBoxColors { get; private set; }
    }
}
