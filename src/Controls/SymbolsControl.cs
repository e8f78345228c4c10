/*
 * Displays a grid of characters in 30-by-30 cells and raises Selected with the character clicked.
 * SetSymbols builds one Sector per character through RecreateContent, which wraps cells to the
 * control's width and resizes the height to fit. OnResize rebuilds the layout from the same
 * characters. Mouse movement tracks the hovered cell in _activeId, and OnPaint highlights it.
 * IsValidSelection and CurrentSelection instead test the live cursor position in screen
 * coordinates.
 */
using System;
using System.Collections.Generic;
using System.Drawing;
using System.Drawing.Text;
using System.Linq;
using System.Windows.Forms;
using TeachMe.Application.Events;

namespace TeachMe.Application.Controls
{
    public class SymbolsControl : Panel
    {
        private const int CharacterWidth = 30;
        private const int CharacterHeight = 30;
        public event EventHandler<SymbolEventArgs> Selected;

        private class Sector
        {
            public string Character { get; set; }
            public Rectangle Rectangle { get; set; }
            /// <summary>
            /// Sequential index in layout order; it identifies the hovered cell through _activeId.
            /// </summary>
            public int Id { get; set; }
        }

        private List<Sector> _sectors;
        /// <summary>
        /// Id of the hovered cell, or -1 when the cursor is over no cell.
        /// </summary>
        private int _activeId = -1;
        private readonly Font _font;
        private readonly Pen _pen;

        public SymbolsControl()
        {
            FontFamily fontFamily;
            // Uses the installed font family with this exact name when there is one, otherwise the
            // generic sans-serif family; the collection is only needed for this lookup.
            using (var fonts = new InstalledFontCollection())
                fontFamily = fonts.Families.FirstOrDefault(x => string.Compare(x.Name, "Lucida Sans Unicode") == 0) ??
                             FontFamily.GenericSansSerif;
            _font = ObjectFactoryWrappers.CreateFont(fontFamily, 18, FontStyle.Regular);
            // Dotted pen for the grid lines; it is owned by the control and released in Dispose.
            _pen = new Pen(Brushes.Black) { DashStyle = System.Drawing.Drawing2D.DashStyle.Dot };

            SetStyle(ControlStyles.UserPaint | ControlStyles.AllPaintingInWmPaint | ControlStyles.DoubleBuffer, true);
        }

        public void SetSymbols(char[] value)
        {
            RecreateContent(value);
            Invalidate();
        }

        protected override void OnPaintBackground(PaintEventArgs e)
        {
            using (var brush = new SolidBrush(BackColor))
                e.Graphics.FillRectangle(brush, e.ClipRectangle);

            int columns, rows;
            GetSize(out columns, out rows);
            // With no symbols, or a control narrower than one cell, only the background is filled.
            if (columns == 0 || rows == 0)
                return;

            int x = 0, maxY = (rows + 1)*CharacterHeight;
            for (int i = 0; i < columns; i++)
            {
                // Lines are drawn only between columns and between rows, never along the outer
                // left or top edge.
                if (i > 0)
                    e.Graphics.DrawLine(_pen, x, 0, x, maxY);

                x += CharacterWidth;
            }

            int y = 0, maxx = columns*CharacterWidth;
            for (int i = 0; i < rows; i++)
            {
                if (i > 0)
                    e.Graphics.DrawLine(_pen, 0, y, maxx, y);

                y += CharacterHeight;
            }
        }

        protected override void OnPaint(PaintEventArgs e)
        {
            if (_sectors != null)
            {
                foreach (var current in _sectors)
                {
                    if (current.Id == _activeId)
                    {
                        var rect = new Rectangle(current.Rectangle.Location, current.Rectangle.Size);
                        // The highlight is shrunk by 3 pixels on each side and shifted 1 pixel
                        // down and right, leaving a margin clear of the dotted grid lines.
                        rect.Inflate(-3, -3);
                        rect.Offset(1, 1);
                        e.Graphics.FillRectangle(Brushes.Aqua, rect);
                    }

                    var textSize = e.Graphics.MeasureString(current.Character, _font);
                    e.Graphics.TextRenderingHint = TextRenderingHint.AntiAlias;
                    // Centres the glyph in its cell using its measured size.
                    e.Graphics.DrawString(current.Character, _font, Brushes.Black,
                        current.Rectangle.Left + (CharacterWidth - textSize.Width)/2,
                        current.Rectangle.Top + (CharacterHeight - textSize.Height)/2);
                }
            }

            base.OnPaint(e);
        }

