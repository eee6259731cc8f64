/*
 * Draws a horizontal strip of step buttons for a NavSteps sequence, with an instruction box below
 * that points at the hovered or selected step and shows its description. Painting is
 * double-buffered: each paint clears a back buffer from the BufferedGraphicsContext, re-lays out
 * the buttons to the current width, draws them and the box, then renders to the screen; OnResize
 * reallocates that buffer at the new size. InitializeSteps must run first to attach the NavSteps
 * events and build one button per sibling step. Mouse movement hit-tests the button outlines to
 * track hover, and a click on an enabled step makes it current.
 */
using System;
using System.Collections.Generic;
using System.ComponentModel;
using Lorrorio.Core;
using System.Windows.Forms;
using System.Linq;
using System.Drawing;
using System.Drawing.Drawing2D;
using Lorrorio.Core.Utility;

namespace Lorrorio.CoreUI.Wizards
{
    public class ucNavStepStrip : UserControl
    {
        /// <summary>
        /// Depth in pixels of the triangular pointer that joins the instruction box to its button.
        /// </summary>
        const int INSTRUCTION_POINTER_HEIGHT = 15;
        /// <summary>
        /// Named null marker meaning no back buffer is allocated.
        /// </summary>
        const BufferedGraphics NO_MANAGED_BACK_BUFFER = null;
        NavSteps mSteps;
        List<NavStepButton> mButtons = new List<NavStepButton>();
        /// <summary>
        /// Button under the cursor, or null when there is none.
        /// </summary>
        NavStepButton mHoverButton;
        BufferedGraphicsContext mGraphicManager;
        BufferedGraphics mManagedBackBuffer = NO_MANAGED_BACK_BUFFER;
        NavStepStyle mStyle = NavStepStyle.Default;
        System.Windows.Forms.Control mStatusControl;
        IContainer components = null;
        ToolTip mToolTip = new ToolTip();
        bool mAutoExpand = true;
        /// <summary>
        /// Updated by each zzLayoutButtons and returned by the MinimumSize override.
        /// </summary>
        Size mMinimumSize = new Size(0, 0);

        public ucNavStepStrip()
        {
            this.Disposed += BannerNavStrip_Disposed;
            // All painting goes through OnPaint, with background painting suppressed below and a
            // full repaint on every resize, which avoids flicker with the back buffer.
            this.SetStyle(ControlStyles.AllPaintingInWmPaint, true);
            this.SetStyle(ControlStyles.UserPaint, true);
            this.SetStyle(ControlStyles.ResizeRedraw, true);
            mGraphicManager = new BufferedGraphicsContext();
            // Allocate reuses the context's buffer only for sizes within MaximumBuffer, so the
            // limit is kept one pixel larger than the control.
            mGraphicManager.MaximumBuffer = new Size(this.Width + 1, this.Height + 1);
            using (Graphics targetGraphics = this.CreateGraphics())
            {
                mManagedBackBuffer = mGraphicManager.Allocate(targetGraphics, this.ClientRectangle);
            }
            // Antialiasing smooths the slanted button and pointer edges.
            mManagedBackBuffer.Graphics.SmoothingMode = SmoothingMode.AntiAlias;
            InitializeComponent();
            zzInitToolTip();
        }

        #region Initialization

        void zzInitToolTip()
        {
            // Balloon tooltip for descriptions too long for the box; zzDrawInstructionBox turns it
            // on only when the text overflows.
            mToolTip = new ToolTip();
            mToolTip.IsBalloon = true;
            mToolTip.UseAnimation = true;
            mToolTip.UseFading = true;
            mToolTip.ToolTipIcon = ToolTipIcon.Info;
            mToolTip.AutoPopDelay = 15000;
        }

        void BannerNavStrip_Disposed(object sender, EventArgs e)
        {
            if (mManagedBackBuffer != null)
            {
                mManagedBackBuffer.Dispose();
            }
        }

        public void InitializeSteps(NavSteps steps)
        {
            // Compares references so handlers are attached once per NavSteps instance; passing the
            // same instance again only rebuilds and lays out the buttons.
            if ((object)steps != (object)mSteps)
            {
                Log.Trace("steps", NavSteps.GetName(steps));
                mSteps = steps;
                mSteps.OnNavigate += OnNavigateHandler;
                mSteps.OnStepChanged += OnStepChangedHandler;
                mSteps.OnStepsChanged += OnStepsChangedHandler;
            }
            zzAddButtons();
            zzLayoutButtons();
        }

