/*
 * Lists the root's dictionaries in a grid of EditedDictionaryDescriptor rows and lets the user
 * add, create, download, edit, refresh, remove, enable or disable and reprioritize them. Additions
 * and removals go to _root at once, while Enabled, Direction and Priority changes stay on the
 * descriptors until the form closes. On closing, a result other than Cancel writes modified
 * descriptors back through SaveDicts, and Cancel undoes the session's additions and removals
 * through RevertDicts. Every selection helper maps a grid row to _dictionaries by row index, so
 * rows and list entries must stay in the same order.
 */
using System;
using System.Collections.Generic;
using System.ComponentModel;
using System.Reflection;
using System.Windows.Forms;
using TeachMe.Application.ComboItems;
using TeachMe.Application.Configuration;
using TeachMe.Application.Data;
using TeachMe.Application.Events;
using TeachMe.Application.Exceptions;
using Dictionary = TeachMe.Application.Data.Dictionary;
using IO = System.IO;
using System.Linq;
using Properties = TeachMe.Application.Properties;

namespace TeachMe.Application.Forms
{
    public partial class DictionariesManagerForm : PseudoModalForm
    {
        /// <summary>
        /// Shared application state; dictionaries are added to it and removed from it directly, not
        /// on confirmation.
        /// </summary>
        private readonly Root _root;
        /// <summary>
        /// Backing list of dictionariesBindingSource, so rows added through the binding source land
        /// here and grid row N is entry N.
        /// </summary>
        private readonly List<EditedDictionaryDescriptor> _dictionaries = new List<EditedDictionaryDescriptor>();
        /// <summary>
        /// Removed descriptors that were in Normal state, i.e. existed before this session;
        /// RevertDicts re-adds them on Cancel and a non-empty list alone makes AreDictsModified
        /// true.
        /// </summary>
        private readonly List<EditedDictionaryDescriptor> _deletedDictionaries = new List<EditedDictionaryDescriptor>();

        /// <summary>
        /// Applied by ModifySelectedDicts to each selected descriptor in turn.
        /// </summary>
        private delegate void ModifyDictionaryDelegate(EditedDictionaryDescriptor descriptor);
        /// <summary>
        /// Runs a grid change for AlterEntries and returns the descriptor to select afterwards, or
        /// null to leave the selection alone.
        /// </summary>
        private delegate EditedDictionaryDescriptor PerformDelegate();
        
        /// <summary>
        /// Both settings objects are checked out here and closed again on exit: UserSettings is
        /// checked in or reverted in OnFormClosing, MachineSettings is checked in in OnFormClosed.
        /// </summary>
        public DictionariesManagerForm(Root root)
        {
            _root = root;
            _root.UserSettings.CheckOut();
            _root.MachineSettings.CheckOut();

            InitializeComponent();

            // Grid
            InitializeGrid();
            InitializePriorityChanger();
            // Replaces the designer's type-only data source with the live list; this must happen
            // before LoadDicts so its Add calls fill _dictionaries.
            dictionariesBindingSource.DataSource = _dictionaries;
            LoadDicts();

            // Locking proportions
            WindowProportions.Lock(this, _root.MachineSettings);
            GridProportions.Lock(this, grid, _root.MachineSettings);
        }

        /// <summary>
        /// Highest index among the selected rows; Max throws on an empty selection, so callers must
        /// first make sure a row is selected.
        /// </summary>
        private int LastSelectedRowIndex
        {
            get
            {
                return GetSelectedRows().Max(x => x.Index);
            }
        }

        /// <summary>
        /// The file dialog allows several files; the directory of FileName, the first chosen file,
        /// is remembered for the next browse. Each file whose path already belongs to a listed
        /// dictionary (compared case-insensitively) gets its own error box and is skipped, while
        /// the rest are still added.
        /// </summary>
        private void AddExistingDictionary()
        {
            // InitialDirectory is only set when the remembered directory still exists, so a stale
            // path leaves the dialog at its default.
            if (IO.Directory.Exists(_root.MachineSettings.LastBrowseDirectory))
            {
                dlgAddDictionary.InitialDirectory = _root.MachineSettings.LastBrowseDirectory;
            }
            
            if (dlgAddDictionary.ShowDialog() == DialogResult.OK)
            {
                using (_root.MachineSettings.Edit())
                {
                    _root.MachineSettings.LastBrowseDirectory = IO.Path.GetDirectoryName(dlgAddDictionary.FileName);
                }
                foreach (var filepath in dlgAddDictionary.FileNames)
                {
                    if (_dictionaries.Select(x => x.Dictionary).Any(x => String.Compare(x.UserData.Path, filepath, true) == 0))
                    {
                        MessageBox.Show(string.Format(Properties.Resources.DictionaryAlreadyUsed, filepath), Properties.Resources.MessageBoxCaption, MessageBoxButtons.OK, MessageBoxIcon.Error);
                        continue;
                    }

                    AddExistingDictionary(filepath);
                }

                UpdateDictsToolbar();
            }
        }
        
