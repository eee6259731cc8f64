/*
 * Implements a splitter that resizes one column of its parent's column styles as it is dragged.
 * Setting ResizeColumnIndex picks that column and switches it to absolute sizing, so it must be
 * set before any drag. A mouse press records the column's current width. Each move adds the
 * horizontal offset from OldPosition to that width and hands the total to Adjust, which leads to
 * SetSize writing the column width.
 */
using System.Drawing;
using System.Windows.Forms;
using System.Drawing.Drawing2D;
using Lorrorio.Core;

namespace Lorrorio.CoreUI.UserControls
{
    public class ucVerticalSplitter : ucSplitter
    {
        protected int mStartWidth = 0;
        private int mResizeColumnIndex = 0;

        public ucVerticalSplitter() : base()
        {
            this.Cursor = Cursors.SizeWE;
            this.Angle  = LinearGradientMode.Horizontal;
        }

        protected override void OnMouseDown(MouseEventArgs e)
        {
            base.OnMouseDown(e);
            this.mStartWidth = (int)this.ResizeColumn.Width;
        }

        private ColumnStyle ResizeColumn { get; set; } 

        public int ResizeColumnIndex
        {
            set
            {
                this.mResizeColumnIndex = value;
                this.ResizeColumn = base.Parent.ColumnStyles[this.mResizeColumnIndex];
                this.ResizeColumn.SizeType = SizeType.Absolute;
            }
        }

        protected override void MoveSplitterToNewPosition(Point newPosition)
        {
            int delta = newPosition.X - this.OldPosition.X;

            // When the resized column lies to the right of the splitter, dragging right must
            // shrink it. For example, a start width of 200 and a 30-pixel move right gives 170.
            if (this.mResizeColumnIndex > base.Parent.GetColumn(this))
            {
                delta *= -1;
            }
            if (this.ResizeColumn == null)
            {
                return;
            }
            
            Adjust(this.mStartWidth + delta);
        }

        protected override void SetSize(int size)
        {
            this.ResizeColumn.Width = size;
        }
    }
}
