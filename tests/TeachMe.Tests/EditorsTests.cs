/*
 * Drives the dictionary editor (EntriesEditorForm) and the entry editor (AdvancedEntryEditorForm)
 * through their named controls, then reloads the dictionary from disk to check what OK and Cancel
 * stored. The translation test sends web requests through a proxy at the StandInServer fixture's
 * port, and its assertions expect the meanings that server answers with. The helpers find controls
 * by name, type grid rows the way a user does, and flatten a dictionary into
 * From|To|Example|Priority strings sorted by From so two states can be compared.
 */
using System;
using System.Collections.Generic;
using System.ComponentModel;
using System.Diagnostics;
using System.IO;
using System.Linq;
using System.Net;
using System.Net.Sockets;
using System.Threading;
using System.Windows.Forms;
using TeachMe.Application;
using TeachMe.Application.Controls;
using TeachMe.Application.Data;
using TeachMe.Application.Forms;
using Xunit;

namespace TeachMe.Tests
{
    /// <summary>
    /// The dictionary editor (issue 8) and the entry editor (issue 10), driven through their own
    /// controls on a Root whose settings live in a folder of its own.
    /// </summary>
    [Collection("Root")]
    public class EditorsTests : RootTest, IClassFixture<StandInServer>
    {
        /// <summary>
        /// Given by IClassFixture, so one server serves all the tests of this class.
        /// </summary>
        private readonly StandInServer _server;

        public EditorsTests(StandInServer server)
        {
            _server = server;
        }

        private static T Find<T>(Control form, string name) where T : Control
        {
            // Searches all nested controls; Single throws if the name is missing or used twice.
            return (T) form.Controls.Find(name, true).Single();
        }

        private static Dictionary Reload(Dictionary dictionary)
        {
            // A new Dictionary and a new PrioritiesStore read both files again, so a check sees
            // only what was saved.
            return new Dictionary(dictionary.UserData, new PrioritiesStore(new PathsProvider().Priorities));
        }

        /// <summary>
        /// Opens the entry editor on the one entry "dog" of a new dictionary from English.
        /// </summary>
        private AdvancedEntryEditorForm ShowEntryEditorOnDog(string to, out Dictionary dictionary)
        {
            dictionary = _root.CreateNewDictionary(Path.Combine(_dir, "animals.xml"), "Animals", null, "en", to);
            var dog = EditedEntryDescriptor.CreateNew();
            dog.From = "dog";
            // dog is stored with only its From text, so its To and example start empty.
            dictionary.UpdateEntry(dog);

            // The descriptor is made from the stored entry, with its Id, so the editor edits dog
            // rather than adding a new entry.
            var entries = new List<EditedEntryDescriptor> { EditedEntryDescriptor.Create(dictionary.Entries.Items.Values.Single(), Priority.Normal) };
            var form = new AdvancedEntryEditorForm(_root, entries, dictionary);
            form.Show();
            return form;
        }

        private static string[] Texts(Dictionary dictionary)
        {
            // A null Example and an empty one give the same string, for example
            // "bird|Vogel||Normal".
            return dictionary.Entries.Items.Values.OrderBy(x => x.From)
                .Select(x => x.From + "|" + x.To + "|" + x.Example + "|" + dictionary.GetEntryPriority(x.Id)).ToArray();
        }