        /// <summary>
        /// Registers the file with _root first and only then adds a New row for it; on
        /// DictionaryException the error is logged and shown and no row is added, and a null result
        /// also adds nothing.
        /// </summary>
        private void AddExistingDictionary(string path)
        {
            Dictionary dictionary;
            try
            {
                dictionary = _root.AddNewDictionary(path);
            }
            catch (DictionaryException ex)
            {
                Logging.Error(GetType(), ex, "Dictionary could not be added.");
                MessageBox.Show(Properties.Resources.DictionaryCreateError, Properties.Resources.MessageBoxCaption, MessageBoxButtons.OK, MessageBoxIcon.Error);
                return;
            }

            if (dictionary != null)
            {
                dictionariesBindingSource.Add(EditedDictionaryDescriptor.CreateNew(dictionary));
            }
        }

        /// <summary>
        /// Remembers the current column (0 when there is no current cell), runs the change with
        /// grid layout suspended, then selects the returned descriptor in that column. The finally
        /// block resumes layout even if the delegate throws; in that case selectedEntry is still
        /// null, so nothing is selected.
        /// </summary>
        private void AlterEntries(PerformDelegate performDelegate)
        {
            int columnIndex = grid.CurrentCell != null ? grid.CurrentCell.ColumnIndex : 0;
            EditedDictionaryDescriptor selectedEntry = null;
            
            try
            {
                grid.SuspendLayout();
                selectedEntry = performDelegate();
            }
            finally
            {
                if (selectedEntry != null)
                {
                    Select(selectedEntry, columnIndex);
                }

                grid.ResumeLayout();
            }
        }

        /// <summary>
        /// True when any descriptor is New, any Normal one reports IsModified, or any removal was
        /// recorded. Removed descriptors are taken out of the list, so a Deleted state here throws.
        /// Example: one loaded dictionary whose priority was changed is Normal and modified, so the
        /// method returns true at that item.
        /// </summary>
        private bool AreDictsModified()
        {
            foreach (var item in _dictionaries)
            {
                switch (item.State)
                {
                    case EditedItemState.Normal:
                        if (item.IsModified())
                        {
                            return true;
                        }
                        break;
                    case EditedItemState.New:
                        return true;
                    case EditedItemState.Deleted:
                    default:
                        throw new ArgumentOutOfRangeException();
                }
            }

            return _deletedDictionaries.Count > 0;
        }

        /// <summary>
        /// Opens the entries editor on a snapshot of the listed dictionaries with null as the
        /// dictionary to edit. Show returns at once, so the Closed handler attached afterwards
        /// still runs; it adds a New row only if the editor produced a dictionary.
        /// </summary>
        private void CreateNewDict()
        {
            var form = new EntriesEditorForm(_root, new List<Dictionary>(_dictionaries.Select(x => x.Dictionary)), null);
            form.PseudoParent = this;
            form.Show();
            form.Closed += (e, m) =>
                          {
                              if (form.CreatedDictionary != null)
                              {
                                  dictionariesBindingSource.Add(EditedDictionaryDescriptor.CreateNew(form.CreatedDictionary));
                              }

                              UpdateDictsToolbar();
                          };
        }

