/*
 * Pairs a region type with its rectangle, as ThemeLoader reads them.
 */
using System.Drawing;

namespace TeachMe.Application.Themes
{
    public class Region
    {
        public RegionType Type { get; set; }

        public Rectangle Rectangle { get; set; }
    }
}
