/*
 * Records which screen each corner of a window lands on, to tell whether the window is fully,
 * partly or not at all inside the screens' working areas. Populate must run before the visibility
 * queries, which read the stored corner results.
 */
using System;
using System.Collections.Generic;
using System.Windows.Forms;
using System.Drawing;

namespace TeachMe.Application
{
    public class WindowLocations
    {
        private readonly int _screenLeft;
        private readonly int _screenTop;

        private readonly Dictionary<WindowEdge, int> _data = new Dictionary<WindowEdge, int>();

        public WindowLocations()
        {
            _screenLeft = 0;
            _screenTop = 0;
        }

        public WindowLocations(int screenLeft, int screenTop)
        {
            _screenTop = screenTop;
            _screenLeft = screenLeft;
        }

        public void Populate(int left, int top, Size size)
        {
            _data.Clear();

            // Negative screen offsets are added back: with screenLeft -1920 and left -100, left
            // becomes 1820.
            if(_screenTop < 0)
            {
                top += Math.Abs(_screenTop);
            }
            if(_screenLeft < 0)
            {
                left += Math.Abs(_screenLeft);
            }

            // The right and bottom corners are the window's last pixels, one short of its size.
            _data.Add(WindowEdge.TopLeft, GetScreen(new Point(left, top)));
            _data.Add(WindowEdge.TopRight, GetScreen(new Point(left + size.Width - 1, top)));
            _data.Add(WindowEdge.BottomLeft, GetScreen(new Point(left, top + size.Height - 1)));
            _data.Add(WindowEdge.BottomRight, GetScreen(new Point(left + size.Width - 1, top + size.Height - 1)));
        }

        public bool IsVisible(WindowEdge edge)
        {
            // -1 marks a corner outside every working area; the lookup throws if Populate has not
            // run.
            return _data[edge] != -1;
        }

        /// <summary>
        /// The four corners may lie on different screens and still count as fully visible.
        /// </summary>
        public bool IsFullyVisible()
        {
            return IsVisible(WindowEdge.TopLeft) &&
                   IsVisible(WindowEdge.TopRight) &&
                   IsVisible(WindowEdge.BottomLeft) &&
                   IsVisible(WindowEdge.BottomRight);
        }

        public bool IsPartiallyVisible()
        {
            return IsVisible(WindowEdge.TopLeft) ||
                   IsVisible(WindowEdge.TopRight) ||
                   IsVisible(WindowEdge.BottomLeft) ||
                   IsVisible(WindowEdge.BottomRight);
        }

        /// <summary>
        /// Returns the index in Screen.AllScreens of the first working area containing the point,
        /// or -1 if none does.
        /// </summary>
        private static int GetScreen(Point location)
        {
            var screenIndex = 0;
            foreach(var screen in Screen.AllScreens)
            {
                if(screen.WorkingArea.Contains(location))
                {
                    return screenIndex;
                }
                screenIndex++;
            }
            return -1;
        }
    }
}
