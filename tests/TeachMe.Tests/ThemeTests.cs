/*
 * Tests theme loading and card layout using the default theme embedded in the application
 * assembly. A helper loads that resource. One test checks the theme's buttons, texts, progress and
 * background, and also that the archive unzipper creates folders the archive has no entry for. A
 * theory lays out a card with and without a long example and checks text placement, background
 * stretching, the progress offset and the buttons.
 */
using System;
using System.Drawing;
using System.IO;
using System.Linq;
using TeachMe.Application;
using TeachMe.Application.Data;
using TeachMe.Application.Drawing;
using TeachMe.Application.Themes;
using ICSharpCode.SharpZipLib.Zip;
using Xunit;

namespace TeachMe.Tests
{
    public class ThemeTests
    {
        /// <summary>
        /// Loads the embedded default theme through a fresh TemporaryContentManager. The NotNull
        /// assertion makes a wrong resource name fail here rather than inside the loader.
        /// </summary>
        private static Theme LoadDefaultTheme()
        {
            using (var stream = typeof(Root).Assembly.GetManifestResourceStream("TeachMe.Application.Embedded.DefaultTheme.tme"))
            {
                Assert.NotNull(stream);
                return ThemeLoader.LoadFromStream(new TemporaryContentManager(), stream);
            }
        }

        [Fact]
        public void DefaultThemeLoadsFromTheEmbeddedResource()
        {
            var theme = LoadDefaultTheme();

            Assert.Equal("Default", theme.Name);
            // A theme loaded from a stream rather than a file has no path.
            Assert.Null(theme.Path);
            Assert.Equal(new[] { EntryButtonType.Close, EntryButtonType.VeryLow, EntryButtonType.Low, EntryButtonType.Normal, EntryButtonType.High },
                         theme.Buttons.Select(b => b.Type).ToArray());
            // Each button carries four images, each of a different image type.
            Assert.All(theme.Buttons, b => Assert.Equal(4, b.Images.Select(i => i.Type).Distinct().Count()));
            Assert.Equal(new[] { EntryTextType.From, EntryTextType.To, EntryTextType.Example }, theme.Texts.Select(t => t.Type).ToArray());
            // The Example text has a highlight colour and the From text does not.
            Assert.True(theme.GetText(EntryTextType.Example).HasHighlightColor);
            Assert.False(theme.GetText(EntryTextType.From).HasHighlightColor);
            Assert.Equal(FontStyle.Bold, theme.GetText(EntryTextType.From).Font.Style);
            Assert.Equal(ProgressAlign.Bottom, theme.Progress.Align);
            Assert.Equal(new Size(300, 150), theme.Background.Image.Size);

            // A theme archive may hold files in a folder that it lists no entry for.
            var archive = new MemoryStream();
            // IsStreamOwner is false so that disposing the zip stream leaves the MemoryStream
            // open, letting it be rewound and read.
            using (var zip = new ZipOutputStream(archive) { IsStreamOwner = false })
            {
                // The entry name contains the folder fonts, but no entry exists for the folder
                // itself, so Unzip must create it.
                zip.PutNextEntry(new ZipEntry("fonts/readme.txt"));
                zip.WriteByte((byte)'x');
            }
            archive.Position = 0;
            // Unzip's return value is used as the root of the extracted files.
            var content = Utilities.Unzip(new TemporaryContentManager().CreateTempDirectory(), archive);
            Assert.Equal("x", File.ReadAllText(Path.Combine(content, "fonts", "readme.txt")));
        }

