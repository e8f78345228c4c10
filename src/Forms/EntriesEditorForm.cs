/*
 * The form has two modes, chosen by whether a dictionary is passed. With none, the layout hides
 * the toolbar and grid, leaves the file box editable and uses a small window. In edit mode the
 * constructor copies each entry into an EditedEntryDescriptor bound to the grid and records its
 * Id. New and Delete only change that binding list. On OK, SaveDictionary compares the list with
 * the recorded Ids to build the changes. Window bounds are remembered only in edit mode.
 */
using System;
using System.Collections.Generic;
using System.ComponentModel;
using System.Drawing;
using System.Linq;
using System.Windows.Forms;
using TeachMe.Application.ComboItems;
using TeachMe.Application.Configuration;
using TeachMe.Application.Controls;
using TeachMe.Application.Exceptions;
using TeachMe.Application.Properties;

namespace TeachMe.Application.Forms
{
    /// <summary>
    /// Without a dictionary it creates one (file, name, description, languages) through
    /// Root.CreateNewDictionary. With a dictionary it edits its metadata and its entries; OK saves
    /// all entry changes with one Dictionary.UpdateEntries, Cancel drops them.
    /// </summary>
    public class EntriesEditorForm : PseudoModalForm
    {
        private readonly Root _root;
        /// <summary>
        /// All open dictionaries; used only to reject a new file path that one of them already
        /// uses.
        /// </summary>
        private readonly List<Data.Dictionary> _dictionaries;
        private readonly Data.Dictionary _dictionary;
        /// <summary>
        /// Working copies shown in the grid; removing a row here is what marks an entry for
        /// deletion.
        /// </summary>
        private readonly BindingList<EditedEntryDescriptor> _entries = new BindingList<EditedEntryDescriptor>();
        /// <summary>
        /// Ids of every entry present when the form opened; an Id missing from the kept rows on OK
        /// becomes a removal descriptor.
        /// </summary>
        private readonly List<int> _loadedIds = new List<int>();

        public EntriesEditorForm(Root root, List<Data.Dictionary> dictionaries, Data.Dictionary dictionary)
        {
            _root = root;
            _dictionaries = dictionaries;
            _dictionary = dictionary;

            // Must run after the fields are set, because the layout code reads _dictionary to
            // choose between create and edit mode.
            InitializeComponent();

            cbFrom.Fill();
            cbTo.Fill();

            if (_dictionary != null)
            {
                tbFile.Text = _dictionary.UserData.Path;
                tbName.Text = _dictionary.Entries.Name;
                tbDescription.Text = _dictionary.Entries.Description;
                cbFrom.Code = _dictionary.Entries.From;
                cbTo.Code = _dictionary.Entries.To;

                foreach (var entry in _dictionary.Entries.Items.Values)
                {
                    _loadedIds.Add(entry.Id);
                    _entries.Add(EditedEntryDescriptor.Create(entry, _dictionary.GetEntryPriority(entry.Id)));
                }

                grid.DataSource = _entries;

                WindowProportions.Lock(this, _root.MachineSettings);
            }

            UpdateButtons();
        }

        /// <summary>
        /// Set only when a new dictionary was created successfully; stays null in edit mode, after
        /// an error and after Cancel.
        /// </summary>
        public Data.Dictionary CreatedDictionary { get; private set; }

        private void UpdateButtons()
        {
            // OK needs a non-blank file, name and both language codes; the description may be
            // empty. This runs again on each TextChanged of those four controls.
            bOk.Enabled = tbFile.Text.Trim().Length > 0 && tbName.Text.Trim().Length > 0 &&
                          cbFrom.Code.Trim().Length > 0 && cbTo.Code.Trim().Length > 0;
        }

        private void OnBrowseClick(object sender, EventArgs e)
        {
            using (var dialog = new SaveFileDialog { Filter = Resources.DictionaryFilesFilter, FileName = tbFile.Text })
            {
                if (dialog.ShowDialog(this) == DialogResult.OK)
                {
                    tbFile.Text = dialog.FileName;
                }
            }
        }

