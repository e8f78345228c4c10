/*
 * A theme button made of a rectangle, an entry button type and a list of images. GetImage scans
 * the list and returns the first image of the requested type, or null when there is none.
 */
using System.Collections.Generic;
using System.Drawing;


namespace TeachMe.Application.Themes
{
	public class Button
	{
		public List<ButtonImage> Images { get; set; }
		public Rectangle Rectangle { get; set; }
		public EntryButtonType Type { get; set; }

		public Image GetImage(ButtonImageType type)
		{
			foreach (var image in Images)
			{
				if (image.Type == type)
				{
					return image.Image;
				}
			}

			return null;
		}
	}
}
