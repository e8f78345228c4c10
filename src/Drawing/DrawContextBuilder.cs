/*
 * Builds every drawing context an entry window needs from a theme, sizing the window to the texts
 * it must show. The constructor caches the theme's four background region rectangles, and all
 * later layout reads them. CreateEntryDrawingContext lays texts out top to bottom in the working
 * area, measuring each with the supplied Graphics. It then grows the background's middle band to
 * fit, shifts the progress bar by the added height and copies each theme button into a button
 * context. Magnification, a percentage, must be set before building for it to enlarge fonts.
 */
using System;
using System.Collections.Generic;
using System.Drawing;
using TeachMe.Application.Themes;
using Button = TeachMe.Application.Themes.Button;

namespace TeachMe.Application.Drawing {
    public class DrawContextBuilder {
        private readonly Theme _theme;
        private readonly Graphics _graphics;

        /// <summary>
        /// Source rectangles inside the theme background image, keyed by region; filled once in the
        /// constructor and only read afterwards.
        /// </summary>
        private readonly Dictionary<RegionType, Rectangle> _backgroundRectangles =
            new Dictionary<RegionType, Rectangle>();

        /// <summary>
        /// Reads the Top, Middle, Bottom and WorkingArea regions once; every later step indexes
        /// this dictionary by those four keys.
        /// </summary>
        public DrawContextBuilder(Theme theme, Graphics graphics) {
            this._theme = theme;
            this._graphics = graphics;
            this._backgroundRectangles.Add(RegionType.Top, this.Theme.Background.GetRegion(RegionType.Top).Rectangle);
            this._backgroundRectangles.Add(RegionType.Middle,
                                           this.Theme.Background.GetRegion(RegionType.Middle).Rectangle);
            this._backgroundRectangles.Add(RegionType.Bottom,
                                           this.Theme.Background.GetRegion(RegionType.Bottom).Rectangle);
            this._backgroundRectangles.Add(RegionType.WorkingArea,
                                           this.Theme.Background.GetRegion(RegionType.WorkingArea).Rectangle);
        }

        public Theme Theme {
            get { return this._theme; }
        }

        /// <summary>
        /// Percentage by which text fonts grow; 0 keeps the theme font object unchanged.
        /// </summary>
        public int Magnification { get; set; }

        /// <summary>
        /// Ceiling division of the extra height by the middle band height, giving how many extra
        /// middle tiles cover it: height 20 and 45 to add give 2 remainder 5, so 3. The middle
        /// height must be nonzero or the division throws.
        /// </summary>
        private int GetNumberOfMultipliers(int heightToAdd) {
            var multipliers = heightToAdd / this._backgroundRectangles[RegionType.Middle].Height;
            if (heightToAdd % this._backgroundRectangles[RegionType.Middle].Height > 0) {
                multipliers++;
            }
            return multipliers;
        }

