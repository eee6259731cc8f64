/*
 * Supplies a toolbar renderer that draws no border and whose toolbar gradient colors are all
 * transparent, so the strip shows what lies behind it. The renderer hands the transparent color
 * table to the base professional renderer.
 */
using System.Drawing;
using System.Windows.Forms;

namespace Lorrorio.CoreUI.UserControls.Toolstrip
{
    /// <summary>
    /// Renders an borderless and transparent background toolbar strip. 
    /// </summary>
    public class StandardToolStripProfessionalRenderer : ToolStripProfessionalRenderer
    {
        public StandardToolStripProfessionalRenderer() : base(new StandardProfessionalColorTable())
        { }

        /// <summary>
        /// Base drawing is skipped entirely, so no border line appears.
        /// </summary>
        protected override void OnRenderToolStripBorder(ToolStripRenderEventArgs e)
        {
            
        }
    }

    /// <summary>
    /// Only the three toolbar gradient colors are overridden; all other colors keep the
    /// professional defaults.
    /// </summary>
    public class StandardProfessionalColorTable : ProfessionalColorTable
    {
        public override Color ToolStripGradientBegin
        {
            get
            {
                return Color.Transparent;
            }
        }

        public override Color ToolStripGradientMiddle
        {
            get
            {
                return Color.Transparent;
            }
        }

        public override Color ToolStripGradientEnd
        {
            get
            {
                return Color.Transparent;
            }
        }
    }
}
