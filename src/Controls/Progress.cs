/*
 * Draws a row of text steps inside a rounded, filled frame with chevrons between them, and shows
 * pressed steps in bold. Every appearance property calls Invalidate, so a change is repainted.
 * OnPaint uses the overall width from CalculateWidth(out, out) to size the frame and the per-item
 * CalculateWidth(idx) to move along the row. Painting is skipped until there are items and both
 * the pen width and the radius are positive.
 */
using System;
using System.Collections.Generic;
using System.Drawing;
using System.Drawing.Drawing2D;
using System.Windows.Forms;
using System.Xml.Serialization;

namespace TeachMe.Application.Controls
{
    public class Progress : Panel
    {
        public Progress()
        {
            SetStyle(ControlStyles.UserPaint | ControlStyles.AllPaintingInWmPaint | ControlStyles.DoubleBuffer, true);
            // Both fonts are 8-point serif; only the weight differs between normal and pressed
            // steps.
            _normalFont = ObjectFactoryWrappers.CreateFont(FontFamily.GenericSerif, 8.0f, FontStyle.Regular);
            _pressedFont = ObjectFactoryWrappers.CreateFont(FontFamily.GenericSerif, 8.0f, FontStyle.Bold);
        }

        /// <summary>
        /// Serializes under the element name ProgressItem instead of the nested class name.
        /// </summary>
        [XmlType("ProgressItem")]
        public class Item
        {
            public string Text { get; set; }
            public event EventHandler<EventArgs> Clicked;
            public bool Pressed { get; set; }

            /// <summary>
            /// Raises Clicked when it has subscribers; nothing happens otherwise.
            /// </summary>
            internal void InvokeClicked()
            {
                if (Clicked != null)
                    Clicked(this, EventArgs.Empty);
            }
        }

        private List<Item> _items;
        private Color _penColor;
        private Color _contentColor;
        private Color _textColor;
        private int _penWidth;
        private int _radius;
        private bool _antiAliasing;

        public List<Item> Items
        {
            get { return _items; }
            set
            {
                _items = value;
                Invalidate();
            }
        }

        public int PenWidth
        {
            get { return _penWidth; }
            set
            {
                _penWidth = value;
                Invalidate();
            }
        }

        public Color PenColor
        {
            get { return _penColor; }
            set
            {
                _penColor = value;
                Invalidate();
            }
        }

        public int Radius
        {
            get { return _radius; }
            set
            {
                _radius = value;
                Invalidate();
            }
        }

        public Color ContentColor
        {
            get { return _contentColor; }
            set
            {
                _contentColor = value;
                Invalidate();
            }
        }

        public Color TextColor
        {
            get { return _textColor; }
            set
            {
                _textColor = value;
                Invalidate();
            }
        }

        public bool AntiAliasing
        {
            get { return _antiAliasing; }
            set
            {
                _antiAliasing = value;
                Invalidate();
            }
        }

        private readonly Font _normalFont;
        private readonly Font _pressedFont;

        /// <summary>
        /// Width that one step takes in the row: its text in the normal font plus 25 pixels of
        /// space that holds the chevron.
        /// </summary>
        private int CalculateWidth(int idx)
        {
            int width;

            using (var graphics = CreateGraphics())
            {
                width = (int)graphics.MeasureString(_items[idx].Text, _normalFont).Width + 25;
            }

            return width;
        }

        /// <summary>
        /// Total frame width is the sum of the text widths plus 25 pixels after every step but the
        /// last, which gets 15. Example: steps 40 and 60 pixels wide give 40 + 25 + 60 + 15 = 140.
        /// Height is the normal font's line height measured on a sample string.
        /// </summary>
        private void CalculateWidth(out int width, out int height)
        {
            using (var graphics = CreateGraphics())
            {
                width = 0;
                for (int i = 0; i < _items.Count; i++)
                {
                    var size = graphics.MeasureString(_items[i].Text, _normalFont);
                    width += (int)size.Width;
                    if (i + 1 < _items.Count)
                    {
                        width += 25;
                    }
                    else
                    {
                        width += 15;
                    }
                }

                height = (int)graphics.MeasureString("ace", _normalFont).Height;
            }
        }

        protected override void OnPaint(PaintEventArgs e)
        {
            // A null or empty list, a non-positive pen width or a non-positive radius draws
            // nothing at all, not even the frame.
            if (_items == null || _items.Count == 0)
                return;

            if (_penWidth <= 0)
                return;

            if (_radius <= 0)
                return;

            if (AntiAliasing)
            {
                e.Graphics.SmoothingMode = SmoothingMode.AntiAlias;
                e.Graphics.PixelOffsetMode = PixelOffsetMode.HighQuality;
            }

            var graphics = new ExtendedGraphics(e.Graphics);

            int itemsWidth, lineHeight;
            CalculateWidth(out itemsWidth, out lineHeight);
            const int left = 10;

            using (var brush = new SolidBrush(_contentColor))
                graphics.FillRoundRectangle(brush, 4, 4, itemsWidth, Height - 8, _radius);
            using (var pen = new Pen(_penColor, _penWidth))
                graphics.DrawRoundRectangle(pen, 4, 4, itemsWidth, Height - 8, _radius);

            int x = left;
            for (int i = 0; i < _items.Count; i++)
            {
                // Centres the normal font's line height vertically, then lifts the text 2 pixels.
                int top = (Height/2) - (lineHeight/2) - 2;
                using (var brush = new SolidBrush(TextColor))
                    if (_items[i].Pressed)
                        e.Graphics.DrawString(_items[i].Text, _pressedFont, brush, x, top);
                    else
                        e.Graphics.DrawString(_items[i].Text, _normalFont, brush, x, top);

                // Steps are measured with the normal font even when drawn bold, so a bold step may
                // run slightly into its gap.
                x += CalculateWidth(i);
                if (i + 1 < _items.Count)
                {
                    // The chevron sits in the 25-pixel gap. Example: a 40-pixel step starting at x
                    // = 10 moves x to 75, so the chevron spans x 55 to 65 and the next step starts
                    // at 75.
                    using (var pen = new Pen(_penColor, _penWidth))
                        e.Graphics.DrawLines(pen, new[] {
                            new Point(x - 20, 4), new Point(x - 10, Height/2), new Point(x - 20, Height - 4)
                        });
                }
            }
        }
    }
}
