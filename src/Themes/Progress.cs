/*
 * A fragmented image plus the alignment read from the theme's Align node.
 */
namespace TeachMe.Application.Themes
{
    public class Progress : FragmentedImage
    {
        public ProgressAlign Align { get; set; }
    }
}
