/*
 * A theme image with typed regions and an extend mode. GetRegion searches the list in order and
 * returns the first region of the requested type, or null when there is none.
 */
using System.Collections.Generic;
using System.Drawing;


namespace TeachMe.Application.Themes
{
	public class FragmentedImage
	{
		public Image Image { get; set; }
		public List<Region> Regions { get; set; }
		public ImageExtendMode ExtendMode { get; set; }

		public Region GetRegion(RegionType type)
		{
			foreach (var region in Regions)
			{
				if (region.Type == type)
				{
					return region;
				}
			}

			return null;
		}
    }
}