        /// <summary>
        /// Edits the topmost selected row. Its callers (toolbar button, context menu, double click)
        /// are only active with exactly one selected row; First throws InvalidOperationException on
        /// an empty selection.
        /// </summary>
        private void EditSelectedDict()
        {
            var selectedDescriptor = GetSortedSelection().First();
            if (selectedDescriptor == null)
            {
                throw new InvalidOperationException();
            }
            
            var form = new EntriesEditorForm(_root, new List<Dictionary>(_dictionaries.Select(x => x.Dictionary)), selectedDescriptor.Dictionary);

            _root.FormsManager.Add(form);
            form.PseudoParent = this;
            form.Show();
            // The toolbar is updated first, and the finally block takes the form out of
            // FormsManager even if that update throws.
            form.Closed += (e, m) =>
                           {
                               try
                               {
                                   UpdateDictsToolbar();
                               }
                               finally
                               {
                                   _root.FormsManager.Remove(form);                                   
                               }
                           };
        }

        /// <summary>
        /// Finds a listed dictionary by path, case-insensitively; returns null when none matches.
        /// </summary>
        private Dictionary GetDictionary(string path)
        {
            return _dictionaries.Select(x => x.Dictionary).FirstOrDefault(dict => string.Compare(dict.UserData.Path, path, true) == 0);
        }

        /// <summary>
        /// Reports whether the selection holds any disabled and any enabled descriptor, and stops
        /// scanning once both are found; an empty selection leaves both false. Note the order of
        /// the out parameters: disabled first, then enabled.
        /// </summary>
        private void GetSelectedDictsEnabledState(out bool disabled, out bool enabled)
        {
            enabled = false;
            disabled = false;

            foreach (var eachDescriptor in GetSelection())
            {
                if (eachDescriptor.Enabled)
                {
                    enabled = true;
                }
                else
                {
                    disabled = true;
                }

                if (enabled && disabled)
                {
                    break;
                }
            }
        }

        /// <summary>
        /// Selection is cell-based: each selected cell is mapped to its row, the new-row
        /// placeholder is dropped and duplicates removed. Example: two cells on row 0 and one on
        /// row 2 give two rows. The result is lazy and is recomputed on each enumeration.
        /// </summary>
        private IEnumerable<DataGridViewRow> GetSelectedRows()
        {
            return grid.SelectedCells.Cast<DataGridViewCell>().Select(x => grid.Rows[x.RowIndex]).Where(x => !x.IsNewRow).Distinct();
        }

        /// <summary>
        /// Order follows grid.SelectedCells, not row order; use GetSortedSelection when row order
        /// matters.
        /// </summary>
        private IEnumerable<EditedDictionaryDescriptor> GetSelection()
        {
            return GetSelectedRows().Select(x => _dictionaries[x.Index]);
        }

        private int GetSelectionSize()
        {
            return GetSelectedRows().Count();
        }

        private IEnumerable<EditedDictionaryDescriptor> GetSortedSelection()
        {
            return GetSelectedRows().OrderBy(x => x.Index).Select(x => _dictionaries[x.Index]);
        }

        private void ChangePriorityForSelectedItems(Priority priority)
        {
            ModifySelectedDicts(descriptor => descriptor.Priority = priority);
        }

        private void InitializeDirections()
        {
            foreach (var direction in ComboBoxItemsStore.Directions)
            {
                colDirection.Items.Add(direction);
            }
        }

        /// <summary>
        /// DoubleBuffered is not public on DataGridView, so it is set through reflection.
        /// </summary>
        private void InitializeGrid()
        {
            // Setting doubleBuffered to diminish the flashing
            typeof(DataGridView).InvokeMember("DoubleBuffered",
                                              BindingFlags.NonPublic | BindingFlags.Instance | BindingFlags.SetProperty,
                                              null,
                                              grid,
                                              new object[] { true });

            // Priority choices in the grid leave out VeryLow, matching the Low, Normal and High
            // entries of the priority menus.
            prioritiesBindingSource.DataSource = ComboBoxItemsStore.Priorities.Where(x => x.Item != Priority.VeryLow).ToList();
            InitializeDirections();

            grid.CellParsing += OnGridCellParsing;
            // Mono raises no CellParsing and starts a combo editor on no item: the items' converter
            // parses the edited text, and the editor starts on the cell's item.
            grid.EditingControlShowing += (sender, e) => { if (e.Control is ComboBox) ((ComboBox)e.Control).SelectedItem = grid.CurrentCell.Value; };
        }

        /// <summary>
        /// Turns a string into the first priority or direction item whose ToString equals it; First
        /// throws when no item matches.
        /// </summary>
        internal class ComboItemConverter : TypeConverter
        {
            public override bool CanConvertFrom(ITypeDescriptorContext context, Type sourceType)
            {
                return sourceType == typeof(string);
            }

