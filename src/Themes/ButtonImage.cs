using System.Drawing;

namespace TeachMe.Application.Themes
{
	/// <summary>
	/// Links one image to the ButtonImageType it is shown for.
	/// </summary>
	public class ButtonImage
	{
		public ButtonImageType Type { get; set; }
		public Image Image { get; set; }
	}
}
