/*
 * Tests the start-up state, the options dialog and theme fallback against the root and settings
 * folder that the tests get from RootTest as _root and _dir. The first test fills a dictionary and
 * checks that the card count follows the settings limit. The second drives the options form
 * through Apply and then Cancel. The third points the settings at an unusable theme file.
 */
using System;
using System.Drawing;
using System.IO;
using System.Linq;
using System.Windows.Forms;
using TeachMe.Application;
using TeachMe.Application.Controls;
using Xunit;
using OptionsForm = TeachMe.Application.Forms.Options.OptionsForm;

namespace TeachMe.Tests
{
    /// <summary>
    /// The start (issue 4) and the options dialog (issue 7), on settings in a folder of their own.
    /// </summary>
    public class StartAndOptionsTests : RootTest
    {
        [Fact]
        public void RootFillsTheCardsFromAnEnabledDictionary()
        {
            // Before any dictionary exists, the root reports JustInstalled and shows no entries.
            Assert.True(_root.JustInstalled);
            Assert.Equal(0, _root.DisplayManager.EntriesCount);

            var dictionary = _root.CreateNewDictionary(Path.Combine(_dir, "d.xml"), "d", null, "en", "cz");
            // Adds five entries, word0/slovo0 through word4/slovo4.
            dictionary.UpdateEntries(Enumerable.Range(0, 5).Select(i =>
                {
                    var entry = EditedEntryDescriptor.CreateNew();
                    entry.From = "word" + i;
                    entry.To = "slovo" + i;
                    return entry;
                }).ToList());
            // Both values are set inside an Edit scope, and the card count is checked only after
            // that scope has closed.
            using (_root.UserSettings.Edit())
            {
                _root.UserSettings.NewEntryMode.Value = NewEntryMode.Persistent;
                _root.UserSettings.MaxEntriesNumber.Value = 3;
            }

            // Five entries are available but MaxEntriesNumber is 3, so the count is capped at 3.
            Assert.Equal(3, _root.DisplayManager.EntriesCount);

            // A window that fills the working area to its edges is wholly on screen.
            var locations = new WindowLocations();
            var area = Screen.PrimaryScreen.WorkingArea;
            locations.Populate(area.Left, area.Top, area.Size);
            Assert.True(locations.IsFullyVisible());
        }

        [Fact]
        public void OptionsApplySavesAndCancelReverts()
        {
            var settingsPath = Path.Combine(_dir, "TeachMe", "UserSettings.xml");
            // The default excludes text is read before the form opens so that its text box can be
            // found by content and the value checked after Cancel.
            string defaultExcludes = _root.ImportExcludes.Words.Value;

            var form = new OptionsForm(_root);
            form.Show();
            var tree = Utilities.GetControls<TreeView>(form).Single();
            var intervals = Utilities.GetControls<IntervalComboBox>(form).Single();
            intervals.Interval = Interval.Weekly;
            // Apply must put the interval both into the in-memory setting and into
            // UserSettings.xml under the test's settings folder.
            Click(form, "bApply");

            Assert.Equal(Interval.Weekly, _root.UserSettings.NewVersionCheckInterval.Value);
            Assert.Contains("Weekly", File.ReadAllText(settingsPath));

            intervals.Interval = Interval.Never;
            // The last tree node is selected before the text box holding the default excludes is
            // edited.
            tree.SelectedNode = tree.Nodes[tree.Nodes.Count - 1];
            Utilities.GetControls<TextBox>(form).First(x => x.Text == defaultExcludes).Text = "changed";
            // Cancel must hide the form and drop both unsaved edits. That leaves Weekly from the
            // earlier Apply, keeps the default excludes, and must leave the settings no longer
            // checked out.
            Click(form, "bCancel");

            Assert.False(form.Visible);
            Assert.Equal(Interval.Weekly, _root.UserSettings.NewVersionCheckInterval.Value);
            Assert.Equal(defaultExcludes, _root.ImportExcludes.Words.Value);
            Assert.False(_root.UserSettings.IsCheckedOut());

            // A caption group too narrow for its stripe still paints its caption.
            var group = new CaptionGroup { Caption = "Colours", Width = 8, Height = 30 };
            // The group's stripe does not fit in 8 pixels of width; the test only requires drawing
            // to finish without an exception and checks no pixels.
            using (var bitmap = new Bitmap(8, 30))
            {
                group.DrawToBitmap(bitmap, new Rectangle(0, 0, 8, 30));
            }
        }

        [Fact]
        public void DamagedThemeFileGivesWayToTheDefaultTheme()
        {
            var path = Path.Combine(_dir, "damaged.tme");
            File.WriteAllText(path, "not a theme");
            using (_root.UserSettings.Edit())
            {
                _root.UserSettings.CurrentThemePath = path;
            }

            // A file whose content is not a theme must leave the theme named Default as the
            // current theme.
            Assert.Equal("Default", _root.CurrentTheme.Name);
        }
    }
}
