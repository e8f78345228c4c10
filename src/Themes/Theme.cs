/*
 * Holds one loaded theme (background and progress images, buttons, texts and descriptor
 * attributes), filled by ThemeLoader and queried by type.
 */
using System.Collections.Generic;

namespace TeachMe.Application.Themes
{
    public class Theme
    {
        public FragmentedImage Background { get; set; }

        public Progress Progress { get; set; }

        public List<Button> Buttons { get; set; }

        public List<Text> Texts { get; set; }

        public int TextsVerticalDistance { get; set; }

        public string Name { get; set; }

        public string Path { get; set; }

        public string Author { get; set; }

        /// <summary>
        /// ThemeLoader passes this to CheckVersion and rejects the descriptor when that check
        /// fails.
        /// </summary>
        public static int Version
        {
            get { return 1; }
        }

        /// <summary>
        /// Linear search that returns the first text of the given type, or null when none matches.
        /// </summary>
        public Text GetText(EntryTextType type)
        {
            foreach (Text text in Texts)
            {
                if (text.Type == type)
                {
                    return text;
                }
            }
            return null;
        }

        public Button GetButton(EntryButtonType type)
        {
            foreach (Button button in Buttons)
            {
                if (button.Type == type)
                {
                    return button;
                }
            }
            return null;
        }

        public override string ToString()
        {
            // Name alone when Author is null or empty; Name "Dark" with Author "X" gives "Dark (by
            // X)".
            return string.IsNullOrEmpty(Author) ? Name : string.Format("{0} (by {1})", Name, Author);
        }
    }
}
