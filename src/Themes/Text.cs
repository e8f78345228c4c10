/*
 * Font and colors for one entry text type; HasHighlightColor tells whether HighlightColor holds a
 * loaded value.
 */
using System.Drawing;

namespace TeachMe.Application.Themes
{
    public class Text
    {
        public Font Font { get; set; }

        public EntryTextType Type { get; set; }

        public Color Color { get; set; }

        public Color HighlightColor { get; set; }

        public bool HasHighlightColor { get; set; }
    }
}
