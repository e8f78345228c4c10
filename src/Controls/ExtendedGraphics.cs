/*
 * Fills or outlines rounded rectangles on a wrapped Graphics. Both public calls build the same
 * closed path with CreateRoundRectangle and dispose it after one draw.
 */
using System.Drawing;
using System.Drawing.Drawing2D;

namespace TeachMe.Application.Controls
{
    /// <summary>
    /// Graphics with rounded rectangles.
    /// </summary>
    public class ExtendedGraphics
    {
        private readonly Graphics _graphics;

        public ExtendedGraphics(Graphics graphics)
        {
            _graphics = graphics;
        }

        public void FillRoundRectangle(Brush brush, int x, int y, int width, int height, int radius)
        {
            using (var path = CreateRoundRectangle(x, y, width, height, radius))
            {
                _graphics.FillPath(brush, path);
            }
        }

        public void DrawRoundRectangle(Pen pen, int x, int y, int width, int height, int radius)
        {
            using (var path = CreateRoundRectangle(x, y, width, height, radius))
            {
                _graphics.DrawPath(pen, path);
            }
        }

        private static GraphicsPath CreateRoundRectangle(int x, int y, int width, int height, int radius)
        {
            // The corner arcs cannot be larger than half of the rectangle.
            var diameter = System.Math.Min(2 * radius, System.Math.Min(width, height));
            var path = new GraphicsPath();
            // With a diameter of zero or less no arc is added, and the path is the plain
            // rectangle.
            if (diameter <= 0)
            {
                path.AddRectangle(new Rectangle(x, y, width, height));
                return path;
            }
            // Corners are added clockwise from top-left. Each arc starts at the angle facing its
            // corner (180 left, 270 top, 0 right, 90 bottom) and sweeps 90 degrees, and
            // CloseFigure joins them with straight edges. Example: width 100, height 20 and radius
            // 15 give a diameter of min(30, 20) = 20, so both ends become half circles.
            path.AddArc(x, y, diameter, diameter, 180, 90);
            path.AddArc(x + width - diameter, y, diameter, diameter, 270, 90);
            path.AddArc(x + width - diameter, y + height - diameter, diameter, diameter, 0, 90);
            path.AddArc(x, y + height - diameter, diameter, diameter, 90, 90);
            path.CloseFigure();
            return path;
        }
    }
}