        /// <summary>
        /// Each text starts where the previous one ended, separated by the theme's vertical
        /// distance; currentTop is advanced by reference inside CreateTextDrawingContext.
        /// </summary>
        public EntryDrawingContext CreateEntryDrawingContext(EntryDescriptor descriptor) {
            var context = new EntryDrawingContext();
            var currentTop = this._backgroundRectangles[RegionType.WorkingArea].Top;
            context.TextDrawingContexts = new Dictionary<EntryTextType, TextDrawingContext>();

            context.TextDrawingContexts.Add(EntryTextType.From,
                                            this.CreateTextDrawingContext(descriptor.From, ref currentTop,
                                                this.Theme.GetText(EntryTextType.From), this.Magnification));
            currentTop += this.Theme.TextsVerticalDistance;
            context.TextDrawingContexts.Add(EntryTextType.To,
                                            this.CreateTextDrawingContext(descriptor.To, ref currentTop,
                                                this.Theme.GetText(EntryTextType.To), this.Magnification));
            // The example is optional; when present it gets RealFrom as highlight text, so the
            // entry's own From word is marked inside the example whichever direction is shown.
            if (!string.IsNullOrEmpty(descriptor.Example)) {
                currentTop += this.Theme.TextsVerticalDistance;
                context.TextDrawingContexts.Add(EntryTextType.Example,
                                                this.CreateTextDrawingContext(descriptor.Example, descriptor.RealFrom,
                                                    ref currentTop, this.Theme.GetText(EntryTextType.Example),
                                                    this.Magnification));
            }
            // Worked case: working area top 30 and height 100, From 20 pixels tall, gap 5, To 30
            // tall and no example end at 85. realHeight is then 55 and heightToAdd is -45, which
            // keeps the middle band at its theme height.
            var realHeight = currentTop - this._backgroundRectangles[RegionType.WorkingArea].Top;
            context.BackgroundDrawingContext =
                this.CreateBackgroundDrawingContext(realHeight - this._backgroundRectangles[RegionType.WorkingArea].Height);

            // Difference between the built bitmap and the theme image; the progress bar moves down
            // by this when aligned to the bottom.
            var addedHeight = context.BackgroundDrawingContext.Image.Height - this.Theme.Background.Image.Height;
            context.ProgressDrawingContext = this.CreateProgress(addedHeight);

            context.ButtonDrawingContexts = new Dictionary<EntryButtonType, ButtonDrawingContext>();
            // One button context per theme button, keyed by type, so two theme buttons of the same
            // type would make Add throw.
            foreach (var button in this.Theme.Buttons) {
                context.ButtonDrawingContexts.Add(button.Type, CreateButtonDrawingContext(button));
            }
            return context;
        }

        /// <summary>
        /// Copies the theme's progress image and fragment boundaries, positions the bar rectangle
        /// and computes Segment, the amount of middle fragment drawn per percent of progress.
        /// </summary>
        private ProgressDrawingContext CreateProgress(int addedHeight) {
            var context = new ProgressDrawingContext();
            context.Image = this.Theme.Progress.Image;
            context.MiddleFragmentStart = this.Theme.Progress.GetRegion(RegionType.Middle).Rectangle.Left;
            context.RightFragmentStart = this.Theme.Progress.GetRegion(RegionType.Right).Rectangle.Left;
            context.Rectangle = this.Theme.Progress.GetRegion(RegionType.ProgressArea).Rectangle;
            context.ExtendMode = this.Theme.Progress.ExtendMode;
            // Bottom alignment first moves the bar by the added height, then falls through to the
            // shared Top handling via goto case.
            switch (this.Theme.Progress.Align) {
                case ProgressAlign.Bottom:
                    context.Rectangle = new Rectangle(context.Rectangle.X, context.Rectangle.Y + addedHeight,
                                                      context.Rectangle.Width, context.Rectangle.Height);
                    context.Rectangle.Offset(0, addedHeight);
                    goto case ProgressAlign.Top;
                case ProgressAlign.Top:
                    var barWidth = context.Rectangle.Width;
                    switch (this.Theme.Progress.ExtendMode) {
                        case ImageExtendMode.Stretch:
                            // Stretch: Segment is pixels of stretched middle per percent; a
                            // 200-pixel bar and a 60-pixel image give 140 / 100 = 1.4.
                            context.Segment = (barWidth - this.Theme.Progress.Image.Width) / 100f;
                            break;
                        case ImageExtendMode.Multiply:
                            // Multiply: Segment is middle tiles per percent; a 200-pixel bar with
                            // 10-pixel ends and a 6-pixel middle leaves 180, that is 30 tiles, so
                            // 0.3.
                            var space =
                                barWidth - this.Theme.Progress.GetRegion(RegionType.Left).Rectangle.Width -
                                this.Theme.Progress.GetRegion(RegionType.Right).Rectangle.Width;
                            context.Segment = (float) space / this.Theme.Progress.GetRegion(RegionType.Middle).Rectangle
                                .Width / 100f;
                            break;
                        default:
                            throw new ArgumentOutOfRangeException();
                    }

                    break;
                default:
                    throw new ArgumentOutOfRangeException();
            }

            return context;
        }