        void zzAddButtons()
        {
            // A fresh list replaces the old one, so buttons from an earlier set of steps are
            // dropped rather than duplicated.
            mButtons = new List<NavStepButton>();
            // Walks from FirstSibling through NextSibling until null, adding one button per step
            // in order.
            for (NavStep s = mSteps.FirstSibling; (s!=null); s = s.NextSibling)
            {
                zzAddButton(s); 
            }
        }

        public void zzAddButton(NavStep step)
        {
            NavStepButton button = new NavStepButton(step,mStyle);
            mButtons.Add(button);
        }

        /// <summary>
        /// Places a button one diagonal left of the previous button's right edge, so the previous
        /// tip sits in this button's notch; the first button starts at the padding, and Y is always
        /// the padding.
        /// </summary>
        Point zzButtonLocation(NavStepButton previousButton)
        {
            Point location = default(Point);
            if (previousButton == null)
            {
                location.X = mStyle.ControlPadding;
            }
            else
            {
                location.X = previousButton.ClientRectangle.Right - previousButton.Diagonal;

            }
            location.Y = mStyle.ControlPadding;
            return location;
        }
        #endregion

        #region Handlers

        void OnNavigateHandler(object sender, NavStepEventArgs e)
        {
            Log.TraceConsumeEvent(this.Name, NavSteps.GetName(mSteps), "OnNavigate", NavStep.GetName(e.CurrentStep));
            // Refresh repaints at once, and the paint reads the new selection state.
            this.Refresh();
        }

        void OnStepsChangedHandler(object sender, EventArgs e)
        {
            Log.TraceConsumeEvent(this.Name, NavSteps.GetName(mSteps), "OnStepsChanged");
            // The steps themselves changed, so the buttons are rebuilt; layout follows during the
            // repaint.
            zzAddButtons();
            this.Refresh();
        }

        void OnStepChangedHandler(object sender, NavStepEventArgs e)
        {
            Log.TraceConsumeEvent(this.Name, NavSteps.GetName(mSteps), "OnStepChanged", NavStep.GetName(e.CurrentStep));
            this.Refresh();
        }
        #endregion

        #region Properties

        public NavStepStyle Style { get { return mStyle; } }

        /// <summary>
        /// Returns the size computed by the last button layout rather than the base property's
        /// stored value.
        /// </summary>
        public override Size MinimumSize { get { return mMinimumSize; } }

        public bool AutoExpand
        {
            get
            {
                return mAutoExpand;
            }
            set
            {
                mAutoExpand = value;
                // The repaint reruns the layout with or without stretching.
                this.Refresh();
            }
        }

        public System.Windows.Forms.Control StatusControl
        {
            get
            {
                return mStatusControl;
            }
            set
            {
                mStatusControl = value;
                if (mStatusControl != null)
                {
                    // The instruction box is drawn only while the status control is hidden, so
                    // each visibility change triggers a repaint.
                    mStatusControl.Parent = this;
                    mStatusControl.VisibleChanged += MStatusControl_VisibleChanged;
                }
                this.Refresh();
            }
        }

        void MStatusControl_VisibleChanged(object sender, EventArgs e)
        {
            this.Refresh();
        }

        void zzPlaceStatusControl()
        {
            if (mStatusControl == null)
            {
                return;
            }
            // Spans the width inside the padding and is two instruction-font lines tall plus text
            // padding, anchored to the bottom; a 605x122 client with 5 px padding, 13 px lines and
            // 4 px text padding gives 595x34 at (5, 83).
            mStatusControl.Size = new Size(
                this.ClientRectangle.Width - (2 * mStyle.ControlPadding), 
                (2 * TextRenderer.MeasureText("X", mStyle.InstructionFont).Height) + (2 * mStyle.InstructionTextPadding));
            mStatusControl.Location = new Point(
                mStyle.ControlPadding,
                this.ClientRectangle.Height - mStatusControl.Height - mStyle.ControlPadding);
        }
        #endregion

        #region Mouse Handlers

