/*
 * Builds a Theme from a zipped theme package: the package is unpacked into a fresh temporary
 * directory, then theme.xml in that directory is read through XmlEditor and each referenced image
 * or font file is resolved against the same directory. Each LoadNode call is wrapped in using, and
 * parameterless reads such as GetIntValue take the value of the node opened by the innermost
 * scope, so the nesting of using blocks mirrors the element nesting the descriptor must have. A
 * private context object carries the editor and directory through the helpers, while the static
 * font collection is shared by all loads.
 */
using System;
using System.Collections.Generic;
using System.Drawing;
using System.Drawing.Text;
using System.IO;
using TeachMe.Application.Exceptions;

namespace TeachMe.Application.Themes
{
    public class ThemeLoader
    {
        /// <summary>
        /// Shared by every load and never cleared here, so a font file added for one theme can
        /// still be matched by family name when later themes are loaded.
        /// </summary>
        private static readonly PrivateFontCollection PrivateFonts = new PrivateFontCollection();
        /// <summary>
        /// Looked up only at the root of the unpacked content, not in subfolders.
        /// </summary>
        private const string ThemeDescriptorFileName = "theme.xml";

        /// <summary>
        /// Unpacks the archive file and loads from it; unlike the stream variant, Theme.Path
        /// receives the archive path.
        /// </summary>
        public static Theme LoadFromArchive(TemporaryContentManager temporaryContentManager, string archive)
        {
            string contentDirectory = temporaryContentManager.CreateTempDirectory();
            Utilities.Unzip(contentDirectory, archive);

            return Load(contentDirectory, archive);
        }

        /// <summary>
        /// Unzip hands back the directory it was given, so the reassignment keeps the same path;
        /// Theme.Path stays null for stream loads.
        /// </summary>
        public static Theme LoadFromStream(TemporaryContentManager temporaryContentManager, Stream stream)
        {
            string contentDirectory = temporaryContentManager.CreateTempDirectory();
            contentDirectory = Utilities.Unzip(contentDirectory, stream);
            return Load(contentDirectory, null);
        }

        private static Theme Load(string themeDirectory, string originalPath)
        {
            ThemeLoaderContext context = new ThemeLoaderContext { ThemeContentDirectory = themeDirectory };
            try
            {
                // Parse the input file
                context.XmlEditor = XmlEditor.Load(Path.Combine(context.ThemeContentDirectory, ThemeDescriptorFileName));
            }
            catch (XmlEditorException e)
            {
                // Only descriptor loading is wrapped here; errors from later steps, such as a
                // missing image file, are not turned into ThemeException.
                throw new ThemeException("Theme descriptor could not be loaded.", e);
            }

            // Verification
            if (!context.XmlEditor.CheckVersion(Theme.Version))
            {
                throw new ThemeException("Invalid theme version.");
            }

            // Theme itself
            Theme theme = new Theme();
            // Name and author are read as attributes of the root before any node is opened; author
            // is optional and leaves Author null, which ToString treats as no author.
            theme.Name = context.XmlEditor.GetAttributeValue("name");
            if (context.XmlEditor.HasAttributeValue("author"))
            {
                theme.Author = context.XmlEditor.GetAttributeValue("author");
            }
            theme.Path = originalPath;

            // Background
            using (context.XmlEditor.LoadNode("Background"))
            {
                theme.Background = new FragmentedImage();
                // The Background scope is current here, so the helper reads File, ExtendMode and
                // Regions from under Background.
                PopulateFragmentedImage(context, theme.Background);
            }

            // Progress
            using (context.XmlEditor.LoadNode("Progress"))
            {
                theme.Progress = new Progress();
                PopulateFragmentedImage(context, theme.Progress);

                // Align is read after the shared image children, as a further child of Progress.
                using (context.XmlEditor.LoadNode("Align"))
                {
                    theme.Progress.Align = context.XmlEditor.GetEnumValue<ProgressAlign>();
                }
            }

            // Buttons
            theme.Buttons = LoadButtons(context);

            // Texts
            theme.Texts = LoadTexts(context);

            // Texts distance
            using (context.XmlEditor.LoadNode("TextsVerticalDistance"))
            {
                // Read last, as a child of the root, after the Buttons and Texts scopes have been
                // disposed.
                theme.TextsVerticalDistance = context.XmlEditor.GetIntValue();
            }

            return theme;
        }