        /// <summary>
        /// Renders a new background bitmap of theme width and top + middle + bottom height, copying
        /// the top and bottom regions unchanged and growing the middle only when heightToAdd is
        /// positive.
        /// </summary>
        private BackgroundDrawingContext CreateBackgroundDrawingContext(int heightToAdd) {
            var actualMiddleHeight = 0;
            // Content that fits keeps the middle band at its theme height; zero or negative values
            // never shrink it.
            if (heightToAdd <= 0) {
                actualMiddleHeight = this._backgroundRectangles[RegionType.Middle].Height;
            }
            else {
                switch (this.Theme.Background.ExtendMode) {
                    case ImageExtendMode.Stretch:
                        // Stretch grows the middle by exactly the missing pixels.
                        actualMiddleHeight = this._backgroundRectangles[RegionType.Middle].Height + heightToAdd;
                        break;
                    case ImageExtendMode.Multiply:
                        // Multiply rounds up to whole tiles: middle 20 and 45 to add give 3 extra
                        // tiles, so 80 pixels, one original tile plus three copies.
                        actualMiddleHeight = this._backgroundRectangles[RegionType.Middle].Height +
                                             this.GetNumberOfMultipliers(heightToAdd)*
                                             this._backgroundRectangles[RegionType.Middle].Height;
                        break;
                    default:
                        throw new ArgumentOutOfRangeException();
                }
            }
            var actualHeight = this._backgroundRectangles[RegionType.Top].Height + actualMiddleHeight +
                               this._backgroundRectangles[RegionType.Bottom].Height;

            var context = new BackgroundDrawingContext();
            // The new bitmap is kept by the context; the Graphics drawing onto it is disposed when
            // the using block ends.
            context.Image = new Bitmap(this.Theme.Background.Image.Width, actualHeight);

            using (var graphics = Graphics.FromImage(context.Image)) {
                var currentTop = 0;

                var topRectangle = new Rectangle(0, currentTop,
                                                 this._backgroundRectangles[RegionType.Top].Width,
                                                 this._backgroundRectangles[RegionType.Top].Height);
                // Each band is copied in pixels from its source rectangle in the theme image to a
                // destination rectangle, and currentTop tracks where the next band starts.
                graphics.DrawImage(this.Theme.Background.Image, topRectangle,
                                   this._backgroundRectangles[RegionType.Top],
                                   GraphicsUnit.Pixel);
                currentTop += this._backgroundRectangles[RegionType.Top].Height;

                if (heightToAdd > 0) {
                    switch (this.Theme.Background.ExtendMode) {
                        case ImageExtendMode.Stretch:
                            //Middle fragment (is variable with)
                            var middleRectangle = new Rectangle(0, currentTop,
                                                                this._backgroundRectangles[RegionType.Middle].Width, actualMiddleHeight);
                            // A destination taller than the source rectangle stretches the middle
                            // region vertically.
                            graphics.DrawImage(this.Theme.Background.Image, middleRectangle,
                                               this._backgroundRectangles[RegionType.Middle],
                                               GraphicsUnit.Pixel);
                            currentTop += actualMiddleHeight;
                            break;
                        case ImageExtendMode.Multiply:
                            // Draws the original tile plus one per multiplier, matching the height
                            // reserved in actualMiddleHeight, so the bottom band lands right after
                            // the last tile.
                            for (var i = 0; i < this.GetNumberOfMultipliers(heightToAdd) + 1; i++) {
                                middleRectangle =
                                    new Rectangle(new Point(0, currentTop),
                                                  this._backgroundRectangles[RegionType.Middle].Size);
                                graphics.DrawImage(this.Theme.Background.Image, middleRectangle,
                                                   this._backgroundRectangles[RegionType.Middle],
                                                   GraphicsUnit.Pixel);
                                currentTop += this._backgroundRectangles[RegionType.Middle].Height;
                            }
                            break;
                        default:
                            throw new ArgumentOutOfRangeException();
                    }
                }
                else {
                    // Same copy as the stretch case but at the original middle height, so no
                    // scaling happens.
                    var middleRectangle =
                        new Rectangle(0, currentTop,
                                      this._backgroundRectangles[RegionType.Middle].Width, actualMiddleHeight);
                    graphics.DrawImage(this.Theme.Background.Image, middleRectangle,
                                       this._backgroundRectangles[RegionType.Middle],
                                       GraphicsUnit.Pixel);
                    currentTop += actualMiddleHeight;
                }
                // The bottom band is placed directly under the middle band and ends at
                // actualHeight.
                var bottomRectangle = new Rectangle(0, currentTop,
                                                    this._backgroundRectangles[RegionType.Bottom].Width,
                                                    this._backgroundRectangles[RegionType.Bottom].Height);
                graphics.DrawImage(this.Theme.Background.Image, bottomRectangle,
                                   this._backgroundRectangles[RegionType.Bottom],
                                   GraphicsUnit.Pixel);
            }

            return context;
        }