        protected override void OnMouseMove(MouseEventArgs e)
        {
            NavStepButton button = zzGetButtonAtLocation(e.X, e.Y);
            // Returns early while the cursor stays over the same button or over none, so ordinary
            // movement does not repaint.
            if ((object)mHoverButton == (object)button)
            {
                return;
            }
            // Clears the flag on whatever was emphasized: the hovered button, or else the selected
            // one.
            NavStepButton prev = zzEmphasisButton();
            if (prev != null)
            {
                prev.MouseHover = false;
            }
            mHoverButton = button;
            if (mHoverButton != null)
            {
                mHoverButton.MouseHover = true;
            }
            this.Refresh();
        }

        protected override void OnMouseLeave(EventArgs e)
        {
            if (mHoverButton == null)
            {
                return;
            }
            mHoverButton.MouseHover = false;
            mHoverButton = null;
            this.Refresh();
        }

        protected override void OnMouseClick(MouseEventArgs e)
        {
            Log.TraceConsumeEvent(this.Name, "OnMouseClick");
            NavStepButton button = zzGetButtonAtLocation(e.X, e.Y);
            // Clicks outside every button or on a disabled step do nothing.
            if (button?.Step?.IsEnabled == true)
            {
                mSteps.Current = button.Step;
            }
        }
        #endregion

        #region Drawing

        /// <summary>
        /// Left empty because OnPaint clears and fills the whole buffer; default background
        /// painting would flicker.
        /// </summary>
        protected override void OnPaintBackground(PaintEventArgs e)
        {
            //Suppress Default
        }

        protected override void OnPaint(PaintEventArgs e)
        {
            try
            {
                // Order: clear, lay out to the current width, draw buttons in list order, draw the
                // instruction box, then copy the buffer to the screen.
                mManagedBackBuffer.Graphics.Clear(SystemColors.Window);
                zzLayoutButtons();
                foreach(NavStepButton button in mButtons)
                {
                    button.Draw(mManagedBackBuffer.Graphics);
                }
                zzDrawInstructionBox(mManagedBackBuffer.Graphics);
                mManagedBackBuffer.Render(e.Graphics);
            }
            catch (Exception ex)
            {
                // Any drawing exception goes to Messaging.DeveloperAlert instead of escaping the
                // paint handler.
                Messaging.DeveloperAlert(ex);
            }
        }

        void zzLayoutButtons()
        {
            if (mButtons.Count == 0)
            {
                return;
            }
            int minContentWidth = 0;
            foreach (NavStepButton button in mButtons)
            {
                minContentWidth += button.MinimumPlacementWidth;
            }
            int maxContentWidth = this.ClientRectangle.Width - (2 * mStyle.ControlPadding);
            int currentLocationLeft = mStyle.ControlPadding;
            // Available width over the sum of minimum widths: 595 px available and minimums 70,
            // 82, 82 (234) give about 2.54, so with AutoExpand the widths become 178, 209 and 209.
            // A ratio below 1 shrinks buttons below their minimum.
            float ratio = (float)maxContentWidth/ (float)minContentWidth;
            bool isLast;
            for(int i=0; i<mButtons.Count; i++)
            {
                isLast  = (i==mButtons.Count-1);
                zzLayoutButton(mButtons[i], ratio, isLast, ref currentLocationLeft);
            }
            // Minimum width is the unstretched button total plus padding on both sides.
            mMinimumSize = new Size(minContentWidth + (2*mStyle.ControlPadding), zzCalcMinHeight());
        }

        void zzLayoutButton(NavStepButton button, float ratio, bool isLast, ref int left)
        {
            // The Location setter runs InitLayout with the old width; the call at the end repeats
            // it with the new width.
            button.Location = new Point(left, mStyle.ControlPadding);
            if (mAutoExpand)
            {
                button.PlacementWidth = zzProportionateWidth(button.MinimumPlacementWidth, ratio);
            }
            else
            {
                button.PlacementWidth = button.MinimumPlacementWidth;
            }
            // Advances by the placement width only, not the tip diagonal InitLayout adds, so each
            // tip lies in the next button's notch.
            left = left + (button.PlacementWidth);
            button.InitLayout();
        }

        int zzProportionateWidth(int normalWidth, float ratio)
        {
            // Convert.ToInt32 rounds to the nearest integer, ties to even, so the stretched total
            // can differ from the available width by a few pixels.
            return Convert.ToInt32(normalWidth * ratio);
        }

        NavStepButton zzEmphasisButton()
        {
            if (mHoverButton != null)
            {
                return mHoverButton;
            }
            return zzSelectedButton();
        }