        [Fact]
        public void DictionaryEditorCreatesAndEditsADictionary()
        {
            var path = Path.Combine(_dir, "animals.xml");
            // A null dictionary opens the form to create a new one, which it exposes as
            // CreatedDictionary after OK.
            var create = new EntriesEditorForm(_root, _root.Dictionaries, null);
            create.Show();
            Find<TextBox>(create, "tbFile").Text = path;
            Find<TextBox>(create, "tbName").Text = "Animals";
            Find<LanguagesComboBox>(create, "cbFrom").Code = "en";
            Find<LanguagesComboBox>(create, "cbTo").Code = "de";
            Find<Button>(create, "bOk").PerformClick();

            var dictionary = create.CreatedDictionary;
            Assert.Same(dictionary, _root.Dictionaries.Single());
            // Each Reload reads the file again, so name, source and target language all come from
            // disk.
            Assert.Equal(new[] { "Animals", "en", "de" }, new[] { Reload(dictionary).Entries.Name, Reload(dictionary).Entries.From, Reload(dictionary).Entries.To });

            // Two entries in, then one changed, one deleted and one added in a second session.
            for (var session = 0; session < 2; session++)
            {
                var edit = new EntriesEditorForm(_root, _root.Dictionaries, dictionary);
                edit.Show();
                var grid = Find<DataGridView>(edit, "grid");
                if (session == 0)
                {
                    Find<TextBox>(edit, "tbDescription").Text = "Pets";
                    Type(edit, "dog", "Hund");
                    Type(edit, "cat", "Katze");
                }
                else
                {
                    // The rows are the grid's BindingList, so example and priority are changed on
                    // the bound objects rather than through cell editing.
                    var rows = (BindingList<EditedEntryDescriptor>) grid.DataSource;
                    rows.Single(x => x.From == "dog").Example = "Der Hund bellt.";
                    rows.Single(x => x.From == "dog").GridPriority = ComboItemsPriority(Priority.High);
                    // Puts the current cell on cat's row so Delete acts on that entry.
                    grid.CurrentCell = grid.Rows[rows.IndexOf(rows.Single(x => x.From == "cat"))].Cells[1];
                    Find<ToolStrip>(edit, "tsMain").Items["tsbDelete"].PerformClick();
                    Type(edit, "bird", "Vogel");
                }
                Find<Button>(edit, "bOk").PerformClick();
            }

            var read = Reload(dictionary);
            Assert.Equal("Pets", read.Entries.Description);
            // Session 0 stored dog|Hund and cat|Katze. Session 1 gave dog an example and High,
            // deleted cat and added bird with the Normal default, which leaves these two rows.
            Assert.Equal(new[] { "bird|Vogel||Normal", "dog|Hund|Der Hund bellt.|High" }, Texts(read));

            // Cancel drops the changes.
            var cancelled = new EntriesEditorForm(_root, _root.Dictionaries, dictionary);
            cancelled.Show();
            ((BindingList<EditedEntryDescriptor>) Find<DataGridView>(cancelled, "grid").DataSource).Clear();
            Find<Button>(cancelled, "bCancel").PerformClick();
            Assert.Equal(Texts(read), Texts(Reload(dictionary)));
        }

        /// <summary>
        /// Adds a row with the New button and types From and To into it as a user does.
        /// </summary>
        private static void Type(EntriesEditorForm form, params string[] texts)
        {
            // New adds an empty row at the end; each text goes into the next column of that row,
            // From first and To second.
            Find<ToolStrip>(form, "tsMain").Items["tsbNew"].PerformClick();
            var grid = Find<DataGridView>(form, "grid");
            for (var column = 0; column < texts.Length; column++)
            {
                grid.CurrentCell = grid.Rows[grid.Rows.Count - 1].Cells[column];
                // BeginEdit with true selects the cell's text, so setting Text replaces it, and
                // EndEdit commits it to the row.
                grid.BeginEdit(true);
                grid.EditingControl.Text = texts[column];
                grid.EndEdit();
            }
        }

        private static TeachMe.Application.ComboItems.PriorityComboBoxItem ComboItemsPriority(Priority priority)
        {
            return TeachMe.Application.ComboItems.ComboBoxItemsStore.Priorities.Single(x => x.Item == priority);
        }

        [Fact]
        public void EntryEditorSavesNewAndEditedEntriesWhenClosedWithOk()
        {
            Dictionary dictionary;
            var form = ShowEntryEditorOnDog("de", out dictionary);
            Pump(() => form.Visible, 10000);
            Find<TextBox>(form, "tbTo").Text = "Hund";
            Find<ToolStrip>(form, "tsMain").Items["tsbNew"].PerformClick();
            Find<TextBox>(form, "tbFrom").Text = "cat";
            Find<TextBox>(form, "tbTo").Text = "Katze";
            // The priority goes to cat, the entry being edited after New; dog keeps Normal.
            Find<PriorityComboBox>(form, "cbPriority").Priority = Priority.High;
            // DialogResult is set before Close so that the close counts as OK and the edited
            // entries are saved.
            form.DialogResult = DialogResult.OK;
            form.Close();

            Assert.Equal(new[] { "cat|Katze||High", "dog|Hund||Normal" }, Texts(Reload(dictionary)));
        }