        /// <summary>
        /// Copies the four state images and the theme rectangle as they are; the rectangle stays in
        /// the theme's coordinates.
        /// </summary>
        private static ButtonDrawingContext CreateButtonDrawingContext(Button themedButton) {
            var context = new ButtonDrawingContext {
                Normal = themedButton.GetImage(ButtonImageType.Normal),
                Hover = themedButton.GetImage(ButtonImageType.Hover),
                Pressed = themedButton.GetImage(ButtonImageType.Pressed),
                Down = themedButton.GetImage(ButtonImageType.Down),
                Rectangle = themedButton.Rectangle
            };
            return context;
        }

        /// <summary>
        /// Overload for texts without highlighting; passes a null highlight text.
        /// </summary>
        private TextDrawingContext CreateTextDrawingContext(String text, ref Int32 top, Themes.Text themedText,
                                                            Int32 magnification) {
            return this.CreateTextDrawingContext(text, null, ref top, themedText, magnification);
        }

        /// <summary>
        /// Measures the text wrapped to the working area width with the possibly magnified font,
        /// places it at the working area's left edge at the current top, and moves top down by the
        /// measured height.
        /// </summary>
        private TextDrawingContext CreateTextDrawingContext(String text, String highlightText, ref Int32 top,
                                                            Themes.Text themedText, Int32 magnification) {
            // Magnification 0 reuses the theme font; any other value builds a new font.
            var font = magnification == 0 ? themedText.Font : MagnifyFont(themedText.Font, magnification);

            var context = new TextDrawingContext();
            var area = this._graphics.MeasureString(text, font, this._backgroundRectangles[RegionType.WorkingArea].Width);
            context.Rectangle = new Rectangle(this._backgroundRectangles[RegionType.WorkingArea].Left, top,
                                              (Int32) area.Width + 1, (Int32) area.Height);
            context.Brush = new SolidBrush(themedText.Color);
            // Without a theme highlight color the highlight brush uses the inverted text color.
            context.HighlightBrush = themedText.HasHighlightColor
                                         ? new SolidBrush(themedText.HighlightColor)
                                         :
                                             new SolidBrush(this.Invert(themedText.Color));
            context.HighlightText = highlightText;
            context.Font = font;
            context.Text = text;
            // Advances the caller's top by the same truncated height used for the rectangle, so
            // the next text starts just below this one.
            top += (Int32) area.Height;
            return context;
        }

        /// <summary>
        /// Grows the font size by magnification percent and truncates: size 10 at 50 gives 15, size
        /// 9 at 10 gives 9.9 and so 9.
        /// </summary>
        private static Font MagnifyFont(Font font, Int32 magnification) {
            var newSize = (Int32) (font.Size + font.Size/100f*magnification);
            Logging.Debug(typeof (DrawContextBuilder), "Font size after magnification {0}% is '{1}'.", magnification,
                          newSize);
            // Family and style of the theme font are kept; only the size changes.
            return ObjectFactoryWrappers.CreateFont(font.FontFamily, newSize, font.Style);
        }

        /// <summary>
        /// Shifts each color channel by half of the 0 to 255 range with wraparound and keeps alpha:
        /// red 200 becomes 72, and 0 becomes 128.
        /// </summary>
        public Color Invert(Color input) {
            return Color.FromArgb(input.A, (input.R + 128)%0x100, (input.G + 128)%0x100, (input.B + 128)%0x100);
        }
    }
}
