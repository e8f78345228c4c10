/*
 * Panel that paints a caption on a vertical gradient stripe 20 pixels high, inset 4 pixels from
 * the top and sides, with the text at x 10 and centred on the stripe. Resizing repaints the panel,
 * so the stripe follows its width.
 */
using System.Drawing;
using System.Drawing.Drawing2D;
using System.Windows.Forms;
using System.ComponentModel;

namespace TeachMe.Application.Controls {
	public class CaptionGroup : Panel
	{
		#region Fields

		private const int TextIndent = 10;
		private const int StripeIndent = 4;
		private const int StripeHeight = 20;
		private Brush _textBrush;

		#endregion

		#region Properties

		[Localizable(true)]
		public string Caption { get; set; }

		protected override void OnResize(System.EventArgs eventargs)
		{
			Invalidate();
			base.OnResize(eventargs);
		} // OnResize

		public Color From { get; set; } // From

		public Color To { get; set; } // To

		/// <summary>
		/// Write-only; each set replaces the brush and disposes the old one.
		/// </summary>
		public Color Text {
			set {
				if (_textBrush != null)
					_textBrush.Dispose();
				_textBrush = new SolidBrush(value);
			} // set
		} // Text

		protected override void OnPaint(PaintEventArgs e)
		{
			var textSize = e.Graphics.MeasureString(Caption, Font);
			// Example: a width of 200 gives a stripe at (4, 4) sized 192×20, and text 14 pixels
			// high is drawn at y = 4 + 10 − 7 = 7.
			Rectangle rect = new Rectangle(StripeIndent, StripeIndent, Width - 2 * StripeIndent, StripeHeight);
			// A panel too narrow for the stripe gets none.
			if (rect.Width > 0)
				using (Brush sb = new LinearGradientBrush(rect, From, To, LinearGradientMode.Vertical))
					e.Graphics.FillRectangle(sb, StripeIndent, StripeIndent, Width - 2 * StripeIndent, StripeHeight);
			e.Graphics.DrawString(Caption, Font, _textBrush, TextIndent, StripeIndent + StripeHeight / 2 - (int)textSize.Height / 2);
			base.OnPaint(e);
		} // OnPaint

		protected override void Dispose(bool disposing)
		{
			if (disposing)
				_textBrush.Dispose();
			base.Dispose(disposing);
		} // Dispose

		#endregion

		#region Constructors

		public CaptionGroup()
		{
			// Double buffering, with all painting done in WM_PAINT, avoids separate background
			// erases that flicker during resizes.
			SetStyle(ControlStyles.UserPaint | ControlStyles.AllPaintingInWmPaint | ControlStyles.DoubleBuffer, true);

			From = Color.LightYellow;
			To = Color.Transparent;
			// Sets the text brush, which both OnPaint and Dispose use.
			Text = Color.Black;
		} // CaptionGroup
		#endregion

	} // CaptionGroup
}