            public override object ConvertFrom(ITypeDescriptorContext context, System.Globalization.CultureInfo culture, object value)
            {
                return ComboBoxItemsStore.Priorities.Cast<object>().Concat(ComboBoxItemsStore.Directions).First(x => x.ToString().Equals(value));
            }
        }

        /// <summary>
        /// The same three priority actions are added to both the context menu and the toolbar
        /// drop-down, and each one calls ChangePriorityForSelectedItems.
        /// </summary>
        private void InitializePriorityChanger()
        {
            cmiPriority.Text = Properties.Resources.ColumnPriority;

            cmiPriority.DropDownItems.Add(Properties.Resources.LowPriority, Properties.Resources.priority_low).Click += (sender, e) => ChangePriorityForSelectedItems(Priority.Low);
            cmiPriority.DropDownItems.Add(Properties.Resources.NormalPriority, Properties.Resources.priority_normal).Click += (sender, e) => ChangePriorityForSelectedItems(Priority.Normal);
            cmiPriority.DropDownItems.Add(Properties.Resources.HighPriority, Properties.Resources.priority_high).Click += (sender, e) => ChangePriorityForSelectedItems(Priority.High);

            tsbPriority.DropDownItems.Add(Properties.Resources.LowPriority, Properties.Resources.priority_low).Click += (sender, e) => ChangePriorityForSelectedItems(Priority.Low);
            tsbPriority.DropDownItems.Add(Properties.Resources.NormalPriority, Properties.Resources.priority_normal).Click += (sender, e) => ChangePriorityForSelectedItems(Priority.Normal);
            tsbPriority.DropDownItems.Add(Properties.Resources.HighPriority, Properties.Resources.priority_high).Click += (sender, e) => ChangePriorityForSelectedItems(Priority.High);
        }

        /// <summary>
        /// OnCellDoubleClick opens the editor only on read-only columns, so a double click on the
        /// editable Enabled, Direction and Priority cells still edits the cell.
        /// </summary>
        private bool IsCellReadOnly(int colIndex)
        {
            return grid.Columns[colIndex].ReadOnly;
        }

        private bool IsEditing()
        {
            return grid.IsCurrentCellInEditMode;
        }

        /// <summary>
        /// Clears both the rows and the removal record, then wraps each root dictionary with Create
        /// rather than CreateNew, which is used for additions. The delegate returns null, so no row
        /// is selected.
        /// </summary>
        private void LoadDicts()
        {
            dictionariesBindingSource.Clear();
            _deletedDictionaries.Clear();
            AlterEntries(() =>
                        {
                            foreach (var dictionary in _root.Dictionaries)
                            {
                                dictionariesBindingSource.Add(EditedDictionaryDescriptor.Create(dictionary));
                            }

                            return null;
                        });
        }

        /// <summary>
        /// Changes only the descriptors, which SaveDicts writes back later; the grid is repainted
        /// afterwards because the values were changed outside the grid.
        /// </summary>
        private void ModifySelectedDicts(ModifyDictionaryDelegate modifyDictionaryDelegate)
        {
            foreach (var descriptor in GetSelection())
            {
                modifyDictionaryDelegate(descriptor);
            }

            grid.Refresh();
            UpdateDictsToolbar();
        }

        /// <summary>
        /// Tries every selected dictionary even after one fails, and shows a single error box for
        /// all failures; each failure is logged.
        /// </summary>
        private void RefreshSelectedDicts()
        {
            bool exceptionThrown = false;
            foreach (var selected in GetSelection())
            {
                try
                {
                    _root.RefreshDictionary(selected.Dictionary);
                }
                catch (DictionaryException ex)
                {
                    Logging.Error(GetType(), ex, "Dictionary could not be refreshed.");
                    exceptionThrown = true;
                }
            }
            if (exceptionThrown)
            {
                MessageBox.Show(Properties.Resources.DictionaryRefreshError, Properties.Resources.MessageBoxCaption, MessageBoxButtons.OK, MessageBoxIcon.Error);
            }

            grid.Refresh();
        }

