/*
 * Drives DictionariesManagerForm through its grid and tool strip as a user would, on the Root and
 * folder from RootTest. Afterwards the tests check the Root's dictionary list, each dictionary's
 * user data and the saved UserSettings.xml. Both OK and Cancel are expected to leave the user
 * settings checked in, and a dictionary that the Root refuses must not remain in the settings or
 * in the list.
 */
using System;
using System.IO;
using System.Linq;
using System.Reflection;
using System.Windows.Forms;
using TeachMe.Application;
using TeachMe.Application.ComboItems;
using TeachMe.Application.Data;
using TeachMe.Application.Exceptions;
using TeachMe.Application.Forms;
using Xunit;

namespace TeachMe.Tests
{
    /// <summary>
    /// The dictionaries manager (issue 8): OK stores its changes in the user settings, Cancel undoes
    /// additions and removals; on settings in a folder of their own.
    /// </summary>
    public class DictionariesManagerTests : RootTest
    {
        [Fact]
        public void OkStoresRemovalDirectionAndDisablingInTheUserSettings()
        {
            var a = _root.CreateNewDictionary(Path.Combine(_dir, "a.xml"), "a", null, "en", "cz");
            var b = _root.CreateNewDictionary(Path.Combine(_dir, "b.xml"), "b", null, "en", "cz");

            var form = Open();
            var grid = Utilities.GetControls<DataGridView>(form).Single();
            // Row 0 is a: after the removal only b is expected to remain.
            SelectRow(grid, 0);
            ToolStripItem(form, "tsbRemoveDict").PerformClick();

            // The direction cell edited as a user does it: under Mono the edited text is parsed
            // without CellParsing.
            grid.CurrentCell = grid.Rows[0].Cells["colDirection"];
            // BeginEdit with false opens the cell's editor without selecting its text; for the
            // direction column the editing control is a ComboBox.
            grid.BeginEdit(false);
            ((ComboBox)grid.EditingControl).SelectedItem = ComboBoxItemsStore.Directions.Single(x => x.Item == EntryTextDirection.ToFrom);
            // EndEdit returns true only when the new value was accepted, so a failed parse of the
            // direction fails here.
            Assert.True(grid.EndEdit());
            // After the removal, row 0 is b, so the Disable item acts on b.
            SelectRow(grid, 0);
            ((ToolStripDropDownButton)ToolStripItem(form, "tsbEnabled")).DropDownItems["miDisable"].PerformClick();
            Click(form, "bOk");

            Assert.Equal(new[] { b }, _root.Dictionaries);
            Assert.False(b.UserData.Enabled);
            Assert.Equal(EntryTextDirection.ToFrom, b.UserData.EntryTextDirection);
            Assert.False(_root.UserSettings.IsCheckedOut());
            // The user settings are written under a TeachMe folder inside _dir.
            string saved = File.ReadAllText(Path.Combine(_dir, "TeachMe", "UserSettings.xml"));
            Assert.DoesNotContain("a.xml", saved);
            Assert.Contains("<Enabled>false</Enabled>", saved);
            Assert.Contains("<EntryTextDirection>ToFrom</EntryTextDirection>", saved);
        }

        [Fact]
        public void CancelUndoesAdditionsAndRemovals()
        {
            var a = _root.CreateNewDictionary(Path.Combine(_dir, "a.xml"), "a", null, "en", "cz");
            // a gets non-default settings so that Cancel's restoration can be checked field by
            // field.
            a.UpdateUserSettings(false, EntryTextDirection.ToFrom, Priority.High);
            // c.xml is created and removed at once, so the file exists but is not in the list,
            // ready to be added again.
            _root.RemoveDictionary(_root.CreateNewDictionary(Path.Combine(_dir, "c.xml"), "c", null, "en", "cz"));

            var form = Open();
            SelectRow(Utilities.GetControls<DataGridView>(form).Single(), 0);
            ToolStripItem(form, "tsbRemoveDict").PerformClick();
            // AddExistingDictionary is not public, so it is found by reflection with its exact
            // parameter list, a single string.
            typeof(DictionariesManagerForm).GetMethod("AddExistingDictionary", BindingFlags.NonPublic | BindingFlags.Instance, null, new[] { typeof(string) }, null)
                .Invoke(form, new object[] { Path.Combine(_dir, "c.xml") });
            // The form changes the Root at once: a is already removed and c added before Cancel.
            Assert.Equal(new[] { "c" }, _root.Dictionaries.Select(x => x.Entries.Name));
            Click(form, "bCancel");

            var restored = _root.Dictionaries.Single();
            Assert.Equal(Path.Combine(_dir, "a.xml"), restored.UserData.Path);
            Assert.False(restored.UserData.Enabled);
            Assert.Equal(EntryTextDirection.ToFrom, restored.UserData.EntryTextDirection);
            Assert.Equal(Priority.High, restored.UserData.Priority);
            // The settings must hold only a's restored user data, with nothing left of c.
            Assert.Equal(new[] { restored.UserData }, _root.UserSettings.DictionariesUserData);
            Assert.False(_root.UserSettings.IsCheckedOut());
        }

        [Fact]
        public void DictionaryThatIsRefusedIsNotKeptInTheSettings()
        {
            File.WriteAllText(Path.Combine(_dir, "notes.txt"), "not a dictionary");
            // The first call passes a file that is not a dictionary; the next passes a path in a
            // folder that does not exist.
            Assert.Throws<DictionaryException>(() => _root.AddNewDictionary(Path.Combine(_dir, "notes.txt")));
            Assert.Throws<DictionaryException>(() => _root.CreateNewDictionary("/nonexistent/dir/Bad.xml", "Bad", null, "en", "cz"));

            Assert.Empty(_root.UserSettings.DictionariesUserData);
            Assert.Empty(_root.Dictionaries);
        }

        private DictionariesManagerForm Open()
        {
            var form = new DictionariesManagerForm(_root);
            form.Show();
            // DoEvents lets the form's pending load and paint messages run before the test touches
            // the grid.
            System.Windows.Forms.Application.DoEvents();
            return form;
        }

        private static void SelectRow(DataGridView grid, int row)
        {
            // Clearing first leaves row as the only selected row, so the toolbar actions act on
            // that row alone.
            grid.ClearSelection();
            grid.CurrentCell = grid.Rows[row].Cells[0];
            grid.CurrentCell.Selected = true;
        }

        private static ToolStripItem ToolStripItem(Form form, string name)
        {
            // Single fails if the form has no tool strip or more than one.
            return Utilities.GetControls<ToolStrip>(form).Single().Items[name];
        }
    }
}