        protected override void OnResize(EventArgs eventargs)
        {
            if (_sectors != null && _sectors.Count > 0)
            {
                // Cell wrapping depends on Width, so a resize rebuilds every sector from its
                // stored character; Single works because each sector holds exactly one character.
                RecreateContent(_sectors.Select(sector => sector.Character.Single()).ToList());
                Invalidate();
            }

            base.OnResize(eventargs);
        }

        // ReSharper disable ReturnTypeCanBeEnumerable.Local
        private void RecreateContent(ICollection<char> characters)
            // ReSharper restore ReturnTypeCanBeEnumerable.Local
        {
            _sectors = new List<Sector>();
            // Sectors are reset even for empty input, and Height is left as it was.
            if (characters == null || characters.Count == 0)
                return;

            int x = 0, y = 0, id = 0;
            foreach (var character in characters)
            {
                _sectors.Add(new Sector {
                    Character = character.ToString(),
                    Rectangle = new Rectangle(x, y, CharacterWidth, CharacterHeight),
                    Id = id++
                });

                // Wraps when the next cell would not fit. Example: at Width 100 cells go at x = 0,
                // 30 and 60; at x = 60, 60 + 60 > 100, so the following cell starts a new row.
                if (x + CharacterWidth*2 > Width)
                {
                    x = 0;
                    y += CharacterHeight;
                }
                else
                {
                    x += CharacterWidth;
                }
            }

            // The control's height is derived from the layout.
            Height = GetHeightInPixels();
        }

        private void GetSize(out int columns, out int rows)
        {
            if (_sectors == null || _sectors.Count == 0)
            {
                columns = rows = 0;
                return;
            }

            // Columns are capped by the symbol count and rows are rounded up. Example: 7 symbols
            // at Width 100 give 3 columns; 7 / 3 = 2, and remainder 1 makes 3 rows.
            columns = Math.Min(Width/CharacterWidth, _sectors.Count);
            if (columns > 0)
            {
                rows = _sectors.Count > columns ? _sectors.Count/columns : 1;
                if (_sectors.Count%columns > 0)
                    rows++;
            }
            else
            {
                columns = 0;
                rows = 0;
            }
        }

        private int GetHeightInPixels()
        {
            int columns;
            int rows;
            GetSize(out columns, out rows);
            // At least one row of height is kept; 3 rows give 90 pixels.
            return Math.Max(1, rows)*CharacterHeight;
        }

        protected override void OnMouseMove(MouseEventArgs e)
        {
            base.OnMouseMove(e);
            if (_sectors == null)
                return;

            _activeId = -1;

            // Only the first cell under the cursor becomes active; cells don't overlap, so at most
            // one can match.
            foreach (var sector in _sectors.Where(sector => sector.Rectangle.Contains(e.X, e.Y)))
            {
                _activeId = sector.Id;
                break;
            }

            // Repaints on every move, even when the hovered cell hasn't changed.
            Invalidate();
        }

        protected override void Dispose(bool disposing)
        {
            if (disposing)
            {
                // The font and pen are created in the constructor and belong to this control, so
                // they are released here.
                _font.Dispose();
                _pen.Dispose();
            }
            base.Dispose(disposing);
        }

        protected override void OnMouseLeave(EventArgs e)
        {
            // Clears the highlight when the cursor leaves the control.
            _activeId = -1;
            Invalidate();

            base.OnMouseLeave(e);
        }

        protected override void OnMouseClick(MouseEventArgs e)
        {
            if (_sectors != null)
            {
                foreach (var sector in _sectors)
                {
                    // Fires once for the cell under the click; a click on empty space raises
                    // nothing.
                    if (sector.Rectangle.Contains(e.X, e.Y) && Selected != null)
                        Selected(this, new SymbolEventArgs { Symbol = sector.Character.Single() });
                }
            }

            base.OnMouseClick(e);
        }

        public bool IsValidSelection
        {
            // Uses the current cursor position rather than a mouse event, so it can be queried
            // from outside the control's mouse handlers.
            get { return _sectors.Any(sector => RectangleToScreen(sector.Rectangle).Contains(Cursor.Position.X, Cursor.Position.Y)); }
        }

        public char CurrentSelection
        {
            get
            {
                // ReSharper disable LoopCanBeConvertedToQuery
                foreach (var sector in _sectors.Where(sector => RectangleToScreen(sector.Rectangle).Contains(Cursor.Position.X, Cursor.Position.Y)))
                    // ReSharper restore LoopCanBeConvertedToQuery
                    return sector.Character.Single();

                // Thrown when the cursor is over no cell; checking IsValidSelection first avoids
                // this.
                throw new InvalidOperationException();
            }
        }
    }
}
