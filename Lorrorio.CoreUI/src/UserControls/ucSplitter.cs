/*
 * An abstract splitter bar that paints a gradient highlight under the mouse and leaves the
 * resizing to subclasses. On mouse down it captures the mouse and records the screen cursor
 * position in OldPosition. While captured, each move passes the current screen cursor position to
 * MoveSplitterToNewPosition. Subclasses can then call Adjust, which passes a size to SetSize only
 * if it lies within Minimum and Maximum.
 */
using System.Drawing;
using System.Drawing.Drawing2D;
using System.Windows.Forms;

namespace Lorrorio.CoreUI.UserControls
{
    public abstract partial class ucSplitter : UserControl
    {
        private enum MouseState
        {
            MouseGone,
            MouseDown,
            MouseHover,
            MouseUp
        }

        protected Point OldPosition;

        #region Construction/Destruction

        public ucSplitter()
        {
            InitializeComponent();
            InitGradientColors();
        }

        #endregion Construction/Destruction

        #region Properties

        /// <summary>
        /// These are the edge and centre colours of the highlight painted while hovering or
        /// dragging.
        /// </summary>
        public Color GradientStart { get; set; }
        public Color GradientEnd { get; set; }

        private void InitGradientColors()
        {
            GradientStart = Color.White;
            GradientEnd = Color.Snow;
        }

        /// <summary>
        /// Only subclasses can set the gradient direction. Until they do, it is the enum's zero
        /// value.
        /// </summary>
        protected LinearGradientMode Angle
        {
            private get;
            set;
        }

        protected TableLayoutPanel Parent
        {
            // The hard cast throws InvalidCastException if the splitter sits in any container
            // other than a TableLayoutPanel.
            get { return (TableLayoutPanel) base.Parent; }
        }

        public int Minimum { get; set; }
        public int Maximum { get; set; }

        #endregion Properties

        #region Event-Handlers

        /// <summary>
        /// Sizes out of range are dropped, not clamped. With Minimum 50 and Maximum 300, Adjust(40)
        /// does nothing and Adjust(120) calls SetSize(120). Both bounds start at 0, so they must be
        /// set first.
        /// </summary>
        protected void Adjust(int newSize)
        {
            if (newSize < Minimum) return;
            if (newSize > Maximum) return;

            SetSize(newSize);
        }

        protected override void OnMouseDown(MouseEventArgs e)
        {
            base.OnMouseDown(e);
            OldPosition = Cursor.Position;
            // Capture keeps move events coming after the cursor leaves the bar, and OnMouseMove
            // uses it as the dragging flag.
            Capture = true;
        }

        protected override void OnMouseMove(MouseEventArgs e)
        {
            base.OnMouseMove(e);

            if (!Capture) return;
            MoveSplitterToNewPosition(Cursor.Position);
            UpdateUI(MouseState.MouseDown);
        }

        protected override void OnMouseUp(MouseEventArgs e)
        {
            // The bar is flattened before capture is released.
            UpdateUI(MouseState.MouseUp);
            base.OnMouseUp(e);
            Capture = false;
        }

        protected override void OnMouseEnter(System.EventArgs e)
        {
            UpdateUI(MouseState.MouseHover);
            base.OnMouseEnter(e);
        }

        protected override void OnMouseHover(System.EventArgs e)
        {
            UpdateUI(MouseState.MouseHover);
            base.OnMouseHover(e);
        }

        protected override void OnMouseLeave(System.EventArgs e)
        {
            UpdateUI(MouseState.MouseGone);
            base.OnMouseLeave(e);
        }

        #endregion Event handlers

        #region Methods

        private void UpdateUI(MouseState mouseState)
        {
            // In the gone and up states both colours stay at BackColor, so the bar is filled flat.
            var baseColor = BackColor;
            var hiliteColor = BackColor;
            ColorBlend myBlend = null;

            switch (mouseState)
            {
                case MouseState.MouseGone:
                case MouseState.MouseUp:
                    break;
                case MouseState.MouseDown:
                case MouseState.MouseHover:
                    baseColor = GradientStart;
                    hiliteColor = GradientEnd;
                    // The three stops give edge, centre, edge: GradientEnd at the midpoint and
                    // GradientStart at both ends.
                    myBlend = new ColorBlend(3);
                    myBlend.Colors = new[] {baseColor, hiliteColor, baseColor};
                    myBlend.Positions = new float[] {0f, 0.5f, 1f};
                    break;
            }

            var bounds = new Rectangle(0, 0, Width, Height);

            var brush = new LinearGradientBrush(bounds, baseColor, hiliteColor, Angle);
            if (myBlend != null) brush.InterpolationColors = myBlend;

            // Drawing through CreateGraphics is not kept, so the next normal repaint covers it
            // with BackColor.
            using (var graphics = CreateGraphics())
            {
                graphics.FillRectangle(brush, bounds);
            }
        }

        protected abstract void SetSize(int size);

        protected abstract void MoveSplitterToNewPosition(Point newPosition);

        #endregion Methods
    }
}
