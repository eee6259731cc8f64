/*
 * Models one chevron-shaped step button in a wizard navigation strip: it holds a step and a style,
 * computes its geometry, paints itself into a supplied Graphics and answers hit tests. InitLayout
 * derives the client rectangle from Location and the placement width, then derives the text area
 * and the six-point outline from that rectangle. Draw and ContainsPoint both read those cached
 * results, so any change to location, width or step must be followed by InitLayout. The step's
 * Changed event and the Location setter call it automatically; the PlacementWidth setter does not.
 */
using System;
using System.Linq;
using System.Drawing;
using System.Drawing.Drawing2D;
using System.Windows.Forms;

namespace Lorrorio.CoreUI.Wizards
{
    class NavStepButton
    {
        /// <summary>
        /// Set by the owning strip while the cursor is over this button; it only changes the colors
        /// picked on the next Draw and does not repaint by itself.
        /// </summary>
        bool mMouseHover;
        NavStep mStep;
        Point mLocation;
        Rectangle mClientRectangle;
        Rectangle mMainRect;
        NavStepStyle mStyle;
        PointF[] mPolygonPoints;
        /// <summary>
        /// Width requested by the strip, not counting the diagonal tip that InitLayout adds on the
        /// right.
        /// </summary>
        int mPlacementWidth;

        internal NavStepButton(NavStep step, NavStepStyle style)
        {
            mStep = step;
            mStyle = style;
            // Geometry is rebuilt whenever the step reports a change, because its name and its
            // first or last status feed the layout.
            mStep.Changed += MStep_Changed;
            InitLayout();
        }

        #region Event Handlers

        void MStep_Changed(object sender, EventArgs e)
        {
            InitLayout();
        }
        #endregion

        #region Layout

        internal void InitLayout()
        {
            Size textSize = TextRenderer.MeasureText(mStep.Name, mStyle.ButtonFont);
            // Height is twice the text line height, so it is always even and the modulo term below
            // adds nothing; a 13 px line gives height 26 and diagonal 26/2 - 1 = 12.
            int height = textSize.Height * 2;
            int diagonal = (height / 2) - 1 + (height % 2);
            // Every step except the last gets an extra diagonal's width on the right for its arrow
            // tip; the last one ends flat.
            Rectangle placement = new Rectangle(mLocation.X, mLocation.Y, mPlacementWidth + (mStep.IsLastLocal ? 0 : diagonal), height);
            mClientRectangle = placement;
            // Order matters: zzMainRect and zzPolygonPoints both read the mClientRectangle
            // assigned just above.
            mMainRect = zzMainRect();
            mPolygonPoints = zzPolygonPoints();
        }

        #endregion

        #region Drawing

        /// <summary>
        /// Fill first, then bevel lines, then text, so the text stays on top.
        /// </summary>
        internal void Draw(Graphics graphicsBuffer)
        {
            
            zzDrawPolygon(graphicsBuffer);
            zzDraw3dLines(graphicsBuffer);
            zzDrawText(graphicsBuffer);
        }

        /// <summary>
        /// Disabled wins over selected, and selected wins over plain enabled; hover then swaps the
        /// two gradient colors so the shading runs the other way.
        /// </summary>
        NavColorGradient zzGetColors()
        {
            NavColorGradient colorGradient;
            if (mStep.IsEnabled == false)
            {
                colorGradient = mStyle.DisabledColors;
            } 
            else if (mStep.IsAnySelected)
            {
                colorGradient = mStyle.SelectedColors;
            }
            else
            {
                colorGradient = mStyle.EnabledColors;
            }
            if (mMouseHover)
            {
                colorGradient = new NavColorGradient(colorGradient.Color2, colorGradient.Color1);
            }
            return colorGradient;
        }

        void zzDrawPolygon(Graphics graphicsBuffer)
        {
            NavColorGradient colors = zzGetColors();
            // The 90 degree angle makes the gradient run vertically across the client rectangle.
            using (LinearGradientBrush g = new LinearGradientBrush(mClientRectangle, colors.Color1, colors.Color2, 90f))
                graphicsBuffer.FillPolygon(g, mPolygonPoints);
        }

        void zzDrawText(Graphics graphicsBuffer)
        {
            Font boldFont = new Font(mStyle.ButtonFont, FontStyle.Bold);
            // Measured with the bold font actually used for drawing, so the centering below
            // matches the rendered text.
            SizeF textBounds = TextRenderer.MeasureText(mStep.Name, boldFont);
            // Centers the text in mMainRect, the part not taken by the left notch or right tip,
            // then lifts it 2 px.
            PointF textLocation = new PointF(
                mMainRect.X + ((mMainRect.Width / 2) - (textBounds.Width/2f)),
                mMainRect.Top + ((mMainRect.Height / 2) - (textBounds.Height / 2f))-2f);
            // A gray copy offset one pixel right and down acts as a drop shadow behind the colored
            // text drawn next.
            graphicsBuffer.DrawString(mStep.Name, boldFont, Brushes.Gray, new PointF(textLocation.X+1, textLocation.Y+1));
            using (SolidBrush textBrush = new SolidBrush(mStyle.ButtonFontColor))
                graphicsBuffer.DrawString(mStep.Name, boldFont, textBrush, textLocation);
        }