        void zzDrawInstructionBox(Graphics graphicsBuffer)
        {
            // Skipped while a visible status control occupies the area; otherwise it needs a
            // button to anchor the pointer and a step to supply the text.
            if (mStatusControl != null)
            {
                if (mStatusControl.Visible)
                {
                    return;
                }
            }
            NavStepButton button = zzEmphasisButton();
            if (button == null)
            {
                return;
            }
            // Without hover the step comes from zzSelectedStepEx, which checks IsSelected, while
            // the button fallback checks IsAnySelected.
            NavStep step = zzEmphasisStep();
            if (step == null)
            {
                return;
            }
            Rectangle bounds = zzInstructionBoxGradientRect();
            PointF[] shape = zzInstructionBoxShape(button);
            LinearGradientBrush gradientBrush = new LinearGradientBrush(
                bounds,
                mStyle.InstructionBoxColors.Color1,
                mStyle.InstructionBoxColors.Color2,
                45f);
            // Fill, then outline; the shape's last point repeats the first, so DrawLines closes
            // the outline.
            graphicsBuffer.FillPolygon(gradientBrush, shape);
            Pen p = new Pen(Color.Gray);
            graphicsBuffer.DrawLines(p, shape);
            p.Dispose();
            gradientBrush.Dispose();
            Rectangle textBounds = zzInstructionBoxTextRect(button);
            string instructionText = step.Description;
            TextRenderer.DrawText(graphicsBuffer, instructionText, mStyle.InstructionFont, textBounds, Color.Black, TextFormatFlags.EndEllipsis | TextFormatFlags.TextBoxControl | TextFormatFlags.VerticalCenter| TextFormatFlags.WordBreak);
            // Measures the wrapped text at the box width; if it is taller than the box, the drawn
            // text was cut with an ellipsis, so the full description goes into the tooltip.
            if (TextRenderer.MeasureText(instructionText, mStyle.InstructionFont, textBounds.Size, TextFormatFlags.WordBreak).Height > textBounds.Height)
            {
                mToolTip.Active = true;
                mToolTip.ToolTipTitle = step.Name;
                mToolTip.SetToolTip(this, step.Description);
            }
            else
            {
                mToolTip.Active = false;
            }
        }

        NavStep zzEmphasisStep()
        {
            if (mHoverButton != null)
            {
                return mHoverButton.Step;
            }
            return zzSelectedStepEx(mSteps);
        }

        NavStep zzSelectedStepEx(NavSteps steps)
        {
            // Walks from First through Next and returns the first selected step, or null if none
            // is selected.
            for(NavStep step=steps.First; step!=null; step=step.Next)
            {
                if (step.IsSelected)
                {
                    return step;
                }
            }
            return null;
        }

        Rectangle zzInstructionBoxGradientRect()
        {
            int topOfButton = mStyle.ControlPadding;
            if (mButtons.Count != 0)
            {
                // Starts the gradient 5 px above the first button's bottom, where the pointer
                // begins.
                topOfButton = mButtons.First().ClientRectangle.Bottom - 5;
            }
            return new Rectangle(
                mStyle.ControlPadding, 
                topOfButton,
                this.Width-(2*mStyle.ControlPadding),
                this.Height - topOfButton - mStyle.ControlPadding);
        }

        PointF[] zzInstructionBoxShape(NavStepButton selectedButton)
        {
            // Outline: from the button's bottom center, 5 px up so it meets the button, 15 px
            // down-right to the box top, across to the right edge with 2 px chamfered corners,
            // down, along the bottom, up the left side, back along the top to 30 px left of
            // points[1], and closing at the start, which centers the pointer under the button.
            PointF[] points = new PointF[12];
            points[0] = new PointF(
                selectedButton.ClientRectangle.Left + (selectedButton.ClientRectangle.Width / 2),
                selectedButton.ClientRectangle.Bottom - 5);
            points[1] = new PointF(points[0].X + INSTRUCTION_POINTER_HEIGHT, points[0].Y + INSTRUCTION_POINTER_HEIGHT);
            points[2] = new PointF(this.ClientRectangle.Width - mStyle.ControlPadding - 2, points[1].Y);
            points[3] = new PointF(this.ClientRectangle.Width - mStyle.ControlPadding, points[2].Y + 2);
            points[4] = new PointF(points[3].X, this.ClientRectangle.Height - mStyle.ControlPadding - 2);
            points[5] = new PointF(points[2].X, points[4].Y+2);
            points[6] = new PointF(mStyle.ControlPadding + 2, points[5].Y);
            points[7] = new PointF(points[6].X-2, points[4].Y);
            points[8] = new PointF(points[7].X, points[3].Y);
            points[9] = new PointF(points[6].X, points[2].Y);
            points[10] = new PointF(points[1].X-30, points[1].Y);
            points[11] = points[0];
            return points;
        }