        private void OnOkClick(object sender, EventArgs e)
        {
            // Commits a cell still being edited, so its value reaches the descriptor before the
            // changes are collected.
            grid.EndEdit();

            // Checked only when creating; the comparison ignores case and the spaces around the
            // typed path.
            if (_dictionary == null && _dictionaries.Any(x => String.Compare(x.UserData.Path, tbFile.Text.Trim(), true) == 0))
            {
                MessageBox.Show(String.Format(Resources.DictionaryAlreadyUsed, tbFile.Text.Trim()), Resources.MessageBoxCaption,
                    MessageBoxButtons.OK, MessageBoxIcon.Error);
                return;
            }

            try
            {
                if (_dictionary == null)
                {
                    CreatedDictionary = _root.CreateNewDictionary(tbFile.Text.Trim(), tbName.Text.Trim(), tbDescription.Text.Trim(), cbFrom.Code.Trim(), cbTo.Code.Trim());
                }
                else
                {
                    SaveDictionary();
                }
            }
            catch (DictionaryException ex)
            {
                // The form stays open so that nothing typed is lost.
                Logging.Error(GetType(), ex, "Dictionary could not be saved.");
                MessageBox.Show(_dictionary == null ? Resources.DictionaryCreateError : Resources.DictionarySaveError,
                    Resources.MessageBoxCaption, MessageBoxButtons.OK, MessageBoxIcon.Error);
                return;
            }

            DialogResult = DialogResult.OK;
            Close();
        }

        private void SaveDictionary()
        {
            var entries = _dictionary.Entries;
            // Metadata is written only if something differs; a null Description counts as empty,
            // so an untouched empty box causes no update.
            if (entries.Name != tbName.Text.Trim() || (entries.Description ?? String.Empty) != tbDescription.Text.Trim() ||
                entries.From != cbFrom.Code.Trim() || entries.To != cbTo.Code.Trim())
            {
                _dictionary.UpdateMetadata(tbName.Text.Trim(), tbDescription.Text.Trim(), cbFrom.Code.Trim(), cbTo.Code.Trim());
            }

            // Changed rows, new rows with some text, and a Deleted descriptor for every loaded entry
            // whose row is gone.
            var descriptors = _entries.Where(x => x.State == EditedItemState.New
                ? !String.IsNullOrEmpty(x.From) || !String.IsNullOrEmpty(x.To)
                : x.IsModified()).ToList();
            // Ids of rows that came from the dictionary and are still in the grid; New rows with
            // blank From and To were already dropped above. Example: loaded Ids 1, 2 and 3 with
            // rows 1 and 3 kept add one removal descriptor, for 2.
            var keptIds = _entries.Where(x => x.State == EditedItemState.Normal).Select(x => x.Id).ToList();
            descriptors.AddRange(_loadedIds.Except(keptIds).Select(EditedEntryDescriptor.CreateRemoved));

            _dictionary.UpdateEntries(descriptors);
        }

        private void OnNewClick(object sender, EventArgs e)
        {
            _entries.Add(EditedEntryDescriptor.CreateNew());
            grid.CurrentCell = grid.Rows[_entries.Count - 1].Cells[0];
            grid.BeginEdit(true);
        }

        private void OnDeleteClick(object sender, EventArgs e)
        {
            // Collects each row once, even when several of its cells are selected. The list is
            // built first because removing rows changes SelectedCells.
            var selected = grid.SelectedCells.Cast<DataGridViewCell>().Select(x => x.OwningRow.DataBoundItem).Distinct().ToList();
            foreach (EditedEntryDescriptor descriptor in selected)
            {
                _entries.Remove(descriptor);
            }
        }

        private void OnCancelClick(object sender, EventArgs e)
        {
            DialogResult = DialogResult.Cancel;
            Close();
        }

        private void OnGridDataError(object sender, DataGridViewDataErrorEventArgs e)
        {
            // A value the cell cannot take is dropped instead of ending in an exception dialog.
            e.Cancel = true;
        }

        #region Layout

        private TableLayoutPanel fields;
        private TextBox tbFile;
        private Button bBrowse;
        private TextBox tbName;
        private TextBox tbDescription;
        private LanguagesComboBox cbFrom;
        private LanguagesComboBox cbTo;
        private ToolStrip tsMain;
        private ToolStripButton tsbNew;
        private ToolStripButton tsbDelete;
        private DataGridView grid;
        private Panel panelDown;
        private Button bOk;
        private Button bCancel;