        [Fact]
        public void TranslationChecksAndToTextFollowEachOther()
        {
            WebRequest.DefaultWebProxy = new WebProxy("http://127.0.0.1:" + _server.Port);
            Dictionary dictionary;
            var form = ShowEntryEditorOnDog("cz", out dictionary);
            // Shown translates the word automatically.
            var tree = Find<TreeView>(form, "tvTranslations");
            Pump(() => tree.Nodes.Count > 0, 10000);
            var word = tree.Nodes[0];
            var meanings = word.Nodes.Cast<TreeNode>().ToList();
            Assert.Equal(new[] { "pes", "psík", "hafan" }, meanings.Select(x => x.Text));
            var to = Find<TextBox>(form, "tbTo");

            meanings[1].Checked = true;
            // Checking one meaning writes it alone into the To box.
            Assert.Equal("psík", to.Text);
            word.Checked = true;
            // Checking the word checks all its meanings. psík stays first because it was already
            // in the text, and the others follow in tree order.
            Assert.Equal("psík, pes, hafan", to.Text);
            Assert.True(meanings.All(x => x.Checked));

            to.Text = "pes, kůň";
            // Typing in the To box updates the checks: only pes matches a meaning, kůň matches
            // none, and the word is unchecked because not all meanings are.
            Assert.Equal(new[] { true, false, false }, meanings.Select(x => x.Checked));
            Assert.False(word.Checked);
            meanings[0].Checked = false;
            // Unchecking pes removes it from the text and keeps kůň, which no meaning covers.
            Assert.Equal("kůň", to.Text);

            // A translator that fails leaves the suggestions and the form as they were, and no
            // error escapes its thread.
            var escaped = new List<object>();
            UnhandledExceptionEventHandler record = (sender, e) => escaped.Add(e.ExceptionObject);
            // The handler sees exceptions left unhandled on any thread of the AppDomain, including
            // the translation thread.
            AppDomain.CurrentDomain.UnhandledException += record;
            var translate = Find<ToolStrip>(form, "tsTranslations").Items["tsbTranslate"];
            var translators = (ToolStripComboBox) Find<ToolStrip>(form, "tsTranslations").Items["tcbTranslators"];
            var seznam = translators.SelectedItem;
            // Items.Add returns the new item's index, so the failing translator becomes the
            // selected one.
            translators.SelectedIndex = translators.Items.Add(new FailingTranslator());
            Pump(() => translate.Enabled, 5000);
            translate.PerformClick();
            Pump(() => false, 500);
            Pump(() => translate.Enabled, 5000);
            AppDomain.CurrentDomain.UnhandledException -= record;
            Assert.Empty(escaped);
            // The three meanings from the previous translation are still there.
            Assert.Equal(3, word.Nodes.Count);

            // Suggestions for a word the user has left behind do not fill in the next entry.
            translators.SelectedItem = seznam;
            translate.PerformClick();
            // New moves to a blank entry while the translation is still running, and its result
            // must not reach the tree.
            Find<ToolStrip>(form, "tsMain").Items["tsbNew"].PerformClick();
            Pump(() => tree.Nodes.Count > 0, 2000);
            Assert.Empty(tree.Nodes);

            form.Close();
        }

        private class FailingTranslator : TeachMe.Application.Translators.ITranslationProvider
        {
            /// <summary>
            /// Always throws, as a dropped connection would.
            /// </summary>
            public Dictionary<string, string[]> Translate(string word, string from, string to)
            {
                throw new WebException("The connection dropped.");
            }

            public List<Item<string, string>> Directions
            {
                // A null list of directions.
                get { return null; }
            }

            public string Caption
            {
                get { return "Failing"; }
            }
        }
    }
}
