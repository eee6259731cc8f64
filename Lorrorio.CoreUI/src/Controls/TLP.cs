/*
 * Builds TableLayoutPanel column styles: an auto-sized column, a fixed 75-pixel column named for
 * buttons and a fixed 3-pixel gutter, the last two built by zGetAbsolute.
 */
using System.Windows.Forms;

namespace Lorrorio.CoreUI.Controls
{
    public static class TLP
    {
        #region ColumnStyle

        public static ColumnStyle AutoSizeColumnStyle()
        {
            return new ColumnStyle(SizeType.AutoSize);
        }

        public static ColumnStyle ButtonColumnStyle()
        {
            return zGetAbsolute(75);
        }

        public static ColumnStyle GutterColumnStyle()
        {
            return zGetAbsolute(3);
        }

        static ColumnStyle zGetAbsolute(int width)
        {
            return new ColumnStyle(SizeType.Absolute, width);
        }
        #endregion

    }
}