        private void InitializeComponent()
        {
            this.fields = new TableLayoutPanel();
            this.tbFile = new TextBox();
            this.bBrowse = new Button();
            this.tbName = new TextBox();
            this.tbDescription = new TextBox();
            this.cbFrom = new LanguagesComboBox();
            this.cbTo = new LanguagesComboBox();
            this.tsMain = new ToolStrip();
            this.tsbNew = new ToolStripButton();
            this.tsbDelete = new ToolStripButton();
            this.grid = new DataGridView();
            this.panelDown = new Panel();
            this.bOk = new Button();
            this.bCancel = new Button();
            this.fields.SuspendLayout();
            ((ISupportInitialize) (this.grid)).BeginInit();
            this.panelDown.SuspendLayout();
            this.SuspendLayout();
            // 
            // fields
            // 
            this.fields.AutoSize = true;
            this.fields.ColumnCount = 3;
            this.fields.ColumnStyles.Add(new ColumnStyle(SizeType.AutoSize));
            this.fields.ColumnStyles.Add(new ColumnStyle(SizeType.Percent, 100F));
            this.fields.ColumnStyles.Add(new ColumnStyle(SizeType.AutoSize));
            this.fields.Dock = DockStyle.Top;
            this.fields.Name = "fields";
            this.fields.Padding = new Padding(6);
            AddField(Resources.DictionaryEditorFile, this.tbFile, 0);
            AddField(Resources.DictionaryEditorName, this.tbName, 1);
            AddField(Resources.DictionaryEditorDescription, this.tbDescription, 2);
            AddField(Resources.DictionaryEditorFromLanguage, this.cbFrom, 3);
            AddField(Resources.DictionaryEditorToLanguage, this.cbTo, 4);
            this.fields.Controls.Add(this.bBrowse, 2, 0);
            // 
            // tbFile
            // 
            this.tbFile.Name = "tbFile";
            this.tbFile.ReadOnly = _dictionary != null;
            this.tbFile.TextChanged += (sender, e) => UpdateButtons();
            // 
            // bBrowse
            // 
            this.bBrowse.Enabled = _dictionary == null;
            this.bBrowse.Name = "bBrowse";
            this.bBrowse.AutoSize = true;
            this.bBrowse.Text = "...";
            this.bBrowse.UseVisualStyleBackColor = true;
            this.bBrowse.Click += OnBrowseClick;
            // 
            // tbName, tbDescription, cbFrom, cbTo
            // 
            this.tbName.Name = "tbName";
            this.tbName.TextChanged += (sender, e) => UpdateButtons();
            this.tbDescription.Name = "tbDescription";
            this.cbFrom.Name = "cbFrom";
            this.cbFrom.TextChanged += (sender, e) => UpdateButtons();
            this.cbTo.Name = "cbTo";
            this.cbTo.TextChanged += (sender, e) => UpdateButtons();
            // 
            // tsMain
            // 
            this.tsMain.GripStyle = ToolStripGripStyle.Hidden;
            this.tsMain.Items.AddRange(new ToolStripItem[] { this.tsbNew, this.tsbDelete });
            this.tsMain.Name = "tsMain";
            this.tsMain.Visible = _dictionary != null;
            // 
            // tsbNew
            // 
            this.tsbNew.DisplayStyle = ToolStripItemDisplayStyle.Image;
            this.tsbNew.Image = Resources.note_new;
            this.tsbNew.Name = "tsbNew";
            this.tsbNew.ToolTipText = Resources.MenuItemCreateEntry;
            this.tsbNew.Click += OnNewClick;
            // 
            // tsbDelete
            // 
            this.tsbDelete.DisplayStyle = ToolStripItemDisplayStyle.Image;
            this.tsbDelete.Image = Resources.note_delete;
            this.tsbDelete.Name = "tsbDelete";
            this.tsbDelete.ToolTipText = Resources.MenuItemRemoveEntry;
            this.tsbDelete.Click += OnDeleteClick;
            // 
            // grid
            // 
            this.grid.AllowUserToAddRows = false;
            this.grid.AutoGenerateColumns = false;
            this.grid.AutoSizeColumnsMode = DataGridViewAutoSizeColumnsMode.Fill;
            this.grid.Columns.Add(new DataGridViewTextBoxColumn { DataPropertyName = "From", HeaderText = Resources.FromColumn, Name = "colFrom" });
            this.grid.Columns.Add(new DataGridViewTextBoxColumn { DataPropertyName = "To", HeaderText = Resources.ToColumn, Name = "colTo" });
            this.grid.Columns.Add(new DataGridViewTextBoxColumn { DataPropertyName = "Example", HeaderText = Resources.ExampleColumn, Name = "colExample" });
            this.grid.Columns.Add(new DataGridViewComboBoxColumn
                                      {
                                          DataPropertyName = "GridPriority",
                                          DataSource = ComboBoxItemsStore.Priorities,
                                          DisplayStyle = DataGridViewComboBoxDisplayStyle.ComboBox,
                                          DisplayStyleForCurrentCellOnly = true,
                                          FillWeight = 40,
                                          HeaderText = Resources.ColumnPriority,
                                          Name = "colPriority"
                                      });
            this.grid.Dock = DockStyle.Fill;
            this.grid.Name = "grid";
            this.grid.Visible = _dictionary != null;
            this.grid.DataError += OnGridDataError;
            // As in the dictionaries manager: under Mono the editor starts on the cell's item.
            this.grid.EditingControlShowing += (sender, e) => { if (e.Control is ComboBox) ((ComboBox)e.Control).SelectedItem = grid.CurrentCell.Value; };
            // 
            // panelDown
            // 
            this.panelDown.Controls.Add(this.bOk);
            this.panelDown.Controls.Add(this.bCancel);
            this.panelDown.Dock = DockStyle.Bottom;
            this.panelDown.Name = "panelDown";
            this.panelDown.Size = new Size(450, 40);
            // 
            // bOk
            // 
            this.bOk.Anchor = AnchorStyles.Top | AnchorStyles.Right;
            this.bOk.Location = new Point(282, 8);
            this.bOk.Name = "bOk";
            this.bOk.Size = new Size(75, 25);
            this.bOk.Text = "OK";
            this.bOk.UseVisualStyleBackColor = true;
            this.bOk.Click += OnOkClick;
            // 
            // bCancel
            // 
            this.bCancel.Anchor = AnchorStyles.Top | AnchorStyles.Right;
            this.bCancel.Location = new Point(363, 8);
            this.bCancel.Name = "bCancel";
            this.bCancel.Size = new Size(75, 25);
            this.bCancel.Text = Resources.Cancel;
            this.bCancel.UseVisualStyleBackColor = true;
            this.bCancel.Click += OnCancelClick;
            // 
            // EntriesEditorForm
            // 
            this.AcceptButton = _dictionary == null ? this.bOk : null;
            this.CancelButton = this.bCancel;
            this.ClientSize = _dictionary == null ? new Size(450, 200) : new Size(700, 500);
            this.Controls.Add(this.grid);
            this.Controls.Add(this.tsMain);
            this.Controls.Add(this.fields);
            this.Controls.Add(this.panelDown);
            this.MaximizeBox = _dictionary != null;
            this.MinimizeBox = false;
            this.Name = "EntriesEditorForm";
            this.ShowInTaskbar = false;
            this.StartPosition = FormStartPosition.CenterScreen;
            this.Text = _dictionary == null ? Resources.DictionaryEditorCreateCaption : Resources.DictionaryEditorEditCaption;
            this.fields.ResumeLayout(false);
            this.fields.PerformLayout();
            ((ISupportInitialize) (this.grid)).EndInit();
            this.panelDown.ResumeLayout(false);
            this.ResumeLayout(false);
            this.PerformLayout();
        }

        /// <summary>
        /// Adds one auto-height row with a label in column 0 and the control filling column 1;
        /// column 2 holds only the browse button, in row 0.
        /// </summary>
        private void AddField(string caption, Control control, int row)
        {
            this.fields.RowStyles.Add(new RowStyle(SizeType.AutoSize));
            this.fields.Controls.Add(new Label { AutoSize = true, Anchor = AnchorStyles.Left, Text = caption }, 0, row);
            control.Dock = DockStyle.Fill;
            this.fields.Controls.Add(control, 1, row);
        }

        #endregion
    }
}