        /// <summary>
        /// Turns every child of Texts into one Text in document order, whatever the child's element
        /// name; duplicate types are all kept, and Theme.GetText returns the first.
        /// </summary>
        private static List<Text> LoadTexts(ThemeLoaderContext context)
        {
            List<Text> texts = new List<Text>();
            using (context.XmlEditor.LoadNode("Texts"))
            {
                foreach (IDisposable node in context.XmlEditor.LoadChildNodes())
                {
                    Text text = new Text();
                    // Disposing the child scope after its fields are read returns the editor to
                    // Texts before the next child is visited.
                    using (node)
                    {
                        // LoadFont opens and closes its own Font scope under this child, so the
                        // reads after it still start from the child.
                        text.Font = LoadFont(context);
                        using (context.XmlEditor.LoadNode("Type"))
                        {
                            text.Type = context.XmlEditor.GetEnumValue<EntryTextType>();
                        }
                        using (context.XmlEditor.LoadNode("Color"))
                        {
                            text.Color = context.XmlEditor.GetColorValue();
                        }
                        // The flag records whether the optional node is present, so a default
                        // Color left in HighlightColor is not taken as a loaded value.
                        text.HasHighlightColor = context.XmlEditor.HasChildNode("HighlightColor");
                        if (text.HasHighlightColor)
                        {
                            using (context.XmlEditor.LoadNode("HighlightColor"))
                            {
                                text.HighlightColor = context.XmlEditor.GetColorValue();
                            }
                        }
                    }
                    texts.Add(text);
                }
            }
            return texts;
        }

        /// <summary>
        /// Resolves a font in a fixed order: first a family already in the private collection whose
        /// name matches Family ignoring case, otherwise an error if this node named a File,
        /// otherwise a system font of that name with the given size and style.
        /// </summary>
        private static Font LoadFont(ThemeLoaderContext context)
        {
            using (context.XmlEditor.LoadNode("Font"))
            {
                // Load the .ttf file if there is any
                bool fileLoaded = false;
                if (context.XmlEditor.HasChildNode("File"))
                {
                    using (context.XmlEditor.LoadNode("File"))
                    {
                        // Set even when the file does not exist on disk, so a missing font file
                        // ends in the ThemeException below unless an earlier theme already added a
                        // family with the same name.
                        fileLoaded = true;
                        string fontFile = context.CreatePath(context.XmlEditor.GetTextValue());
                        if (File.Exists(fontFile))
                        {
                            PrivateFonts.AddFontFile(fontFile);
                        }
                    }
                }

                string fontName;
                using (context.XmlEditor.LoadNode("Family"))
                {
                    fontName = context.XmlEditor.GetTextValue();
                }

                FontStyle style;
                using (context.XmlEditor.LoadNode("FontStyle"))
                {
                    style = context.XmlEditor.GetEnumValue<FontStyle>();
                }

                float size;
                using (context.XmlEditor.LoadNode("Size"))
                {
                    size = context.XmlEditor.GetFloatValue();
                }

                foreach (FontFamily fontFamily in PrivateFonts.Families)
                {
                    // Case-insensitive: Family "my font" matches a collected family named "My
                    // Font".
                    if (string.Compare(fontFamily.Name, fontName, true) == 0)
                    {
                        return ObjectFactoryWrappers.CreateFont(fontFamily, size, style);
                    }
                }

                // A declared file that yielded no matching family is an error instead of a
                // fallback to a system font of that name.
                if (fileLoaded)
                {
                    throw new ThemeException(string.Format("Font family name '{0}' does not exist.", fontName));
                }

                // Try to use a system font
                return new Font(fontName, size, style);
            }
        }

        /// <summary>
        /// Each child of Buttons gives one Button with its rectangle, type and image list, added in
        /// document order.
        /// </summary>
        private static List<Button> LoadButtons(ThemeLoaderContext context)
        {
            List<Button> buttons = new List<Button>();
            using (context.XmlEditor.LoadNode("Buttons"))
            {
                foreach (IDisposable node in context.XmlEditor.LoadChildNodes())
                {
                    Button button = new Button();
                    using (node)
                    {
                        using (context.XmlEditor.LoadNode("Rectangle"))
                        {
                            button.Rectangle = LoadRectangle(context);
                        }
                        using (context.XmlEditor.LoadNode("Type"))
                        {
                            button.Type = context.XmlEditor.GetEnumValue<EntryButtonType>();
                        }
                        // Called while the button's scope is current, so Images is looked up under
                        // this button.
                        button.Images = LoadButtonImages(context);
                    }
                    buttons.Add(button);
                }
            }
            return buttons;
        }

