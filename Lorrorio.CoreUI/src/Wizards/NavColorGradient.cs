using System.Drawing;

namespace Lorrorio.CoreUI.Wizards
{
    /// <summary>
    /// The two end colours of a step's gradient fill.
    /// </summary>
    public class NavColorGradient
    {
        public NavColorGradient(Color color1, Color color2)
        {
            Color1 = color1;
            Color2 = color2;
        }

        public Color Color1 { get; private set; }
        public Color Color2 { get; private set; }

        /// <summary> The same gradient running the other way. </summary>
        public NavColorGradient Invert()
        {
            return new NavColorGradient(Color2, Color1);
        }
    }
}
