/*
 * Lays out and paints a tree of wizard-step rows and finds which row lies under a point. The
 * constructor fixes each node's Location and Size once, from measured text height, and builds
 * child nodes recursively, stacking each child below the previous one's whole subtree. Draw paints
 * a node's own row (background, symbol, label) when that row is shown, then recurses into the
 * children. GetNodeAtLocation walks the same tree for hit testing. Hover is only read here, by the
 * drawing and style code.
 */
using System.Drawing;
using System.Drawing.Drawing2D;
using System.Windows.Forms;
using System.Collections.Generic;

namespace Lorrorio.CoreUI.Wizards {

	/// <summary>
	/// A parent step either gets its own header row with its children indented by one row height
	/// (mShowParentNode), or gets no row at all so that its children sit flush at its location,
	/// each one enclosed.
	/// </summary>
	internal class NavStepTreeNode {
		internal Point Location;
		internal Size Size;
		internal bool Hover = false;

		private NavStepStyle mStyle;
		private bool mShowParentNode;
		/// <summary>
		/// When true, the node's shape gets a solid fill, a row gradient and a light gray outline;
		/// children of a shown parent get false.
		/// </summary>
		private bool mEncloseNode = true;
		private List<NavStepTreeNode> mSubNodes = new List<NavStepTreeNode>();


		//*** CONTRUCTORS ***
		internal NavStepTreeNode(
				NavStep step,
				NavStepStyle style,
				Point location,
				int width,
				bool encloseNode,
				bool showParentNode = false) {
			Step = step;
			mStyle = style;
			Location = location;
			mEncloseNode = encloseNode;
			mShowParentNode = showParentNode;

			// A node has a row of its own only when it is shown as a parent or has no sub-steps.
			// For example, a hidden parent with two leaf children of height 20 ends up with
			// Size.Height 40.
			var height = (mShowParentNode || step.SubSteps == null) ? zzNodeHeight() : 0;

			if(step.SubSteps != null) {
				// Children start below the header row when it is shown, otherwise at the parent's
				// own location.
				var subNodeLocation =
					mShowParentNode ? new Point(location.X, location.Y + zzNodeHeight()) : location;
				
				var subStep = step.SubSteps.FirstSibling;
				while(subStep != null) {
					// Under a shown parent, each child moves right by the parent's row height and
					// is narrowed by the same amount, so the right edges stay aligned.
					var subNode = mShowParentNode ?
						new NavStepTreeNode(
							subStep,
							mStyle,
							new Point(location.X + zzNodeHeight(), subNodeLocation.Y),
							width - zzNodeHeight(),
							false,
							mShowParentNode) :
						new NavStepTreeNode(subStep, mStyle, subNodeLocation, width, true, mShowParentNode);

					mSubNodes.Add(subNode);
					// The next sibling goes below this child's full subtree height, not just its
					// row.
					subNodeLocation = new Point(subNodeLocation.X, subNodeLocation.Y + subNode.Size.Height);
					height = height + subNode.Size.Height;
					subStep = subStep.NextSibling;
				}
			}
			Size = new Size(width, height);
		}


		//*** PUBLIC PROPERTIES ***
		internal NavStep Step {get;}


		//*** PUBLIC METHODS ***
		internal void Draw(Graphics graphicsBuffer) {
			if(mShowParentNode || Step.IsLeaf) {
				zzDrawBackground(graphicsBuffer);
				zzDrawSymbol(graphicsBuffer);
				zzDrawText(graphicsBuffer);
			}
			zzDrawSubNodes(graphicsBuffer);
		}

