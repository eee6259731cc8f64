using System.Drawing;
using System.Windows.Forms;
using Lorrorio.Core.Utility;

namespace Lorrorio.CoreUI.UserControls
{
	/// <summary>
	/// Encapsulates all styling for ProgressBars in the Standard template.
	/// </summary>
	public class StandardProgressBar : ProgressBar
	{
		#region Public Properties


		public string CustomProgressText {get;set;} = string.Empty;


		#endregion Public Properties




		#region Constructors


		public StandardProgressBar()
		{
			MarqueeAnimationSpeed = 30;
			// UserPaint routes all drawing through OnPaint, and AllPaintingInWmPaint skips the
			// separate background erase, which reduces flicker; without UserPaint the override
			// would never draw the bar.
			SetStyle(ControlStyles.UserPaint | ControlStyles.AllPaintingInWmPaint, true);
		}


		#endregion



		#region Public Properties


		/// <summary>
		/// Gets or sets whether progress text should be drawn, and if so what content it should
		/// contain.
		/// </summary>
		public ProgressTextType ProgressTextType { get; set; }


		#endregion Public Properties




		#region Private Properties


		/// <summary>
		/// Returns the text that should be drawn.
		/// </summary>
		private string ProgressText
		{
			get
			{
				// Evaluated on every paint, so changes to Value, Maximum or CustomProgressText
				// show up on the next repaint.
				switch (ProgressTextType)
				{
					case ProgressTextType.None:
						return string.Empty;

					case ProgressTextType.Ordinal:
						return $"{Value} of {Maximum}";

					case ProgressTextType.Percentage:
						// Scales the fraction to a percentage with no rounding, so 1 of 3 renders
						// as a long repeating decimal followed by the percent sign.
						return $"{PercentComplete * 100d}%";

					case ProgressTextType.Custom:
						return CustomProgressText;

					default:
						// Any value outside the four known members fails loudly here rather than
						// drawing nothing, which makes an unmapped enum member visible on first
						// paint.
						throw new Core.UnrecognizedIdentifierException(Str.ParamList("ProgressTextType", ProgressTextType));
				}
			}
		}

		/// <summary>
		/// Integer division is avoided by the cast; with Value 3 and Maximum 4 this gives 0.75. A
		/// Maximum of zero yields infinity or NaN instead of throwing.
		/// </summary>
		private double PercentComplete => (double)Value / Maximum;


		#endregion Private Properties




		#region Protected Event Handlers


		protected override void OnPaint(PaintEventArgs e)
		{
			/////////////////
			/// We use a custom paint method in order to eliminate the annoying blue border. It's
			/// possible that we could remove such a border with some unknown clever style settings,
			/// but we're not advanced enough in .NET's UI model to know what that might be, so we
			/// reimplement the painting under the hood via this event handler. Normally we wouldn't
			/// need to touch the dimensions of the outer bar itself (i.e. painting a progress
			/// indicator), but because we're getting rid of the border we're doing it and then
			/// compensating with some magic numbers on the progress portion itself, which is
			/// admittedly annoying and will need to be maintained if the sizing/arrangement ever
			/// changes in this control.

			/////////////////
			/// Setup

			var hostRectangle	= ClientRectangle;
			var hostGraphics	= e.Graphics;

			/////////////////
			/// Draw

			DrawBar(hostGraphics, hostRectangle);
			// Text is drawn after the bar so it sits on top of the filled chunks rather than being
			// covered by them.
			DrawText(hostGraphics, hostRectangle);
		}


		#endregion Protected Event Handlers




		#region Private Methods


		/// <summary>
		/// Paints the bar (the part that's outlined like an empty progress bar). No border.
		/// </summary>
		private void DrawBar(Graphics graphics, Rectangle rectangle)
		{
			/////////////////
			/// An ordinary ProgressBarRenderer call. There are two implementations of this method,
			/// one accepting theme settings and another use default theme coloring. We're using the
			/// default one here.

			ProgressBarRenderer.DrawHorizontalBar(graphics, rectangle);

			
			//////////////
			/// Early exit; no progress to draw

			if (Value <= 0)
			{
				// A zero or negative Value leaves only the empty outline, so no chunk rectangle
				// with zero or negative width is passed to the renderer.
				return;
			}


			//////////////
			/// This slightly confusing looking code is performing some maths to reduce the 'outer
			/// bar' (e.g. the outline edge) to the correct size for the 'inner bar'. It's not
			/// complex so we're not going to go into too much detail, but the high-level is that we're
			/// reducing the dimensions of our background rectangle (the outer bar) by 1px in each
			/// dimension, which lets us draw our progress bar (the inner bar, that portion that
			/// stripes from left-to-right as the progress completes) 1px larger than the wrapping
			/// outer bar would otherwise put it (which has the unfortunate consequence of 'growing
			/// outside' the actual outer bar things, as it were). That's patched over by this.

			rectangle.Inflate(new Size(-1, -1));


			/////////////
			/// This also slightly confusing snippet takes the total width of the bar, and the total
			/// amount the progress is filled, and then divides that to generate a number of pixels to
			/// draw the inner bar (the filled-in portion that indicates progress as it makes progress)
			/// as.

			var progressPixels	= (int)(PercentComplete * rectangle.Width);
			// The fill starts at the inset origin, so its left edge lines up with the shrunken
			// outer rectangle rather than the control edge.
			var progressBar		= new Rectangle(rectangle.X, rectangle.Y, progressPixels, rectangle.Height);


			/////////////
			/// Finally, draw the progress bar via its stylistic settings.

			ProgressBarRenderer.DrawHorizontalChunks(graphics, progressBar);
		}


		/// <summary>
		/// Draws the string contents of the progress bar, as determined by the ProgressTextType.
		/// </summary>
		/// <param name="graphics">Gets the graphics object from the OnPaint event handler.</param>
		/// <param name="rectangle">Gets the ClientRectangle from the progress bar.</param>
		private void DrawText(Graphics graphics, Rectangle rectangle)
		{
			/////////////////
			/// The logic here is to generate a font ([sic]) with the 'Size' parameter of the
			/// configured type, use Graphics to measure the string to get its
			/// rendered length, then use the size of the drawn string to pick a starting point
			/// within the containing control to center the text as much as possible. It works well
			/// enough. If there are sizing problems with the text length in different scenarios it
			/// might be worth looking at giving StandardProgressBar  a Font property of its own and
			/// using that.

			var font				= new Font(FontFamily.GenericSansSerif, 8);
			// The same ProgressText is read again when drawing, so measurement and output always
			// use one text type.
			var progressTextSize	= graphics.MeasureString(ProgressText, font);

			// Centring uses integer halves of the client size; for a 100x20 bar and a 40x12 string
			// the text starts at 30,4.
			var textLocation = new Point((int)((rectangle.Width  / 2) - (progressTextSize.Width  / 2)),
			                             (int)((rectangle.Height / 2) - (progressTextSize.Height / 2)));

			graphics.DrawString(ProgressText, font, Brushes.Black, textLocation);
		}


		#endregion Private Methods

	}
}