        /// <summary>
        /// The descriptor to select afterwards is the row below the last selected one, or else the
        /// last remaining row. Example: five rows with 1 and 3 selected gives index 4; after
        /// removal that descriptor sits at index 2, and Select finds it by reference.
        /// </summary>
        private void RemoveSelectedDicts()
        {
            if (GetSelectedRows().Count() == 0)
            {
                return;
            }

            var deleteCompletely = new List<EditedDictionaryDescriptor>();
            EditedDictionaryDescriptor selectedEntry = null;

            int columnIndex = grid.CurrentCell != null ? grid.CurrentCell.ColumnIndex : 0;
            int selectedRowIndex = LastSelectedRowIndex + 1;
            if (selectedRowIndex < _dictionaries.Count)
            {
                selectedEntry = _dictionaries[selectedRowIndex];
            }

            // Only Normal items are recorded for restoring on Cancel; New ones did not exist
            // before this session. Rows are collected first and removed afterwards, because
            // GetSelection is lazy over the grid's selected cells and removing rows while
            // enumerating would change it.
            foreach (var eachItem in GetSelection())
            {
                if (eachItem.State == EditedItemState.Normal)
                {
                    _deletedDictionaries.Add(eachItem);
                }
                _root.RemoveDictionary(eachItem.Dictionary);
                deleteCompletely.Add(eachItem);
            }

            AlterEntries(() =>
                        {
                            foreach (var entry in deleteCompletely)
                            {
                                dictionariesBindingSource.Remove(entry);
                            }
                            return null;
                        });

            if (selectedEntry == null)
            {
                selectedEntry = _dictionaries.LastOrDefault();
            }

            if (selectedEntry != null)
            {
                Select(selectedEntry, columnIndex);
            }

            UpdateDictsToolbar();
        }

        /// <summary>
        /// Removes the dictionaries added in this session from _root and re-adds the removed ones
        /// by path. Descriptor edits need no undo here because they were never written back.
        /// </summary>
        private void RevertDicts()
        {
            foreach (var item in _dictionaries)
            {
                switch (item.State)
                {
                    case EditedItemState.New:
                        _root.RemoveDictionary(item.Dictionary);
                        break;
                    case EditedItemState.Deleted:
                    case EditedItemState.Normal:
                    default:
                        break;
                }
            }

            foreach (var item in _deletedDictionaries)
            {
                // Added back with the settings it had, not with the defaults of a new one.
                var userData = item.Dictionary.UserData;
                _root.AddNewDictionary(userData.Path).UpdateUserSettings(userData.Enabled, userData.EntryTextDirection, userData.Priority);
            }
        }

        /// <summary>
        /// Writes Enabled, Direction and Priority to each modified descriptor's dictionary, whether
        /// New or Normal; as in AreDictsModified, a Deleted state throws.
        /// </summary>
        private void SaveDicts()
        {
            foreach (var item in _dictionaries)
            {
                switch (item.State)
                {
                    case EditedItemState.Normal:
                    case EditedItemState.New:
                        if(item.IsModified())
                        {
                            item.Dictionary.UpdateUserSettings(item.Enabled, item.Direction, item.Priority);
                        }
                        break;
                    case EditedItemState.Deleted:
                    default:
                        throw new ArgumentOutOfRangeException();
                }
            }
        }

        /// <summary>
        /// The descriptor is looked up by reference, so this works after indices shift; it must be
        /// in _dictionaries, since IndexOf returns -1 otherwise and Rows[-1] throws.
        /// </summary>
        private void Select(EditedDictionaryDescriptor descriptor, int column = 0)
        {
            if (descriptor != null)
            {
                int rowIndex = _dictionaries.IndexOf(descriptor);

                grid.CurrentCell = null;
                grid.CurrentCell = grid.Rows[rowIndex].Cells[column];
            }
        }

        private void SelectAll()
        {
            grid.SelectAll();
        }

        /// <summary>
        /// Edit needs exactly one selected row; remove, refresh, enable and priority need at least
        /// one.
        /// </summary>
        private void UpdateDictsToolbar()
        {
            var selectionSize = GetSelectionSize();
            tsbRemoveDict.Enabled = selectionSize > 0;
            tsbRefreshDict.Enabled = selectionSize > 0;
            tsbEditDict.Enabled = selectionSize == 1;
            tsbEnabled.Enabled = selectionSize > 0;
            tsbPriority.Enabled = selectionSize > 0;
        }
        