		//*** SUB-PROCEDURES ***
		private void zzDrawBackground(Graphics graphicsBuffer) {
			// The order matters: the whole shape is filled first, then the row gradient, then the
			// outline last so nothing covers it.
			if(mEncloseNode) {
				var shape = zzShapeOfNode();
				using(var fill = new SolidBrush(mStyle.TreeNodeColors.Color2)) graphicsBuffer.FillPolygon(fill, shape);
			}

			// Enclosed nodes always get the gradient; other nodes get it only while hovered and
			// not selected.
			if((Hover && !Step.IsSelected) || mEncloseNode) {
				var nodeColors = zzNodeGradient();
				var nodeGradientRegion = zzRegionOfGradient();
				using(var brush = new LinearGradientBrush(nodeGradientRegion, nodeColors.Color1, nodeColors.Color2, 90))
					graphicsBuffer.FillRectangle(brush, nodeGradientRegion);
			}

			if(mEncloseNode) {
				graphicsBuffer.DrawPolygon(Pens.LightGray, zzShapeOfNode());
			}
		}
		private void zzDrawSymbol(Graphics graphicsBuffer) {
			var symbolRectangle = zzRegionOfSymbol();
			var symbolShape = zzShapeOfSymbol();
			var symbolColors = zzSymbolGradient();
			Brush symbolBrush;
			Pen symbolPen;

			// A selected step gets a highlight circle and a white symbol; otherwise the symbol
			// gradient follows the step's enabled state.
			if(Step.IsSelected) {
				zzDrawCircle(graphicsBuffer, symbolRectangle);
				symbolBrush = Brushes.White;
				symbolPen = Pens.White;
			} else {
				symbolPen = new Pen(symbolColors.Color1);
				var brush = new LinearGradientBrush(symbolRectangle, symbolColors.Color1, symbolColors.Color2, 90);
				symbolBrush = brush;
			}
			
			graphicsBuffer.FillPolygon(symbolBrush, symbolShape);
			graphicsBuffer.DrawPolygon(symbolPen, symbolShape);
		}
		private void zzDrawText(Graphics graphicsBuffer) {
			// The selected step's name uses a bold italic variant of the button font.
			var font = Step.IsSelected ?
				new Font(mStyle.ButtonFont, FontStyle.Bold | FontStyle.Italic) : mStyle.ButtonFont;

			TextRenderer.DrawText(
				graphicsBuffer,
				Step.Name,
				font,
				zzRegionOfTextLabel(),
				Color.Black,
				TextFormatFlags.VerticalCenter
			);
		}
		private void zzDrawSubNodes(Graphics graphicsBuffer) {
			foreach(var subNode in mSubNodes) subNode.Draw(graphicsBuffer);
		}

		//Draws a highlight circle for selected items:
		private void zzDrawCircle(Graphics graphicsBuffer, RectangleF symbolRect) {
			var circlePath = new GraphicsPath();
			// The path is one pixel larger on each side of the filled ellipse, so the 2-pixel
			// outline surrounds the fill. A 16x16 symbol at (10,10) gives an 18x18 path at (9,9).
			var circleRect = new RectangleF(symbolRect.X - 1, symbolRect.Y - 1, symbolRect.Width + 2, symbolRect.Height + 2);
			circlePath.AddEllipse(circleRect);

			var brush = new PathGradientBrush(circlePath);
			brush.CenterColor = mStyle.SelectedColors.Color2;
			brush.SurroundColors = new Color[] { mStyle.SelectedColors.Color1 };

			graphicsBuffer.FillEllipse(brush, symbolRect);
			using(var pen = new Pen(mStyle.SelectedColors.Color1, 2.0f)) graphicsBuffer.DrawPath(pen, circlePath);
		}


