/*
 * Draws one wrapped text block inside its rectangle. When asked, it marks every case-insensitive
 * occurrence of HighlightText by filling the matched areas before drawing the text over them.
 */
using System;
using System.Collections.Generic;
using System.Drawing;

namespace TeachMe.Application.Drawing {
    public class TextDrawingContext {
        public Rectangle Rectangle { get; set; }
        public Brush Brush { get; set; }
        public Brush HighlightBrush { get; set; }
        public Font Font { get; set; }
        public String Text { get; set; }
        public String HighlightText { get; set; }

        public void Draw(Graphics graphics, Boolean highlight) {
            // Plain drawing when highlighting is off or there is nothing to highlight.
            if (String.IsNullOrEmpty(this.HighlightText) || !highlight) {
                graphics.DrawString(this.Text, this.Font, this.Brush, this.Rectangle);
                return;
            }
            var start = 0; // starting point for search
            var charRanges = new List<CharacterRange>();
            var hightlightLength = this.HighlightText.Length;
            var textLower = this.Text.ToLower();
            var highlightLower = this.HighlightText.ToLower();
            // Collects non-overlapping matches left to right: text "Abab" with highlight "ab"
            // gives ranges at 0 and 2, each 2 long, because the search resumes just past each
            // match.
            while (start < textLower.Length) {
                // calculate actual searching string
                var candidate = textLower.Substring(start);
                if (!candidate.Contains(highlightLower)) {
                    break;
                }
                // The index found in the remaining text is shifted by start so the range is
                // relative to the whole text.
                charRanges.Add(new CharacterRange(candidate.IndexOf(highlightLower) + start, hightlightLength));
                start += candidate.IndexOf(highlightLower) + hightlightLength;
            }
            // Finds the on-screen regions of each match inside the wrapped layout so they can be
            // filled underneath the text; GDI+ measures at most 32 ranges at a time.
            using (var stringFormat = new StringFormat()) {
                for (var i = 0; i < charRanges.Count; i += 32) {
                    stringFormat.SetMeasurableCharacterRanges(charRanges.GetRange(i, Math.Min(32, charRanges.Count - i)).ToArray());
                    foreach (var region in graphics.MeasureCharacterRanges(this.Text, this.Font, this.Rectangle, stringFormat)) {
                        graphics.FillRegion(this.HighlightBrush, region);
                        region.Dispose();
                    }
                }
            }
            // Drawn last so the text sits on top of the highlight fill.
            graphics.DrawString(this.Text, this.Font, this.Brush, this.Rectangle);


        }
    }
}