        #region Events

        /// <summary>
        /// Ctrl+A acts only when the grid has focus, and Insert and Delete are ignored while a cell
        /// is being edited. The key is still passed on to the base handler afterwards.
        /// </summary>
        protected override bool ProcessCmdKey(ref Message msg, Keys keyData)
        {
            if (Utilities.Is(keyData, Keys.A | Keys.Control) && grid.Focused)
            {
                SelectAll();
            }
            if (Utilities.Is(keyData, Keys.Insert) && !IsEditing())
            {
                CreateNewDict();
            }
            if (Utilities.Is(keyData, Keys.Delete) && !IsEditing())
            {
                RemoveSelectedDicts();
            }
            return base.ProcessCmdKey(ref msg, keyData);
        }

        /// <summary>
        /// Escape during a cell edit only cancels that edit and returns true, so it does not reach
        /// CancelButton and close the form; otherwise Escape goes to the base handler as usual.
        /// </summary>
        protected override bool ProcessDialogKey(Keys keyData)
        {
            if (keyData == Keys.Escape && grid.IsCurrentCellInEditMode)
            {
                grid.CancelEdit();
                return true;
            }
            return base.ProcessDialogKey(keyData);
        }

        private void OnAddDictButtonClick(object sender, EventArgs e)
        {
            AddExistingDictionary();
        }

        /// <summary>
        /// Called by OnlineDictsManager once it has added a dictionary; the dictionary gets a New
        /// row, just like a local addition.
        /// </summary>
        private void OnAddDictionaryUI(object sender, InputEventArgs<Dictionary> e)
        {
            dictionariesBindingSource.Add(EditedDictionaryDescriptor.CreateNew(e.Input));
            UpdateDictsToolbar();
        }

        /// <summary>
        /// A fresh manager is made per click, and its lookup events are answered from this form's
        /// list by path rather than from _root.
        /// </summary>
        private void OnAddOnlineDictsButtonClick(object sender, EventArgs e)
        {
            var manager = new OnlineDictsManager(_root, this);
            manager.GetLoadedDictionary += OnGetLoadedDictionary;
            manager.GetLoadedDictionaryId += OnGetLoadedDictionaryId;
            manager.IsDictionaryLoaded += OnIsDictionaryLoaded;
            manager.AddDictionaryUI += OnAddDictionaryUI;
            manager.RefreshDictionaryUI += OnRefreshDictionaryUI;
            manager.AddOnlineDicts();
        }

        /// <summary>
        /// e.RowIndex &gt;= 0 excludes double clicks on the column header, whose row index is -1.
        /// </summary>
        private void OnCellDoubleClick(object sender, DataGridViewCellEventArgs e)
        {
            if (GetSelectionSize() == 1 
                && IsCellReadOnly(e.ColumnIndex) 
                && e.RowIndex >= 0)
            {
                EditSelectedDict();
            }
        }

        private void OnContextMenuDictsRefreshClick(object sender, EventArgs e)
        {
            RefreshSelectedDicts();
        }

        private void OnContextMenuDictsRemoveClick(object sender, EventArgs e)
        {
            RemoveSelectedDicts();
        }

        private void OnContextMenuEditEntries(object sender, EventArgs e)
        {
            EditSelectedDict();
        }

        private void OnCreateDictButtonClick(object sender, EventArgs e)
        {
            CreateNewDict();
        }

        /// <summary>
        /// Enables items the same way UpdateDictsToolbar does, then sets the check marks: Enable is
        /// checked only when every selected row is enabled, Disable only when every one is
        /// disabled. Example: two enabled and one disabled row set both flags, so neither item is
        /// checked; an empty selection also checks neither.
        /// </summary>
        private void OnDictionaryContextMenuOpening(object sender, CancelEventArgs e)
        {
            var selectionSize = GetSelectionSize();
            cmiEdit.Enabled = selectionSize == 1;
            cmiRefresh.Enabled = selectionSize > 0;
            cmiRemove.Enabled = selectionSize > 0;
            cmiEnable.Enabled = selectionSize > 0;
            cmiDisable.Enabled = selectionSize > 0;
            cmiPriority.Enabled = selectionSize > 0;

            bool enabled, disabled;
            GetSelectedDictsEnabledState(out disabled, out enabled);

            if (enabled == disabled)
            {
                cmiEnable.Checked = false;
                cmiDisable.Checked = false;
            }
            else if (enabled)
            {
                cmiEnable.Checked = true;
                cmiDisable.Checked = false;
            }
            else
            {
                cmiEnable.Checked = false;
                cmiDisable.Checked = true;
            }
        }

