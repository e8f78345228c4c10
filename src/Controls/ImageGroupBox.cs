/*
 * Draws a group-box-like panel by hand. The caption sits at the top left, vertically centred on an
 * etched horizontal line that runs from the end of the caption to near the right edge. An optional
 * image is drawn below the line at its natural size. All positions come from the fixed pixel
 * offsets declared at the top of the class.
 */
using System.ComponentModel;
using System.Drawing;
using System.Windows.Forms;

namespace TeachMe.Application.Controls
{
    public class ImageGroupBox : Panel
    {
        private const int LineLeft = 4;
        /// <summary>
        /// The y coordinate of the etched line; the caption is centred on it.
        /// </summary>
        private const int LineTop = 10;
        private const int ImageLeft = 4;
        private const int ImageTop = 18;
        private const int TextLeft = 10;

        public ImageGroupBox()
        {
            // User painting with double buffering lets OnPaint draw everything without flicker.
            SetStyle(ControlStyles.UserPaint | ControlStyles.AllPaintingInWmPaint | ControlStyles.DoubleBuffer, true);
        }

        [Bindable(true)]
        public Image Image { get; set; }

        [Localizable(true)]
        public string Caption { get; set; }

        protected override void OnPaint(PaintEventArgs e)
        {
            var textSize = e.Graphics.MeasureString(Caption, Font);
            // Subtracting half the measured text height centres the caption on the line at y = 10.
            e.Graphics.DrawString(Caption, Font, SystemBrushes.ControlText, TextLeft, LineTop - (int)textSize.Height / 2);

            // The line starts after the caption's measured width, plus a 4-pixel gap from
            // LineLeft, and ends as far from the right edge.
            DrawTopLine(e.Graphics, TextLeft + (int)textSize.Width, Width - 8 - TextLeft - (int)textSize.Width);

            if (Image != null)
            {
                // The image is drawn unscaled at its own width and height, so a large image can
                // run past the panel's bounds.
                e.Graphics.DrawImage(Image, new Rectangle(ImageLeft, ImageTop, Image.Width, Image.Height));
            }

            base.OnPaint(e);
        }

        private static void DrawTopLine(Graphics graphics, int left, int width)
        {
            // A gray line with a white line one pixel below it produces the etched look.
            graphics.DrawLine(Pens.Gray, LineLeft + left, LineTop, LineLeft + left + width, LineTop);
            graphics.DrawLine(Pens.White, LineLeft + left, LineTop + 1, LineLeft + left + width, LineTop + 1);
        }
    }
}