		//*** SHAPES ***
		private PointF[] zzShapeOfSymbol() {
			// Any step with sub-steps gets the parent symbol, whether or not it is selected.
			if(Step.SubSteps != null) return zzShapeOfParentSymbol();
			if(Step.IsSelected) return zzShapeOfSelectedSymbol();
			return zzShapeOfEnabledSymbol();
		}
		/// <summary>
		/// A downward triangle, side wide and side/2 tall, using integer division. Size.Height
		/// equals the row height here because only steps without sub-steps reach this. With height
		/// 24 and padding 6, side is 18 and the points are (X+3,Y+8), (X+12,Y+17) and (X+21,Y+8).
		/// </summary>
		private PointF[] zzShapeOfEnabledSymbol() {
			var symbolShape = new PointF[4];
			var symbolSide = Size.Height - mStyle.ButtonTextPadding;
			symbolShape[0] = new PointF(
				Location.X + Size.Height / 2 - symbolSide / 2,
				Location.Y + Size.Height / 2 - symbolSide / 4);

			symbolShape[1] = new PointF(symbolShape[0].X + symbolSide / 2, symbolShape[0].Y + symbolSide / 2);
			symbolShape[2] = new PointF(symbolShape[0].X + symbolSide, symbolShape[0].Y);
			symbolShape[3] = new PointF(symbolShape[0].X, symbolShape[0].Y);

			return symbolShape;
		}
		/// <summary>
		/// A right-pointing triangle, side tall. With height 24 and padding 6, side is 24-6-3=15
		/// and the points are (X+9,Y+5), (X+16,Y+12) and (X+9,Y+20).
		/// </summary>
		private PointF[] zzShapeOfSelectedSymbol() {
			var symbolShape = new PointF[4];
			var symbolSide = Size.Height - mStyle.ButtonTextPadding - mStyle.ButtonTextPadding / 2;
			symbolShape[0] = new PointF(
				Location.X + Size.Height / 2 - symbolSide / 4,
				Location.Y + Size.Height / 2 - symbolSide / 2);

			symbolShape[1] = new PointF(symbolShape[0].X + symbolSide / 2, symbolShape[0].Y + symbolSide / 2);
			symbolShape[2] = new PointF(symbolShape[0].X, symbolShape[0].Y + symbolSide);
			symbolShape[3] = new PointF(symbolShape[0].X, symbolShape[0].Y);

			return symbolShape;
		}
		/// <summary>
		/// A right triangle with its right angle at bottom-right. Its legs are side/√2, so the
		/// diagonal hypotenuse equals side; for a text height of 18 each leg is about 12.73.
		/// </summary>
		private PointF[] zzShapeOfParentSymbol() {
			var symbolShape = new PointF[4];
			var rectHeight = TextRenderer.MeasureText(Step.Name, mStyle.ButtonFont).Height + mStyle.ButtonTextPadding;
			float symbolSide = rectHeight - mStyle.ButtonTextPadding;
			var symbolSideOnHypt = (float)System.Math.Sqrt((symbolSide * symbolSide / 2.0f));

			symbolShape[0] = new PointF(
				Location.X + (rectHeight / 2) + (symbolSideOnHypt / 2f),
				Location.Y + (rectHeight / 2) - (symbolSideOnHypt / 2f));
			symbolShape[1] = new PointF(symbolShape[0].X, symbolShape[0].Y + symbolSideOnHypt);
			symbolShape[2] = new PointF(symbolShape[0].X - symbolSideOnHypt, symbolShape[1].Y);
			symbolShape[3] = new PointF(symbolShape[0].X, symbolShape[0].Y);

			return symbolShape;
		}
		private PointF[] zzShapeOfNode() {
			if(Step.SubSteps == null) return zzShapeOfLeafNode();
			return zzShapeOfParentNode();
		}
		/// <summary>
		/// The polygon is closed explicitly by repeating the first point.
		/// </summary>
		private PointF[] zzShapeOfLeafNode() {
			var nodeShape = new PointF[5];
			nodeShape[0] = Location;
			nodeShape[1] = new PointF(nodeShape[0].X + Size.Width, nodeShape[0].Y);
			nodeShape[2] = new PointF(nodeShape[1].X, nodeShape[0].Y + Size.Height);
			nodeShape[3] = new PointF(nodeShape[0].X, nodeShape[2].Y);
			nodeShape[4] = nodeShape[0];
			return nodeShape;
		}
		/// <summary>
		/// The outline runs along the full-width header, down the right edge, back along the bottom
		/// to the indent, up to the header's bottom edge and left. This leaves out the left strip
		/// below the header.
		/// </summary>
		private PointF[] zzShapeOfParentNode() {
			var nodeShape = new PointF[7];

			var nodeHeight = zzNodeHeight();

			nodeShape[0] = Location;
			nodeShape[1] = new PointF(nodeShape[0].X + Size.Width, nodeShape[0].Y);
			nodeShape[2] = new PointF(nodeShape[1].X, nodeShape[0].Y + Size.Height);
			nodeShape[3] = new PointF(nodeShape[0].X + nodeHeight, nodeShape[2].Y);
			nodeShape[4] = new PointF(nodeShape[3].X, nodeShape[0].Y + nodeHeight);
			nodeShape[5] = new PointF(nodeShape[0].X, nodeShape[4].Y);
			nodeShape[6] = nodeShape[0];
			return nodeShape;
		}

