/*
 * Holds a prebuilt background bitmap and paints it unscaled at the target surface's top-left
 * corner.
 */
using System.Drawing;

namespace TeachMe.Application.Drawing {
    public class BackgroundDrawingContext {
        public Image Image { get; set; }

        public void Draw(Graphics graphics) {
            graphics.DrawImage(this.Image, 0, 0);
        }
    }
}