        /// <summary>
        /// Draws a bevel: light lines along the top and left edge or notch, dark lines along the
        /// bottom and right edge or tip; the -1 and -2 offsets keep lines on the rectangle's last
        /// row and column of pixels.
        /// </summary>
        void zzDraw3dLines(Graphics graphicsBuffer)
        {
            int diagonal = zzDiagonalLength();
            Pen penLight = new Pen(mStyle.Light3DColor);
            Pen penMediumDark = new Pen(mStyle.MediumDark3DColor);
            Pen penMediumLight = new Pen(mStyle.MediumLight3DColor);
            Pen penDark = new Pen(mStyle.Dark3DColor);
            bool isLast = mStep.IsLastLocal;
            //Medium Light Diagonal
            if (!mStep.IsFirst)
            {
                // Upper edge of the left notch, drawn only for steps that have a notch.
                graphicsBuffer.DrawLine(
                    penMediumLight,
                    new Point(mClientRectangle.Left, mClientRectangle.Top),
                    new Point(mClientRectangle.Left + diagonal, mClientRectangle.Top + diagonal));
            }
            //Medium Dark Diagonal
            if (!isLast)
            {
                // Upper edge of the right tip, present on every step but the last.
                graphicsBuffer.DrawLine(
                    penMediumDark,
                    new Point(mClientRectangle.Right - diagonal - 1, mClientRectangle.Top),
                    new Point(mClientRectangle.Right - 1, mClientRectangle.Top + diagonal));
            }
            //Dark Rectangle
            if (isLast)
            {
                graphicsBuffer.DrawLine(
                    penDark,
                    new Point(mClientRectangle.Left, mClientRectangle.Bottom - 1),
                    new Point(mClientRectangle.Right - 1, mClientRectangle.Bottom - 1));
                graphicsBuffer.DrawLine(
                    penDark,
                    new Point(mClientRectangle.Right - 1, mClientRectangle.Top),
                    new Point(mClientRectangle.Right - 1, mClientRectangle.Bottom - 1));
            }
            else
            {
                // Bottom edge stops where the tip begins; the next line draws the tip's lower edge
                // rising toward its point.
                graphicsBuffer.DrawLine(
                    penDark,
                    new Point(mClientRectangle.Left, mClientRectangle.Bottom - 1),
                    new Point(mClientRectangle.Right - diagonal - 1, mClientRectangle.Bottom - 1));
                graphicsBuffer.DrawLine(
                    penDark,
                    new Point(mClientRectangle.Right - diagonal - 1, mClientRectangle.Bottom - 1),
                    new Point(mClientRectangle.Right - 2, mClientRectangle.Bottom - diagonal));
            }

            //Light Rectangle
            if (isLast)
            {
                graphicsBuffer.DrawLine(
                    penLight,
                    new Point(mClientRectangle.Left, mClientRectangle.Top),
                    new Point(mClientRectangle.Right - 1, mClientRectangle.Top));
            }
            else
            {
                graphicsBuffer.DrawLine(
                    penLight,
                    new Point(mClientRectangle.Left, mClientRectangle.Top),
                    new Point(mClientRectangle.Right - diagonal - 1, mClientRectangle.Top));
            }
            //Light Diagonal
            if (mStep.IsFirst)
            {
                graphicsBuffer.DrawLine(
                    penLight,
                    new Point(mClientRectangle.Left, mClientRectangle.Top),
                    new Point(mClientRectangle.Left, mClientRectangle.Bottom - 1));
            }
            else
            {
                // Lower edge of the left notch, from the bottom-left corner up toward its inner
                // point.
                graphicsBuffer.DrawLine(
                    penLight,
                    new Point(mClientRectangle.Left, mClientRectangle.Bottom - 1),
                    new Point(mClientRectangle.Left + diagonal - 1, mClientRectangle.Bottom - diagonal));
            }


        }

        int zzDiagonalLength()
        {
            // Same formula as in InitLayout, applied to the stored height so bevel lines match the
            // layout.
            return (mClientRectangle.Height / 2) - 1 + (mClientRectangle.Height % 2);
        }

        Rectangle zzMainRect()
        {
            int diagonal = zzDiagonalLength();
            // Excludes the notch unless first and the tip unless last; a middle step 200 px wide
            // with diagonal 12 gets X shifted by 12 and width 176.
            Rectangle r = new Rectangle(
                mClientRectangle.Left + (mStep.IsFirst ? 0 : diagonal),
                mClientRectangle.Top,
                mClientRectangle.Width - (mStep.IsLastLocal ? 0 : diagonal) - (mStep.IsFirst ? 0 : diagonal),
                mClientRectangle.Height);
            return r;
        }

