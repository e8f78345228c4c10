/*
 * Draws a horizontal progress bar from one image split into left, middle and right fragments at
 * MiddleFragmentStart and RightFragmentStart. The left fragment is drawn at the bar's origin, the
 * middle fragment is stretched or repeated in proportion to progress times Segment, and the right
 * fragment is appended after it. The image's height and width are read once and cached.
 */
using System;
using System.Drawing;

namespace TeachMe.Application.Drawing {
    public class ProgressDrawingContext {
        /// <summary>
        /// -1 marks a value not yet read; once cached it is kept even if Image is replaced.
        /// </summary>
        private Int32 _cachedHeight = -1;
        private Int32 _cachedWidth = -1;

        public Image Image { get; set; }
        public Rectangle Rectangle { get; set; }
        public Int32 MiddleFragmentStart { get; set; }
        public Int32 RightFragmentStart { get; set; }
        public Single Segment { get; set; }
        public ImageExtendMode ExtendMode { get; set; }

        private Int32 GetHeight() {
            if (this._cachedHeight < 0) {
                this._cachedHeight = this.Image.Height;
            }
            return this._cachedHeight;
        }

        private Int32 GetWidth() {
            if (this._cachedWidth < 0) {
                this._cachedWidth = this.Image.Width;
            }
            return this._cachedWidth;
        }

        /// <summary>
        /// The left fragment runs from image x 0 up to MiddleFragmentStart.
        /// </summary>
        private Int32 LeftFragmentWidth {
            get { return this.MiddleFragmentStart; }
        }

        private Int32 MiddleFragmentWidth {
            get { return this.RightFragmentStart - this.MiddleFragmentStart; }
        }

        private Int32 RightFragmentWidth {
            get { return this.Image.Width - this.RightFragmentStart; }
        }

        /// <summary>
        /// progress is treated as a percentage through Segment: with Segment 1.4 and progress 50
        /// the stretched middle is 70 pixels wide, and with Segment 0.3 and progress 50, 15 middle
        /// tiles are drawn.
        /// </summary>
        public void Draw(Graphics graphics, Int32 progress) {
            var destination = new Rectangle(this.Rectangle.X, this.Rectangle.Y, LeftFragmentWidth,
                                            GetHeight());
            var source = new Rectangle(0, 0, LeftFragmentWidth, GetHeight());
            graphics.DrawImage(this.Image, destination, source, GraphicsUnit.Pixel);

            var left = destination.Right;
            source = new Rectangle(this.MiddleFragmentStart, 0, MiddleFragmentWidth, GetHeight());
            switch (this.ExtendMode) {
                case ImageExtendMode.Stretch:
                    destination = new Rectangle(left, this.Rectangle.Y, (Int32) (this.Segment*progress),
                                                GetHeight());
                    graphics.DrawImage(this.Image, destination, source, GraphicsUnit.Pixel);
                    left = destination.Right;
                    break;
                case ImageExtendMode.Multiply:
                    // The tile count is truncated, so the bar grows in whole tiles; at 0 no middle
                    // fragment is drawn.
                    for (var i = 0; i < (Int32) (this.Segment*progress); i++) {
                        destination = new Rectangle(left, this.Rectangle.Y, this.MiddleFragmentWidth,
                                                    GetHeight());
                        graphics.DrawImage(this.Image, destination, source, GraphicsUnit.Pixel);
                        left += MiddleFragmentWidth;
                    }
                    break;
                default:
                    throw new ArgumentOutOfRangeException();
            }
            // left now points just past the last middle pixel drawn, so the right end follows the
            // middle without a gap.
            destination = new Rectangle(left, this.Rectangle.Y, RightFragmentWidth, GetHeight());
            source = new Rectangle(RightFragmentStart, 0, GetWidth() - RightFragmentStart, GetHeight());
            graphics.DrawImage(this.Image, destination, source, GraphicsUnit.Pixel);
        }
    }
}