        private void OnDisableSelection(object sender, EventArgs e)
        {
            ModifySelectedDicts(descriptor => descriptor.Enabled = false);
        }

        private void OnEditSelectedDict(object sender, EventArgs e)
        {
            EditSelectedDict();
        }

        /// <summary>
        /// Same check-mark rule as the context menu, applied to the toolbar's Enable and Disable
        /// items.
        /// </summary>
        private void OnEnabledDisabledMenuOpening(object sender, EventArgs e)
        {
            bool enabled, disabled;
            GetSelectedDictsEnabledState(out disabled, out enabled);

            if (enabled == disabled)
            {
                miEnable.Checked = false;
                miDisable.Checked = false;
            }
            else if (enabled)
            {
                miEnable.Checked = true;
                miDisable.Checked = false;
            }
            else
            {
                miEnable.Checked = false;
                miDisable.Checked = true;
            }
        }

        private void OnEnableSelection(object sender, EventArgs e)
        {
            ModifySelectedDicts(descriptor => descriptor.Enabled = true);
        }

        /// <summary>
        /// Runs after either result, so machine settings such as the last browse directory are kept
        /// even when the dialog is cancelled.
        /// </summary>
        private void OnFormClosed(object sender, FormClosedEventArgs e)
        {
            _root.MachineSettings.CheckIn();
        }

        /// <summary>
        /// Any result other than Cancel saves. On Cancel, additions and removals already made in
        /// _root are undone, while descriptor edits are simply dropped.
        /// </summary>
        private void OnFormClosing(object sender, FormClosingEventArgs e)
        {
            if (DialogResult == DialogResult.Cancel)
            {
                if (AreDictsModified())
                {
                    RevertDicts();                    
                }
                _root.UserSettings.Revert();
            }
            else
            {
                if (AreDictsModified())
                {
                    SaveDicts();
                }
                _root.UserSettings.CheckIn();
            }            
        }

        private void OnGetLoadedDictionary(object sender, InputOutputEventArgs<string, Dictionary> e)
        {
            e.Output = GetDictionary(e.Input);
        }

        /// <summary>
        /// Answers with the listed dictionary's entries Id, or Guid.Empty when no listed dictionary
        /// has that path.
        /// </summary>
        private void OnGetLoadedDictionaryId(object sender, InputOutputEventArgs<string, Guid> e)
        {
            e.Output = GetDictionary(e.Input) != null ? GetDictionary(e.Input).Entries.Id : Guid.Empty;
        }

        /// <summary>
        /// Turns the edited text of the priority or direction cell into the store item whose
        /// ToString matches; First throws if none does. ParsingApplied stops the grid from running
        /// its own parsing on the value.
        /// </summary>
        private void OnGridCellParsing(object sender, DataGridViewCellParsingEventArgs e)
        {
            if (e.ColumnIndex == colPriority.Index)
            {
                e.Value = ComboBoxItemsStore.Priorities.First(x => x.ToString().Equals(e.Value));
                e.ParsingApplied = true;
            }
            else if (e.ColumnIndex == colDirection.Index)
            {
                e.Value = ComboBoxItemsStore.Directions.First(x => x.ToString().Equals(e.Value));
                e.ParsingApplied = true;
            }
        }

        private void OnIsDictionaryLoaded(object sender, InputOutputEventArgs<string, bool> e)
        {
            e.Output = GetDictionary(e.Input) != null;
        }

        /// <summary>
        /// Repaints the rows after the manager has refreshed a dictionary and updates the toolbar.
        /// </summary>
        private void OnRefreshDictionaryUI(object sender, InputEventArgs<Dictionary> e)
        {
            grid.Refresh();
            UpdateDictsToolbar();
        }

        private void OnRefreshDictsButtonClick(object sender, EventArgs e)
        {
            RefreshSelectedDicts();
        }

        private void OnRemoveDictsButtonClick(object sender, EventArgs e)
        {
            RemoveSelectedDicts();
        }

        #endregion
    }
}