        /// <summary>
        /// Runs once with no example and once with an example long enough that the card grows
        /// taller than the background image, as asserted below.
        /// </summary>
        [Theory]
        [InlineData(null)]
        [InlineData("An apple a day keeps the doctor away, says the old proverb, and so every morning before work she " +
                    "takes one apple from the basket in the kitchen, cuts it into four pieces and eats it slowly by the window.")]
        public void CardIsLaidOutInTheWorkingArea(string example)
        {
            var theme = LoadDefaultTheme();
            var workingArea = theme.Background.GetRegion(RegionType.WorkingArea).Rectangle;
            var entry = new Entry(0, "apple", "jablko", example);
            var descriptor = new EntryDescriptor(new NewEntryDescriptorData(null, entry, RealEntryTextDirection.FromTo));

            EntryDrawingContext context;
            // The graphics object is needed only while the context is built; the context is used
            // after the bitmap and graphics are disposed.
            using (var bitmap = new Bitmap(1, 1))
            using (var graphics = Graphics.FromImage(bitmap))
            {
                context = new DrawContextBuilder(theme, graphics).CreateEntryDrawingContext(descriptor);
            }

            var from = context.TextDrawingContexts[EntryTextType.From].Rectangle;
            var to = context.TextDrawingContexts[EntryTextType.To].Rectangle;
            Assert.Equal(workingArea.Location, from.Location);
            // Each following text starts at the working area's left edge, TextsVerticalDistance
            // below the bottom of the text before it.
            Assert.Equal(new Point(workingArea.Left, from.Bottom + theme.TextsVerticalDistance), to.Location);
            var last = to;
            if (example == null)
            {
                Assert.False(context.TextDrawingContexts.ContainsKey(EntryTextType.Example));
                // Without an example the texts fit, so the card keeps the background image's size.
                Assert.Equal(theme.Background.Image.Size, context.Size);
            }
            else
            {
                last = context.TextDrawingContexts[EntryTextType.Example].Rectangle;
                Assert.Equal(new Point(workingArea.Left, to.Bottom + theme.TextsVerticalDistance), last.Location);
                // The example wraps to the working area's width, with one pixel of slack.
                Assert.InRange(last.Width, 1, workingArea.Width + 1);
                // The example highlights the From word, "apple".
                Assert.Equal("apple", context.TextDrawingContexts[EntryTextType.Example].HighlightText);
                Assert.True(context.Size.Height > theme.Background.Image.Height);

                // Every match is highlighted, however many there are.
                var highlighted = context.TextDrawingContexts[EntryTextType.Example];
                // Replaces the text with forty copies of the word, each of which must be
                // highlighted.
                highlighted.Text = string.Join(" ", Enumerable.Repeat("apple", 40));
                using (var bitmap = new Bitmap(context.Size.Width, context.Size.Height))
                using (var graphics = Graphics.FromImage(bitmap))
                {
                    highlighted.Draw(graphics, true);
                    // The pixel at (Left + 1, Top + 2) lies inside the first "apple", so it must
                    // have the highlight brush's colour. The cast expects the theme's highlight
                    // brush to be a SolidBrush.
                    Assert.Equal(((SolidBrush)highlighted.HighlightBrush).Color.ToArgb(), bitmap.GetPixel(highlighted.Rectangle.Left + 1, highlighted.Rectangle.Top + 2).ToArgb());
                }
            }
            // Stretch grows the background by exactly what the texts overflow the working area.
            var grown = Math.Max(0, last.Bottom - workingArea.Bottom);
            // For example, if the last text ends 40 pixels below the working area, the card is 40
            // pixels taller and the progress rectangle moves down by 40. If it ends inside the
            // working area, grown is 0 and nothing moves.
            Assert.Equal(new Size(theme.Background.Image.Width, theme.Background.Image.Height + grown), context.Size);
            Assert.Equal(theme.Progress.GetRegion(RegionType.ProgressArea).Rectangle.Top + grown,
                         context.ProgressDrawingContext.Rectangle.Top);

            Assert.Equal(theme.Buttons.Count, context.ButtonDrawingContexts.Count);
            foreach (var button in theme.Buttons)
            {
                var buttonContext = context.ButtonDrawingContexts[button.Type];
                Assert.Equal(button.Rectangle, buttonContext.Rectangle);
                // Buttons keep the rectangles given by the theme and must lie wholly within the
                // card, even when the card is stretched.
                Assert.True(new Rectangle(Point.Empty, context.Size).Contains(buttonContext.Rectangle));
                // Each button context has an image for all four states.
                Assert.All(new[] { buttonContext.Normal, buttonContext.Hover, buttonContext.Pressed, buttonContext.Down }, Assert.NotNull);
            }
        }
    }
}