        /// <summary>
        /// Each child of Images yields a type and an image loaded from a file in the content
        /// directory; Image.FromFile keeps that file open while the Image lives.
        /// </summary>
        private static List<ButtonImage> LoadButtonImages(ThemeLoaderContext context)
        {
            List<ButtonImage> buttonImages = new List<ButtonImage>();
            using (context.XmlEditor.LoadNode("Images"))
            {
                foreach (IDisposable node in context.XmlEditor.LoadChildNodes())
                {
                    ButtonImage buttonImage = new ButtonImage();
                    using (node)
                    {
                        using (context.XmlEditor.LoadNode("Type"))
                        {
                            buttonImage.Type = context.XmlEditor.GetEnumValue<ButtonImageType>();
                        }
                        using (context.XmlEditor.LoadNode("File"))
                        {
                            buttonImage.Image = Image.FromFile(context.CreatePath(context.XmlEditor.GetTextValue()));
                        }
                    }
                    buttonImages.Add(buttonImage);
                }
            }
            return buttonImages;
        }

        /// <summary>
        /// Fills an image from whatever node the caller made current: File, ExtendMode and Regions
        /// must be its children, and Regions always gets a fresh list, left empty when Regions has
        /// no children.
        /// </summary>
        private static void PopulateFragmentedImage(ThemeLoaderContext context, FragmentedImage fragmentedImage)
        {
            using (context.XmlEditor.LoadNode("File"))
            {
                fragmentedImage.Image = Image.FromFile(context.CreatePath(context.XmlEditor.GetTextValue()));
            }
            using (context.XmlEditor.LoadNode("ExtendMode"))
            {
                fragmentedImage.ExtendMode = context.XmlEditor.GetEnumValue<ImageExtendMode>();
            }
            using (context.XmlEditor.LoadNode("Regions"))
            {
                fragmentedImage.Regions = new List<Region>();
                foreach (IDisposable node in context.XmlEditor.LoadChildNodes())
                {
                    using (node)
                    {
                        Region region = new Region();
                        using (context.XmlEditor.LoadNode("Type"))
                        {
                            region.Type = context.XmlEditor.GetEnumValue<RegionType>();
                        }
                        using (context.XmlEditor.LoadNode("Rectangle"))
                        {
                            region.Rectangle = LoadRectangle(context);
                        }
                        fragmentedImage.Regions.Add(region);
                    }
                }
            }
        }

        /// <summary>
        /// Reads Left, Top, Height and Width, then reorders them for the Rectangle constructor,
        /// which takes width before height: Left 10, Top 20, Height 30, Width 40 gives X 10, Y 20,
        /// Width 40, Height 30.
        /// </summary>
        private static Rectangle LoadRectangle(ThemeLoaderContext context)
        {
            int left;
            using (context.XmlEditor.LoadNode("Left"))
            {
                left = context.XmlEditor.GetIntValue();
            }
            int top;
            using (context.XmlEditor.LoadNode("Top"))
            {
                top = context.XmlEditor.GetIntValue();
            }
            int height;
            using (context.XmlEditor.LoadNode("Height"))
            {
                height = context.XmlEditor.GetIntValue();
            }
            int width;
            using (context.XmlEditor.LoadNode("Width"))
            {
                width = context.XmlEditor.GetIntValue();
            }
            return new Rectangle(left, top, width, height);
        }

        /// <summary>
        /// Per-load state handed to every helper, so the static methods share one editor position
        /// and one content directory.
        /// </summary>
        private class ThemeLoaderContext
        {
            public XmlEditor XmlEditor { get; set; }

            public string ThemeContentDirectory { get; set; }

            /// <summary>
            /// Relative names resolve under the content directory, so images/bg.png becomes that
            /// directory joined with images/bg.png.
            /// </summary>
            public string CreatePath(string fileName)
            {
                return Path.Combine(ThemeContentDirectory, fileName);
            }
        }
    }
}