        PointF[] zzPolygonPoints()
        {
            // Integer division happens before the float conversion; a 26 px height gives 13, one
            // more than the bevel diagonal.
            float halfHeight = (mClientRectangle.Height / 2);
            // Points go clockwise: top-left, top where the tip starts, tip point at mid height,
            // bottom where the tip starts, bottom-left, then the notch point; a middle step at
            // (0,0) sized 200x26 gives (0,0),(187,0),(200,13),(187,26),(0,26),(13,13).
            PointF[] points = new PointF[6];
            points[0] = new PointF(mClientRectangle.Left, mClientRectangle.Top);
            if (mStep.IsLastLocal)
            {
                points[1] = new PointF(mClientRectangle.Right, mClientRectangle.Top);
            }
            else
            {
                points[1] = new PointF(mClientRectangle.Right - halfHeight, mClientRectangle.Top);
            }
            points[2] = new PointF(mClientRectangle.Right, mClientRectangle.Top + halfHeight);
            points[3] = new PointF(points[1].X, mClientRectangle.Bottom);
            points[4] = new PointF(points[0].X, points[3].Y);
            if (mStep.IsFirst)
            {
                points[5] = new PointF(mClientRectangle.Left, points[2].Y);
            }
            else
            {
                points[5] = new PointF(mClientRectangle.Left + halfHeight, points[2].Y);
            }

            return points;
        }
        #endregion

        #region ContainsPoint

        //http://en.wikipedia.org/wiki/Point_in_polygon
        public bool ContainsPoint(int X, int Y)
        {
            // Even-odd ray casting: counts how many outline edges cross the horizontal line
            // through the point to its left.
            bool isInPoly = false;
            Point testPoint = new Point(X, Y);
            int i = 0;
            // j trails i, so each pass tests the edge from vertex j to vertex i, starting with the
            // closing edge from the last vertex to the first.
            int j = mPolygonPoints.Count() - 1;
            for (i = 0; i < mPolygonPoints.Count(); i++)
            {
                // True only when the edge straddles the test row, one end strictly above and the
                // other at or below, so the two Y values differ and the division below is never by
                // zero.
                if (mPolygonPoints[i].Y < testPoint.Y && mPolygonPoints[j].Y >= testPoint.Y
                      || mPolygonPoints[j].Y < testPoint.Y && mPolygonPoints[i].Y >= testPoint.Y )
                {
                    // X where the edge crosses row Y; each crossing left of the point flips the
                    // flag, and an odd count means inside.
                    if (mPolygonPoints[i].X + (testPoint.Y - mPolygonPoints[i].Y) / (mPolygonPoints[j].Y - mPolygonPoints[i].Y) * (mPolygonPoints[j].X - mPolygonPoints[i].X) < testPoint.X)
                    {
                        isInPoly = !isInPoly;
                    }
                }
                j = i;
            }
            return isInPoly;
        }
        #endregion

        #region Properties

        internal bool MouseHover
        {
            get
            {
                return mMouseHover;
            }
            set
            {
                mMouseHover = value;
            }
        }

        internal NavStep Step { get { return mStep; } }

        internal Rectangle ClientRectangle
        {
            get
            {
                return mClientRectangle;
            }
        }

        internal Point Location
        {
            get
            {
                return mLocation;
            }
            set
            {
                // Setting the location rebuilds all geometry at once.
                mLocation = value;
                this.InitLayout();
            }
        }

        /// <summary>
        /// The getter returns the full client width, which after InitLayout includes the tip
        /// diagonal, so it can differ from the value last set.
        /// </summary>
        internal int PlacementWidth
        {
            get
            {
                return mClientRectangle.Width;
            }
            set
            {
                mPlacementWidth = value;
                // Only the width is patched here; the text area and outline stay as they were
                // until InitLayout runs, which zzLayoutButton calls right after.
                mClientRectangle.Width = value;
            }
        }

        internal int Diagonal
        {
            get
            {
                // Same diagonal formula as zzDiagonalLength.
                return (mClientRectangle.Height / 2) - 1 + (mClientRectangle.Height % 2);
            }
        }

        internal int MinimumPlacementWidth
        {
            get
            {
                // Text width plus padding on both sides, plus room for the left notch unless
                // first: 60 px text with 5 px padding gives 70, or 82 for a later step with a 12
                // px diagonal. The right tip is left out because InitLayout adds it beyond the
                // placement width.
                Size textSize = TextRenderer.MeasureText(mStep.Name, mStyle.ButtonFont);
                int width = textSize.Width + (2 * mStyle.ButtonTextPadding);
                int height = textSize.Height * 2;
                int diagonal = (height / 2) - 1 + (height % 2);
                //Room for triangle cutouts
                if (!mStep.IsFirst)
                {
                    width += diagonal;
                }
                return width;
            }
        }
        #endregion
    }
}
