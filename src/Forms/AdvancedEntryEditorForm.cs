/*
 * Edits a list of entry descriptors one at a time and writes them to the chosen dictionary when
 * the dialog closes with OK. Navigation copies the editors back into the current descriptor before
 * moving, and UpdateView loads the next one. Translation suggestions come from a provider called
 * on a worker thread; results reach the UI thread through BeginInvoke and are dropped unless they
 * belong to the latest lookup. Suggestions form a two-level tree of check boxes that stays in step
 * with the comma-separated To text in both directions, with _ignoreTranslationsCheckStateChanged
 * breaking the feedback loop. Machine and user settings are checked out in the constructor and
 * checked in when the form closes, whatever the result.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Text;
using System.Text.RegularExpressions;
using System.Threading;
using System.Windows.Forms;
using Aga.Controls.Tree;
using TeachMe.Application.ComboItems;
using TeachMe.Application.Configuration;
using TeachMe.Application.Data;
using TeachMe.Application.Events;
using TeachMe.Application.Exceptions;
using TeachMe.Application.Properties;
using TeachMe.Application.Translators;

namespace TeachMe.Application.Forms
{
    public partial class AdvancedEntryEditorForm : PseudoModalForm
    {
        /// <summary>
        /// Descriptors created by AddNew. Each one is also appended to _entries, and GetNewEntries
        /// hands out this list itself.
        /// </summary>
        private readonly List<EditedEntryDescriptor> _newEntries = new List<EditedEntryDescriptor>();

        /// <summary>
        /// The caller's list, edited in place and extended by AddNew. UpdateView indexes it at
        /// _currentItemIdx, so it must hold at least one descriptor when the form is shown.
        /// </summary>
        private readonly List<EditedEntryDescriptor> _entries;
        private readonly Root _root;
        /// <summary>
        /// Guards _translating, which the worker thread writes and UpdateTranslationsToolbar reads
        /// on the UI thread.
        /// </summary>
        private readonly object _translatingLock = new object();
        /// <summary>
        /// True while this class sets check states itself. OnModelNodesChanged then returns at
        /// once, so tbTo is only rewritten by user clicks.
        /// </summary>
        private bool _ignoreTranslationsCheckStateChanged;
        /// <summary>
        /// Index into _entries of the descriptor shown in the editors; the Move methods change it
        /// only after UpdateCurrent has saved the editors.
        /// </summary>
        private int _currentItemIdx;
        private SymbolsForm _symbolsForm;
        /// <summary>
        /// The From, To or Example box that last received Enter and has not left yet; symbols from
        /// the symbols window are typed into it.
        /// </summary>
        private TextBox _focusedEditor;
        private readonly TreeModel _modelTranslations;
        private bool _translating;
        /// <summary>
        /// The latest lookup; results of any other lookup are dropped when they arrive.
        /// </summary>
        private TranslateThreadContext _translateContext;

        /// <summary>
        /// Settings are checked out before the controls exist. InitializeDictionaries must follow
        /// InitializeComponent, because it fills cbDictionary and selecting an item already runs
        /// OnSelectedDictionaryChanged.
        /// </summary>
        public AdvancedEntryEditorForm(Root root, List<EditedEntryDescriptor> entries, Data.Dictionary defaultSelection)
        {
            _root = root;
            _entries = entries;
            _modelTranslations = new TreeModel();
            Dictionary = defaultSelection;

            // Paired with the CheckIn calls at the end of OnFormClosed.
            _root.MachineSettings.CheckOut();
            _root.UserSettings.CheckOut();

            InitializeComponent();

            InitializeDictionaries(root, defaultSelection);

            // Check box edits in the tree raise NodesChanged, which OnModelNodesChanged turns into
            // edits of tbTo.
            _modelTranslations.NodesChanged += OnModelNodesChanged;
            tvTranslations.Model = _modelTranslations;

            cbPriority.FillPriorities();
            cbTranslateAutomatically.Checked = _root.UserSettings.TranslateAutomatically.Value;

            // Restores the symbols window if it was open when a previous editor closed (see
            // OnFormClosing).
            if (_root.UserSettings.ShowSymbols.Value)
            {
                tsbDisplaySymbols.Checked = true;
                AdjustSymbolsForm();
            }

            WindowProportions.Lock(this, _root.MachineSettings);
        }

        /// <summary>
        /// A given dictionary is the only choice and the combo is locked. Otherwise every
        /// dictionary is listed and the last one edited on this machine is preselected; if none
        /// matches, nothing is selected, Dictionary stays null and OK stays disabled.
        /// </summary>
        private void InitializeDictionaries(Root root, Data.Dictionary defaultSelection)
        {
            if (defaultSelection != null)
            {
                Dictionary = defaultSelection;
                var item = new ComboBoxItem<Data.Dictionary>(Dictionary, Dictionary.Entries.Name);
                cbDictionary.Items.Add(item);
                cbDictionary.SelectedItem = item;
                cbDictionary.Enabled = false;
            }
            else
            {
                var lastEditedDictionaryPath = _root.MachineSettings.LastEditedDictionaryPath;

                foreach (var dictionary in root.Dictionaries)
                {
                    var item = new ComboBoxItem<Data.Dictionary>(dictionary, dictionary.Entries.Name);
                    cbDictionary.Items.Add(item);

                    // The path comparison ignores case; if several dictionaries match, the last
                    // one listed stays selected.
                    if (String.Compare(dictionary.UserData.Path, lastEditedDictionaryPath, true) == 0)
                    {
                        cbDictionary.SelectedItem = item;
                    }
                }
            }
        }

        /// <summary>
        /// Loads the current descriptor into the editors. Setting the text fires OnFromChanged and
        /// OnToChanged. It then clears the old suggestions, starts a lookup if automatic
        /// translation is on, and refreshes toolbars and the duplicate marker.
        /// </summary>
        private void UpdateView()
        {
            var current = _entries[_currentItemIdx];

            tbFrom.Text = current.From;
            tbTo.Text = current.To;
            tbExample.Text = current.Example;
            cbPriority.Priority = current.Priority;

            // Suggestions for the previous entry are dropped before the new word is shown or
            // translated, and so are those of a lookup still running.
            _modelTranslations.Nodes.Clear();
            _translateContext = null;

            // CanTranslate is false without a dictionary, which keeps Translate from dereferencing
            // a null Dictionary here.
            if (cbTranslateAutomatically.Checked && CanTranslate())
            {
                Translate();
            }
            else
            {
                UpdateTranslationsToolbar();
            }

            UpdateMainToolbar();
            ValidateFrom();
        }

        private bool CanTranslate()
        {
            var translators = GetAvailableTranslators();
            return translators != null && translators.Length > 0;
        }

        /// <summary>
        /// Returns null when there is no dictionary, when either language code is empty, or when
        /// Languages does not know a code; otherwise it returns the providers for that language
        /// pair.
        /// </summary>
        private ITranslationProvider[] GetAvailableTranslators()
        {
            if (Dictionary == null)
            {
                return null;
            }

            var from = Dictionary.Entries.From;
            var to = Dictionary.Entries.To;

            if (String.IsNullOrEmpty(from) || String.IsNullOrEmpty(to))
            {
                return null;
            }

            var fromLanguageItem = Singleton<Languages>.Instance.GetByCode(from);
            var toLanguageItem = Singleton<Languages>.Instance.GetByCode(to);

            return fromLanguageItem == null || toLanguageItem == null
                ? null
                : Translators.Translators.GetAvailableTranslators(fromLanguageItem, toLanguageItem);
        }

        /// <summary>
        /// For example, with 3 entries at index 0, First and Previous are disabled, Next and Last
        /// are enabled, and the label reads "(1/3)".
        /// </summary>
        private void UpdateMainToolbar()
        {
            tsbFirst.Enabled = _currentItemIdx != 0;
            tsbLast.Enabled = _currentItemIdx != _entries.Count - 1;
            tsbPrevious.Enabled = _currentItemIdx > 0;
            tsbNext.Enabled = _currentItemIdx < _entries.Count - 1;

            tstProgress.Text = String.Format("({0}/{1})", _currentItemIdx + 1, _entries.Count);
        }

        /// <summary>
        /// Copies the editors back into the shown descriptor. Every navigation calls this before
        /// changing _currentItemIdx, otherwise the edits would land on the wrong entry or be lost.
        /// </summary>
        private void UpdateCurrent()
        {
            var current = _entries[_currentItemIdx];
            current.To = tbTo.Text;
            current.From = tbFrom.Text;
            current.Example = tbExample.Text;
            current.Priority = cbPriority.Priority;
        }

        /// <summary>
        /// FormClosing has already run. On OK the editors are copied once more and the dictionary
        /// path and auto-translate choice are remembered; settings are checked in in every case.
        /// </summary>
        private void OnFormClosed(object sender, FormClosedEventArgs e)
        {
            if (_symbolsForm != null && _symbolsForm.Visible)
            {
                _symbolsForm.Close();
            }

            if (DialogResult == DialogResult.OK)
            {
                UpdateCurrent();

                if (Dictionary != null)
                {
                    _root.MachineSettings.LastEditedDictionaryPath = Dictionary.UserData.Path;
                }

                _root.UserSettings.TranslateAutomatically.Value = cbTranslateAutomatically.Checked;
            }

            _root.UserSettings.CheckIn();
            _root.MachineSettings.CheckIn();
        }

        /// <summary>
        /// ShowSymbols is stored even on Cancel. Saving happens only on OK without
        /// SkipSavingOnExit. A DictionaryException cancels the close, so the dialog stays open with
        /// the edits intact; other exceptions are not caught here.
        /// </summary>
        private void OnFormClosing(object sender, FormClosingEventArgs e)
        {
            _root.UserSettings.ShowSymbols.Value = tsbDisplaySymbols.Checked;

            if (DialogResult != DialogResult.OK || SkipSavingOnExit)
            {
                return;
            }

            try
            {
                UpdateCurrent();
                Dictionary.UpdateEntries(_entries);
            }
            catch (DictionaryException ex)
            {
                e.Cancel = true;
                Logging.Error(GetType(), ex, "Error updating entries.");
                MessageBox.Show(Resources.DictionarySaveError, Resources.MessageBoxCaption,
                    MessageBoxButtons.OK, MessageBoxIcon.Error);
            }
        }

        private void OnTranslateClick(object sender, EventArgs e)
        {
            Translate();
        }

        /// <summary>
        /// Strips the From text and returns without a lookup when nothing is left. The inputs are
        /// copied from the controls into a context recorded as the latest one, and the worker runs
        /// the blocking provider call off the UI thread.
        /// </summary>
        private void Translate()
        {
            var from = NormalizeFromText(tbFrom.Text);

            if (String.IsNullOrEmpty(from))
            {
                return;
            }

            var context = new TranslateThreadContext
            {
                Word = from,
                From = Dictionary.Entries.From,
                To = Dictionary.Entries.To,
                TranslationProvider = (ITranslationProvider) tcbTranslators.SelectedItem
            };
            _translateContext = context;

            var thread = new Thread(TranslateThreadWorker)
            {
                CurrentUICulture = Thread.CurrentThread.CurrentUICulture // propagate to worker thread
            };

            thread.Start(context);
        }

        /// <summary>
        /// Removes everything from the first '[' to the last ']' on a line (the match is greedy),
        /// then trims. For example, "a [x] b [y]" becomes "a".
        /// </summary>
        private static string NormalizeFromText(string from)
        {
            if (!String.IsNullOrEmpty(from))
            {
                from = Regex.Replace(from, "\\[.*\\]", String.Empty);
            }

            if (!String.IsNullOrEmpty(from))
            {
                from = from.Trim();
            }

            return from;
        }

        /// <summary>
        /// Runs on the UI thread. A result whose context is not the latest is discarded. Each key
        /// becomes a top-level node and each of its strings a child, all unchecked, with the flag
        /// set so building the tree does not touch tbTo. A key with an empty array ends up as a
        /// leaf.
        /// </summary>
        private void AddTranslations(TranslateThreadContext context, Dictionary<string, string[]> translations)
        {
            if (context != _translateContext)
            {
                return;
            }

            _modelTranslations.Nodes.Clear();

            try
            {
                _ignoreTranslationsCheckStateChanged = true;
                tvTranslations.BeginUpdate();

                foreach (var trans in translations)
                {
                    var firstLevelChild = new Node(trans.Key) {CheckState = CheckState.Unchecked};

                    _modelTranslations.Nodes.Add(firstLevelChild);

                    foreach (var subTrans in trans.Value)
                    {
                        var node = new Node(subTrans) {CheckState = CheckState.Unchecked};
                        firstLevelChild.Nodes.Add(node);
                    }
                }

                if (_modelTranslations.Nodes.Count > 0) tvTranslations.ExpandAll();

                tvTranslations.EndUpdate();
                // Leaves are checked from the To text first, because UpdateParentsCheckState
                // derives each parent from its children.
                UpdateTranslatedTextsCheckState();
                UpdateParentsCheckState();
            }
            finally
            {
                _ignoreTranslationsCheckStateChanged = false;
            }
        }

        /// <summary>
        /// Splits tbTo on commas that are not inside parentheses: the lookahead requires that the
        /// text after the comma reaches '(' or the end before any ')'. For example, "cat, dog (pet,
        /// animal), mouse" gives "cat", "dog (pet, animal)" and "mouse". Empty pieces are dropped.
        /// </summary>
        private IEnumerable<String> ExtractToValues()
        {
            var splitterRegex = new Regex(@",\s*(?=[^)]*(?:\(|$))");
            var variants = splitterRegex.Split(tbTo.Text);
            var returnValue = new List<String>();

            foreach (var to in variants)
            {
                var toValue = to.Trim();

                if (!String.IsNullOrEmpty(toValue))
                {
                    returnValue.Add(toValue);
                }
            }

            return returnValue;
        }

        /// <summary>
        /// Worker-thread body. It marks a lookup as running so the Translate button greys out,
        /// calls the provider, and posts the result back. Everything that touches controls goes
        /// through the Safe methods.
        /// </summary>
        private void TranslateThreadWorker(object obj)
        {
            lock (_translatingLock)
            {
                _translating = true;
            }

            try
            {
                SafeUpdateTranslationsToolbar();

                var context = obj as TranslateThreadContext;

                if (context == null)
                {
                    throw new InvalidOperationException();
                }

                // Blocking call; it runs here so the form stays responsive while the provider
                // works.
                var translations = context.TranslationProvider.Translate(context.Word, context.From, context.To);
                SafeAddTranslations(context, translations);
            }
            catch (Exception ex)
            {
                // A failed lookup only leaves the suggestions empty.
                Logging.Error(GetType(), ex, "Translation failed.");
            }
            finally
            {
                // Runs also when the provider throws, so the Translate button is enabled again
                // afterwards.
                lock (_translatingLock)
                {
                    _translating = false;
                }

                SafeUpdateTranslationsToolbar();
            }
        }

        /// <summary>
        /// BeginInvoke only queues the call. The staleness test in AddTranslations therefore runs
        /// when the UI thread gets to it, so a navigation in between still discards the result.
        /// </summary>
        private void SafeAddTranslations(TranslateThreadContext context, Dictionary<string, string[]> translations)
        {
            if (InvokeRequired)
            {
                BeginInvoke(new AddTranslationsDelegate(AddTranslations), context, translations);
            }
            else
            {
                AddTranslations(context, translations);
            }
        }

        private void SafeUpdateTranslationsToolbar()
        {
            if (InvokeRequired)
            {
                BeginInvoke(new UpdateTranslationsToolbarDelegate(UpdateTranslationsToolbar));
            }
            else
            {
                UpdateTranslationsToolbar();
            }
        }

        private void OnSelectAllClick(object sender, EventArgs e)
        {
            SelectAll();
        }

        /// <summary>
        /// Checks only the leaves. The flag is not set, so any NodesChanged the model raises goes
        /// through OnModelNodesChanged and edits tbTo.
        /// </summary>
        private void SelectAll()
        {
            foreach (var node in GetTranslations())
            {
                node.CheckState = CheckState.Checked;
            }
        }

        /// <summary>
        /// Breadth-first walk that yields only nodes without children: the second-level
        /// translations, plus any top-level node that has none. It is lazy, so each enumeration
        /// reflects the tree at that moment.
        /// </summary>
        private IEnumerable<Node> GetTranslations()
        {
            var queue = new Queue<Node>(from Node node in _modelTranslations.Nodes select node);

            while (queue.Count > 0)
            {
                var current = queue.Dequeue();

                if (current.Nodes.Count == 0)
                {
                    yield return current;
                }
                else
                {
                    foreach (var child in current.Nodes)
                    {
                        queue.Enqueue(child);
                    }
                }
            }
        }

        private void OnDeselectAllClicked(object sender, EventArgs e)
        {
            foreach (var node in GetTranslations())
            {
                node.CheckState = CheckState.Unchecked;
            }
        }

        /// <summary>
        /// The first load of the editors happens once the form is on screen, after which all panels
        /// are refreshed.
        /// </summary>
        private void OnFormShown(object sender, EventArgs e)
        {
            UpdateView();
            UpdateButtons();
            UpdateTranslationsPanel();
            UpdateTranslationsToolbar();
            UpdateTexts();
        }

        /// <summary>
        /// A leaf is checked exactly when its text equals one of the To values, ignoring case. For
        /// example, To "Dog, cat" checks leaf "dog" and unchecks leaf "mouse".
        /// </summary>
        private void UpdateTranslatedTextsCheckState()
        {
            var toValues = ExtractToValues();

            foreach (var trans in GetTranslations())
            {
                var check = false;

                foreach (var to in toValues)
                {
                    if (string.Compare(to, trans.Text, true) == 0) // this entry is already present in 'To' field
                    {
                        check = true;
                        break;
                    }
                }

                trans.CheckState = check
                    ? CheckState.Checked
                    : CheckState.Unchecked;
            }
        }

        /// <summary>
        /// Turns a check box click into an edit of tbTo. The clicked node is e.Children[0]; only
        /// the Checked state adds, while Unchecked and Indeterminate remove. The affected texts are
        /// the node itself if it is a leaf, else its children. For example, To "dog, cat" and
        /// checking a parent with children "cat" and "kitten" gives "dog, cat, kitten"; unchecking
        /// it gives "dog".
        /// </summary>
        private void OnModelNodesChanged(object sender, TreeModelEventArgs e)
        {
            if (_ignoreTranslationsCheckStateChanged)
            {
                return;
            }

            var affectedTranslations = new List<String>();
            var topParent = (Node) e.Children[0];

            var targetCheckState = CheckState.Unchecked;

            if (topParent.CheckState == CheckState.Checked)
            {
                targetCheckState = CheckState.Checked;
            }

            if (topParent.Nodes.Count == 0)
            {
                affectedTranslations.Add(topParent.Text);
            }
            else
            {
                foreach (var node in topParent.Nodes)
                {
                    affectedTranslations.Add(node.Text);
                }
            }

            var toValues = ExtractToValues();
            var sb = new StringBuilder();

            foreach (var toValue in toValues)
            {
                var equalToValue = affectedTranslations.FirstOrDefault(x => string.Compare(toValue, x, true) == 0);

                // Matches are taken off the list so that checking does not append a value that is
                // already present.
                if (equalToValue != null) //same entry - do not alter this entry
                {
                    affectedTranslations.Remove(equalToValue);
                }

                if (equalToValue != null && targetCheckState != CheckState.Checked)
                    continue;

                sb.Append(toValue);
                sb.Append(", ");
            }

            if (targetCheckState == CheckState.Checked) //append all new selected items
            {
                foreach (var newSelectedItem in affectedTranslations)
                {
                    sb.Append(newSelectedItem);
                    sb.Append(", ");
                }
            }

            // Trim drops the trailing ", " separator. Setting the text fires OnToChanged, which
            // re-derives every leaf from the new text with the flag set.
            tbTo.Text = sb.ToString().Trim(',', ' ');
            UpdateParentsCheckState();
            UpdateTranslationsToolbar();
        }

        /// <summary>
        /// Derives each top-level node from its children: all checked gives Checked, some gives
        /// Indeterminate, none gives Unchecked. For example, 2 of 3 checked gives Indeterminate. A
        /// top-level node without children counts zero and is always set to Unchecked.
        /// </summary>
        private void UpdateParentsCheckState()
        {
            try
            {
                _ignoreTranslationsCheckStateChanged = true;

                foreach (var trans in _modelTranslations.Nodes)
                {
                    var affected = trans.Nodes.Count(x => x.CheckState == CheckState.Checked);

                    if (affected > 0)
                    {
                        trans.CheckState = affected == trans.Nodes.Count
                            ? CheckState.Checked
                            : CheckState.Indeterminate;
                    }
                    else
                    {
                        trans.CheckState = CheckState.Unchecked;
                    }
                }
            }
            finally
            {
                _ignoreTranslationsCheckStateChanged = false;
            }
        }

        /// <summary>
        /// Also fires during construction, when InitializeDictionaries selects an item. The current
        /// descriptor is not reloaded; only dictionary-dependent UI and the duplicate check are
        /// refreshed.
        /// </summary>
        private void OnSelectedDictionaryChanged(object sender, EventArgs e)
        {
            var item = cbDictionary.SelectedItem as ComboBoxItem<Data.Dictionary>;

            if (item != null)
            {
                Dictionary = item.Item;
            }

            UpdateButtons();
            UpdateTranslationsToolbar();
            UpdateTranslationsPanel();
            UpdateTexts();
            ValidateFrom();
        }

        /// <summary>
        /// Falls back to the raw language code when Languages does not recognise it.
        /// </summary>
        private void UpdateTexts()
        {
            if (Dictionary == null)
            {
                txFrom.Text = Resources.EntryEditorFromNoLang;
                txTo.Text = Resources.EntryEditorToNoLang;
                return;
            }

            var from = Dictionary.Entries.From;
            var to = Dictionary.Entries.To;
            var fromLang = Singleton<Languages>.Instance.GetByCode(from);
            var toLang = Singleton<Languages>.Instance.GetByCode(to);
            var fromLangName = fromLang != null ? fromLang.Localized : from;
            var toLangName = toLang != null ? toLang.Localized : to;
            
            txFrom.Text = String.Format(Resources.EntryEditorFrom, fromLangName);
            txTo.Text = String.Format(Resources.EntryEditorTo, toLangName);
        }

        /// <summary>
        /// OnFormClosing dereferences Dictionary when saving, so OK is offered only once one is
        /// chosen.
        /// </summary>
        private void UpdateButtons()
        {
            bOk.Enabled = Dictionary != null;
        }

        private void OnFirstClick(object sender, EventArgs e)
        {
            MoveToFirst();
        }

        private void MoveToFirst()
        {
            UpdateCurrent();
            _currentItemIdx = 0;
            UpdateView();
        }

        private void OnPreviousClick(object sender, EventArgs e)
        {
            MoveToPrevious();
        }

        /// <summary>
        /// There is no bounds check; callers act only while the matching toolbar button is enabled.
        /// </summary>
        private void MoveToPrevious()
        {
            UpdateCurrent();
            --_currentItemIdx;
            UpdateView();
        }

        private void OnNextClick(object sender, EventArgs e)
        {
            MoveToNext();
        }

        private void MoveToNext()
        {
            UpdateCurrent();
            ++_currentItemIdx;
            UpdateView();
        }

        private void OnLastClick(object sender, EventArgs e)
        {
            MoveToLast();
        }

        private void MoveToLast()
        {
            UpdateCurrent();
            _currentItemIdx = _entries.Count - 1;
            UpdateView();
        }

        private void OnNewClick(object sender, EventArgs e)
        {
            AddNew();
        }

        /// <summary>
        /// Saves the current editors, appends a fresh descriptor to both lists, shows it as the
        /// last entry and puts the cursor in From.
        /// </summary>
        private void AddNew()
        {
            UpdateCurrent();

            var descriptor = EditedEntryDescriptor.CreateNew();

            _newEntries.Add(descriptor);
            _entries.Add(descriptor);

            _currentItemIdx = _entries.Count - 1;

            UpdateView();

            tbFrom.Focus();
        }

        /// <summary>
        /// Translate needs non-blank From text and no running lookup. Select all is offered while
        /// some leaf is unchecked, and Deselect all while some leaf is checked.
        /// </summary>
        private void UpdateTranslationsToolbar()
        {
            lock (_translatingLock)
            {
                tsbTranslate.Enabled = tbFrom.Text.Trim().Length > 0 && !_translating;
            }

            tsbSelectAll.Enabled = _modelTranslations.Nodes.Count > 0 && GetTranslations().Any(x => x.CheckState != CheckState.Checked);
            tsbDeselectAll.Enabled = _modelTranslations.Nodes.Count > 0 && GetTranslations().Any(x => x.CheckState == CheckState.Checked);
        }

        /// <summary>
        /// Refills the provider list for the current language pair. The strip and tree are disabled
        /// when there is none; otherwise the first is selected, since Translate reads SelectedItem
        /// as the provider.
        /// </summary>
        private void UpdateTranslationsPanel()
        {
            tcbTranslators.Items.Clear();

            var enabled = true;
            var translators = GetAvailableTranslators();

            if (translators == null || translators.Length == 0)
            {
                enabled = false;
            }

            tsTranslations.Enabled = enabled;
            tvTranslations.Enabled = enabled;

            if (!enabled)
            {
                return;
            }

            foreach (var t in translators)
            {
                tcbTranslators.Items.Add(t);
            }

            tcbTranslators.SelectedIndex = 0;
        }

        /// <summary>
        /// Sets the flag so that re-checking leaves from the edited text does not write back into
        /// tbTo.
        /// </summary>
        private void OnToChanged(object sender, EventArgs e)
        {
            try
            {
                _ignoreTranslationsCheckStateChanged = true;
                UpdateTranslatedTextsCheckState();
                UpdateParentsCheckState();
            }
            finally
            {
                _ignoreTranslationsCheckStateChanged = false;
            }
        }

        private void OnFromChanged(object sender, EventArgs e)
        {
            UpdateTranslationsToolbar();
            ValidateFrom();
        }

        /// <summary>
        /// Shows or clears the duplicate marker next to the From label. IsValid has no other caller
        /// in this class, so the result only drives this marker.
        /// </summary>
        private void ValidateFrom()
        {
            errFromExists.Clear();

            if (!IsValid())
            {
                errFromExists.SetError(txFrom, String.Format(Resources.WordAlreadyUsed, tbFrom.Text.Trim()));
            }
        }

        /// <summary>
        /// An empty From is valid. The trimmed From is compared, ignoring case, first with the
        /// other descriptors being edited, then with the dictionary's stored entries.
        /// </summary>
        private bool IsValid()
        {
            var fromText = tbFrom.Text.Trim();

            if (string.IsNullOrEmpty(fromText))
            {
                return true;
            }

            foreach (var desc in _entries)
            {
                if (String.IsNullOrEmpty(desc.From))
                {
                    continue;
                }

                if (!ReferenceEquals(desc, _entries[_currentItemIdx]))
                {
                    if (String.Compare(tbFrom.Text.Trim(), desc.From.Trim(), true) == 0)
                    {
                        return false;
                    }
                }
            }

            if (Dictionary != null)
            {
                foreach (var entry in Dictionary.Entries.Items)
                {
                    if (String.IsNullOrEmpty(entry.Value.From))
                    {
                        continue;
                    }

                    var entryId = entry.Value.Id;

                    // Stored entries that are being edited in this session are skipped; their
                    // current From was already compared in the loop above, and the stored value
                    // may be stale.
                    if (_entries.Any(d => d.State == EditedItemState.Normal && d.Id == entryId))
                        continue; // Entry with same Id is being modified and checked right now

                    if (_entries[_currentItemIdx] != null)
                        if (_entries[_currentItemIdx].State == EditedItemState.Normal &&
                            _entries[_currentItemIdx].Id == entry.Value.Id)
                            continue; // current entry is validated for being modified

                    if (String.Compare(tbFrom.Text.Trim(), entry.Value.From.Trim(), true) == 0)
                    {
                        return false;
                    }
                }
            }

            return true;
        }

        /// <summary>
        /// Each shortcut is consumed even when its button is disabled, so the key does nothing in
        /// that case. Ctrl+A selects all only while the tree has focus and is then still passed on
        /// to the base class.
        /// </summary>
        protected override bool ProcessCmdKey(ref Message msg, Keys keyData)
        {
            if (Utilities.Is(keyData, Keys.Control | Keys.N))
            {
                if (tsbNew.Enabled)
                {
                    AddNew();
                }

                return true;
            }

            if (Utilities.Is(keyData, Keys.Control | Keys.Left))
            {
                if (tsbPrevious.Enabled)
                {
                    MoveToPrevious();
                }

                return true;
            }

            if (Utilities.Is(keyData, Keys.Control | Keys.Right))
            {
                if (tsbNext.Enabled)
                {
                    MoveToNext();
                }

                return true;
            }

            if (Utilities.Is(keyData, Keys.Control | Keys.Home))
            {
                if (tsbFirst.Enabled)
                {
                    MoveToFirst();
                }

                return true;
            }

            if (Utilities.Is(keyData, Keys.Control | Keys.End))
            {
                if (tsbLast.Enabled)
                {
                    MoveToLast();
                }

                return true;
            }

            if (Utilities.Is(keyData, Keys.Control | Keys.T))
            {
                if (tsbTranslate.Enabled)
                {
                    Translate();
                }

                return true;
            }

            if (Utilities.Is(keyData, Keys.Control | Keys.A) && tvTranslations.Focused)
            {
                SelectAll();
            }

            return base.ProcessCmdKey(ref msg, keyData);
        }

        public bool NewEntriesAvailable
        {
            get { return _newEntries.Count > 0; }
        }

        public Data.Dictionary Dictionary { get; private set; }

        public List<EditedEntryDescriptor> GetNewEntries()
        {
            return _newEntries;
        }

        private void OnDisplaySymbolsClick(object sender, EventArgs e)
        {
            AdjustSymbolsForm();
        }

        /// <summary>
        /// Creates the symbols window on first use or after it was disposed. Closing it unchecks
        /// the toolbar button; unchecking the button only hides it.
        /// </summary>
        private void AdjustSymbolsForm()
        {
            if (tsbDisplaySymbols.Checked)
            {
                if (_symbolsForm == null || _symbolsForm.IsDisposed)
                {
                    _symbolsForm = new SymbolsForm(_root);
                    _symbolsForm.Closed += (e, m) => { tsbDisplaySymbols.Checked = false; };
                    _symbolsForm.SymbolSelected += OnSymbolsFormSymbolSelected;
                }

                if (!_symbolsForm.Visible)
                {
                    _symbolsForm.Show(this);
                }
            }
            else
            {
                _symbolsForm.Hide();
            }
        }

        /// <summary>
        /// Replaces the selection, or inserts at the caret, in the editor recorded by
        /// OnEditorEnter; with no focused editor the symbol is ignored.
        /// </summary>
        private void OnSymbolsFormSymbolSelected(object sender, SymbolEventArgs e)
        {
            if (_focusedEditor != null)
            {
                _focusedEditor.SelectedText = e.Symbol.ToString();
            }
        }

        private void OnEditorEnter(object sender, EventArgs e)
        {
            _focusedEditor = sender as TextBox;
        }

        private void OnEditorLeave(object sender, EventArgs e)
        {
            _focusedEditor = null;
        }

        /// <summary>
        /// When set, OK closes without calling Dictionary.UpdateEntries in OnFormClosing.
        /// </summary>
        public bool SkipSavingOnExit { get; set; }

        private delegate void AddTranslationsDelegate(TranslateThreadContext context, Dictionary<string, string[]> translations);

        private delegate void UpdateTranslationsToolbarDelegate();

        /// <summary>
        /// Inputs captured on the UI thread so the worker never reads controls; its identity is
        /// compared with _translateContext to spot stale results.
        /// </summary>
        private class TranslateThreadContext
        {
            public ITranslationProvider TranslationProvider { get; set; }
            public string Word { get; set; }
            public string From { get; set; }
            public string To { get; set; }
        }
    }
}