		//*** REGIONS ***
		private Rectangle zzRegionOfGradient() {
			// The area is inset one pixel inside the row, so the gray border stays visible. Its
			// height is one row, not the whole subtree.
			return new Rectangle(Location.X + 1, Location.Y + 1, Size.Width - 2, zzNodeHeight() - 2);
		}
		private RectangleF zzRegionOfSymbol() {
			// A square with the text height as its side, centred in the row's leftmost row-height
			// square.
			var symbolHeight = zzTextHeight();
			var symbolSize = new SizeF(symbolHeight, symbolHeight);
			return new RectangleF(
				new PointF(
					Location.X + zzNodeHeight() / 2 - symbolSize.Width / 2,
					Location.Y + zzNodeHeight() / 2 - symbolSize.Height / 2),
				symbolSize);
		}
		private Rectangle zzRegionOfTextLabel () {
			// The label starts after a row-height square that is kept free for the symbol.
			int labelHeight = TextRenderer.MeasureText(Step.Name, mStyle.ButtonFont).Height + mStyle.ButtonTextPadding;
			return new Rectangle(
				Location.X + labelHeight,
				Location.Y,
				Size.Width - labelHeight,
				labelHeight);
		}

		//*** GEOMETRY PROPERTIES ***
		private int zzNodeHeight() {
			// The text is measured again on every call.
			return TextRenderer.MeasureText(Step.Name, mStyle.ButtonFont).Height + mStyle.ButtonTextPadding;
		}
		private int zzTextHeight() {
			return TextRenderer.MeasureText(Step.Name, mStyle.ButtonFont).Height;
		}

		//*** STYLE PROPERTIES ***
		private NavColorGradient zzSymbolGradient() {
			// Selection takes priority over the enabled state.
			if(Step.IsSelected) return mStyle.SelectedColors;
			if(Step.IsEnabled) return mStyle.EnabledColors;
			return mStyle.DisabledColors;
		}
		private NavColorGradient zzNodeGradient() {
			// The colours are inverted only for hovered steps that are enabled and not selected.
			if(Hover && Step.IsEnabled && !Step.IsSelected) return mStyle.TreeNodeColors.Invert();
			return mStyle.TreeNodeColors;
		}

		//*** FIND ***
		internal NavStepTreeNode GetNodeAtLocation(int x, int y) {
			// Hit testing uses only the row's gradient area, so the one-pixel border and a
			// parent's left strip never match; the node's own row, when drawn, is tested before
			// its children and the first match wins.
			if((mShowParentNode || Step.IsLeaf) && zzRegionOfGradient().Contains(x, y)) return this;
			foreach(var node in mSubNodes) {
				var hoverNode = node.GetNodeAtLocation(x, y);
				if(hoverNode != null) return hoverNode;
			}
			return null;
		}

	}
}