        Rectangle zzInstructionBoxTextRect(NavStepButton selectedButton)
        {
            Rectangle bounds = default(Rectangle);
            // Inset by control and text padding on each side; the height is what remains below the
            // button, and Y anchors the rectangle to the bottom, one pixel up.
            bounds.Width = this.ClientRectangle.Width - (2*mStyle.ControlPadding) - (2 * mStyle.InstructionTextPadding);
            bounds.Height = this.ClientRectangle.Height - selectedButton.ClientRectangle.Bottom - (2*mStyle.ControlPadding) - (2 * mStyle.InstructionTextPadding);
            bounds.X = mStyle.ControlPadding + mStyle.InstructionTextPadding;
            bounds.Y = this.ClientRectangle.Height - bounds.Height - mStyle.ControlPadding - mStyle.InstructionTextPadding - 1;
            return bounds;
        }
        #endregion

        #region Resize

        protected override void OnResize(EventArgs e)
        {
            // The old buffer has the old size, so it is replaced; layout and the status control
            // then follow the new size before the repaint.
            if (mManagedBackBuffer != null)
            {
                mManagedBackBuffer.Dispose();
            }
            mGraphicManager.MaximumBuffer = new Size(this.Width + 1, this.Height + 1);
            using (Graphics targetGraphics = this.CreateGraphics())
            {
                mManagedBackBuffer = mGraphicManager.Allocate(targetGraphics, this.ClientRectangle);
            }
            zzLayoutButtons();
            zzPlaceStatusControl();
            this.Refresh();
        }
        #endregion

        #region Helpers

        NavStepButton zzSelectedButton()
        {
            // First button whose step reports IsAnySelected, or null.
            foreach(NavStepButton button in mButtons)
            {
                if (button.Step.IsAnySelected)
                {
                    return button;
                }
            }
            return null;
        }

        NavStepButton zzGetButtonAtLocation(int X, int Y)
        {
            // First button in list order whose outline contains the point, or null.
            foreach (NavStepButton button in mButtons)
            {
                if (button.ContainsPoint(X, Y))
                {
                    return button;
                }
            }
            return null;
        }

        int zzCalcMinHeight()
        {
            // Button row of two button-font lines, as in InitLayout, plus padding above, below and
            // between, plus an instruction area of two lines and its padding; 5 px padding, 13 px
            // lines and 4 px text padding give 10+26+5+8+26 = 75.
            return 
                (2 * mStyle.ControlPadding)
                + (2 * TextRenderer.MeasureText("X", mStyle.ButtonFont).Height)
                + mStyle.ControlPadding
                + (2 * mStyle.InstructionTextPadding)
                + (2 * TextRenderer.MeasureText("X", mStyle.InstructionFont).Height);
        }

        #endregion

        #region Cleanup

        protected override void Dispose(bool disposing)
        {
            // Managed resources, the back buffer, its context and any designer components, are
            // released only on an explicit dispose.
            if (disposing)
            {
                if (mManagedBackBuffer != null)
                {
                    mManagedBackBuffer.Dispose();
                }
                if (mGraphicManager != null)
                {
                    mGraphicManager.Dispose();
                }
                if (components != null)
                {
                    components.Dispose();
                }
            }
            base.Dispose(disposing);
        }
        #endregion

        #region Component Designer generated code

        /// <summary> 
        /// Required method for Designer support - do not modify 
        /// the contents of this method with the code editor.
        /// </summary>
        private void InitializeComponent()
        {
            this.SuspendLayout();
            // 
            // ucNavStepStrip
            // 
            this.AutoScaleDimensions = new System.Drawing.SizeF(6F, 13F);
            this.AutoScaleMode = System.Windows.Forms.AutoScaleMode.Font;
            this.BackColor = System.Drawing.SystemColors.Window;
            this.MinimumSize = new System.Drawing.Size(30, 79);
            this.Name = "ucNavStepStrip";
            this.Size = new System.Drawing.Size(605, 122);
            this.ResumeLayout(false);

        }

        #endregion

    }
}
