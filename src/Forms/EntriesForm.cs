using System;
using System.Drawing;
using System.Drawing.Drawing2D;
using System.Drawing.Imaging;
using System.Windows.Forms;

namespace TeachMe.Application.Forms
{
    /// <summary>
    /// Borderless, top-most window that carries the cards. The cards are drawn into a buffer of the
    /// window's size, and the window paints itself from it.
    /// </summary>
    public class EntriesForm : Form
    {
        private Bitmap _buffer;

        public event EventHandler<EventArgs> EscapeDown;

        public EntriesForm()
        {
            FormBorderStyle = FormBorderStyle.None;
            ShowInTaskbar = false;
            StartPosition = FormStartPosition.Manual;
            TopMost = true;
            DoubleBuffered = true;
            CreateBuffer();
        }

        protected override bool ShowWithoutActivation
        {
            get { return true; }
        }

        /// <summary>
        /// Draws one card into the buffer at its place, replacing what was there, with opacity
        /// 0 (invisible) to 255 (opaque).
        /// </summary>
        public void UpdateBitmapBuffer(Bitmap bitmap, Point location, int opacity)
        {
            using (var attributes = new ImageAttributes())
            using (var graphics = Graphics.FromImage(_buffer))
            {
                attributes.SetColorMatrix(new ColorMatrix { Matrix33 = opacity / 255f });
                graphics.CompositingMode = CompositingMode.SourceCopy;
                graphics.DrawImage(bitmap, new Rectangle(location, bitmap.Size), 0, 0, bitmap.Width, bitmap.Height, GraphicsUnit.Pixel, attributes);
            }
        }

        public void ClearBitmapBuffer()
        {
            using (var graphics = Graphics.FromImage(_buffer))
            {
                graphics.Clear(Color.Transparent);
            }
        }

        public void Draw()
        {
            Refresh();
        }

        protected override void OnSizeChanged(EventArgs e)
        {
            CreateBuffer();
            base.OnSizeChanged(e);
        }

        protected override void OnPaint(PaintEventArgs e)
        {
            e.Graphics.DrawImageUnscaled(_buffer, 0, 0);
            base.OnPaint(e);
        }

        /// <summary>
        /// A press on the cards gives them the keyboard, so Escape reaches them during a drag.
        /// </summary>
        protected override void OnMouseDown(MouseEventArgs e)
        {
            Focus();
            base.OnMouseDown(e);
        }

        protected override void OnKeyDown(KeyEventArgs e)
        {
            if (e.KeyCode == Keys.Escape && EscapeDown != null)
                EscapeDown(this, EventArgs.Empty);
            base.OnKeyDown(e);
        }

        private void CreateBuffer()
        {
            if (_buffer != null)
                _buffer.Dispose();
            _buffer = new Bitmap(Math.Max(1, Width), Math.Max(1, Height));
        }

        protected override void Dispose(bool disposing)
        {
            if (disposing)
                _buffer.Dispose();
            base.Dispose(disposing);
        }
    }
}
