/*
 * Builds and caches the application's two right-click menus (tray and entry), refreshes their
 * items each time one opens, and carries out the action picked. Get builds a menu on first request
 * through the two AddContextMenuAction overloads and AddContextSeparator, storing each item's
 * action kind in its Tag, and hooks the Opening and Closed handlers. On opening,
 * OnContextMenuOpening reads each Tag to set Enabled and Checked from the open-form count, the
 * user settings and the suspend state, and rebuilds the three submenus. On click, OnActionExecute
 * reads the same Tag to dispatch. Entry actions work on the descriptor last passed to
 * SetCurrentEntryDescriptor, so it has to be set before an entry menu opens or is clicked.
 */
using System;
using System.Collections.Generic;
using System.ComponentModel;
using System.Drawing;
using System.Linq;
using System.Windows.Forms;
using TeachMe.Application.Configuration;
using TeachMe.Application.Win32;

namespace TeachMe.Application
{
    public class ContextMenusManager
    {
        /// <summary>
        /// Entry the entry menu acts on. It is replaced only by SetCurrentEntryDescriptor and read
        /// by the edit, remove, copy, disable and change-direction paths, so every one of them
        /// targets whichever entry was set last.
        /// </summary>
        private EntryDescriptor _entryDescriptor;
        private readonly Root _root;

        /// <summary>
        /// One strip per menu type, built lazily by Get and reused on later calls until the cache
        /// is cleared.
        /// </summary>
        private readonly Dictionary<ContextMenuType, ContextMenuStrip> _menus =
            new Dictionary<ContextMenuType, ContextMenuStrip>();

        public ContextMenusManager(Root root)
        {
            _root = root;

            // Clearing the cache makes the next Get build a fresh strip from the resource strings,
            // so menu text follows the new language. Strips handed out before the change are not
            // altered by this.
            _root.UserSettings.Language.Changed += (e, m) => { _menus.Clear(); };
        }

        /// <summary>
        /// Returns the same strip instance for a type on every call until a language change clears
        /// the cache.
        /// </summary>
        public ContextMenuStrip Get(ContextMenuType type)
        {
            if (!_menus.ContainsKey(type))
            {
                // The strip is cached before any items are added because the helper methods find
                // it through _menus[type].
                _menus.Add(type, new ContextMenuStrip());

                // Handlers are attached once, when the strip is created, so a reused strip does
                // not collect duplicate subscriptions.
                _menus[type].Opening += OnContextMenuOpening;
                _menus[type].Closed += OnContextMenuClosed;

                switch (type)
                {
                    case ContextMenuType.Tray:

                        AddContextMenuAction(type, Properties.Resources.MenuItemOptions,
                                             ContextMenuActionType.Options, Properties.Resources.wrench);

                        AddContextSeparator(type);

                        AddContextMenuAction(type, Properties.Resources.MenuItemManageDictionaries,
                                             ContextMenuActionType.ManageDictionaries, Properties.Resources.data_copy);
                        AddContextMenuAction(type, Properties.Resources.MenuItemDownloadDictionaries,
                                             ContextMenuActionType.DownloadDictionaries, Properties.Resources.download);
                        AddContextSeparator(type);

                        AddContextMenuAction(type, Properties.Resources.MenuItemCreateEntry,
                                             ContextMenuActionType.CreateEntry, Properties.Resources.note_new);

                        AddContextSeparator(type);

                        // Turbo mode uses the check-box overload and has no image. With
                        // CheckOnClick, a click toggles Checked and OnActionExecute then copies
                        // that toggled value into _root.TurboMode.
                        AddContextMenuAction(type, Properties.Resources.MenuItemTurboMode,
                                             ContextMenuActionType.TurboMode, true);

                        // Suspend gets its children from PopulateSuspendMenuItem on each opening,
                        // not here.
                        AddContextMenuAction(type, Properties.Resources.MenuItemSuspend,
                                             ContextMenuActionType.Suspend, Properties.Resources.hourglass);
                        // The entry-count choices are filled in by PopulateMaxEntriesMenuItem each
                        // time the menu opens.
                        AddContextMenuAction(type, Properties.Resources.MenuItemMaxEntriesNumbers,
                                             ContextMenuActionType.MaxEntriesNumbers, Properties.Resources.notes);

                        AddContextSeparator(type);

                        AddContextMenuAction(type, Properties.Resources.MenuItemAbout,
                                             ContextMenuActionType.About, Properties.Resources.about);
                        AddContextMenuAction(type, Properties.Resources.MenuItemExit,
                                             ContextMenuActionType.Exit, Properties.Resources.exit);
                        break;
                    case ContextMenuType.Entry:
                        AddContextMenuAction(type, Properties.Resources.MenuItemCopyEntry,
                                             ContextMenuActionType.CopyEntry, Properties.Resources.copy);

                        AddContextSeparator(type);

                        AddContextMenuAction(type, Properties.Resources.MenuItemEditEntry,
                                             ContextMenuActionType.EditEntry, Properties.Resources.note_edit);
                        AddContextMenuAction(type, Properties.Resources.MenuItemRemoveEntry,
                                             ContextMenuActionType.RemoveEntry, Properties.Resources.note_delete);

                        AddContextSeparator(type);

                        // The direction choices are built by PopulateChangeDirectionMenuItem on
                        // each opening from the current entry's dictionary.
                        AddContextMenuAction(type, Properties.Resources.MenuItemChangeDirection,
                                             ContextMenuActionType.ChangeDirection,
                                             Properties.Resources.change_direction);
                        AddContextMenuAction(type, Properties.Resources.MenuItemEditDictionary,
                                             ContextMenuActionType.EditDictionary, Properties.Resources.data_edit);

                        AddContextMenuAction(type, Properties.Resources.MenuItemDisableDictionary,
                                             ContextMenuActionType.DisableDictionary, Properties.Resources.disable_dict);
                        break;
                    default:
                        throw new ArgumentOutOfRangeException("type");
                }

            }
            return _menus[type];
        }

        /// <summary>
        /// Counterpart of the opening handler. The mouse hook is switched back on whether the menu
        /// was used or dismissed.
        /// </summary>
        private void OnContextMenuClosed(object sender, ToolStripDropDownClosedEventArgs e)
        {
            MouseHook.Instance.Enabled = true;
        }

        /// <summary>
        /// Adds a plain action item. Its Tag holds the action kind, and both switches cast it back,
        /// so any kind added here needs a matching case in OnContextMenuOpening and
        /// OnActionExecute, or their default branch throws.
        /// </summary>
        private void AddContextMenuAction(ContextMenuType type, string text,
                                          ContextMenuActionType actionType, Image image = null)
        {
            var item = new ToolStripMenuItem(text);
            item.Click += OnActionExecute;
            item.Tag = actionType;

            // With no image passed, the item keeps its default of none.
            if (image != null)
            {
                item.Image = image;
            }

            _menus[type].Items.Add(item);
        }

        /// <summary>
        /// Adds an item that can toggle its own check mark. Tagging works as in the image overload.
        /// </summary>
        private void AddContextMenuAction(ContextMenuType type,
                                          string text, ContextMenuActionType actionType, bool hasCheckBox)
        {
            var item = new ToolStripMenuItem(text);
            item.Click += OnActionExecute;
            item.Tag = actionType;
            item.CheckOnClick = hasCheckBox;

            _menus[type].Items.Add(item);
        }

        /// <summary>
        /// Separators carry no Tag. The opening handler skips them because they are not
        /// ToolStripMenuItem instances.
        /// </summary>
        private void AddContextSeparator(ContextMenuType type)
        {
            _menus[type].Items.Add(new ToolStripSeparator());
        }

        private void OnContextMenuOpening(object sender, CancelEventArgs e)
        {
            // The mouse hook is off while the menu is open; closing turns it back on.
            MouseHook.Instance.Enabled = false;

            // The handler is only attached to strips made in Get, so any other sender throws.
            var contextMenu = sender as ContextMenuStrip;

            if (contextMenu == null)
            {
                throw new InvalidOperationException();
            }
            Logging.Debug(GetType(), "Number of active forms: {0}", _root.FormsManager.Count);

            // Each time the menu opens, every item's state is recomputed from the current state of
            // the application.
            foreach (var content in contextMenu.Items)
            {
                var item = content as ToolStripMenuItem;

                if (item != null)
                {
                    switch ((ContextMenuActionType) item.Tag)
                    {
                        // These keep whatever Enabled value they already have, which starts as
                        // enabled.
                        case ContextMenuActionType.Exit:
                        case ContextMenuActionType.DisplayEntry:
                        case ContextMenuActionType.CloseEntry:
                        case ContextMenuActionType.CloseEntries:
                        case ContextMenuActionType.DisableDictionary:
                            break;
                        case ContextMenuActionType.ManageDictionaries:
                            // Forms that can only exist once stay reachable while any form is open
                            // only if that open form is their own one, so FormsManager brings it
                            // forward. Otherwise a second modal-style window would be
                            // opened on top of another one.
                            item.Enabled = _root.FormsManager.Count == 0 ||
                                           _root.FormsManager.Get<Forms.DictionariesManagerForm>() != null;
                            break;
                        case ContextMenuActionType.DownloadDictionaries:
                            // Follows the same rule as managing dictionaries: enabled when no form
                            // is open, or when the open form is the online dictionaries form.
                            item.Enabled = _root.FormsManager.Count == 0 ||
                                           _root.FormsManager.Get<Forms.OnlineDictsForm>() != null;
                            break;
                        case ContextMenuActionType.CopyEntry:
                            item.Enabled = true;
                            break;
                        // Editing an entry or a dictionary opens a new editor window, so it is
                        // offered only when no other form is open at all.
                        case ContextMenuActionType.EditEntry:
                        case ContextMenuActionType.EditDictionary:
                            item.Enabled = _root.FormsManager.Count == 0;
                            break;
                        case ContextMenuActionType.RemoveEntry:
                            // Removal is blocked while either editor form is open, whatever other
                            // forms may be open, so the entry is not removed under an editor that
                            // shows it.
                            item.Enabled = _root.FormsManager.Get<Forms.AdvancedEntryEditorForm>() == null && _root.FormsManager.Get<Forms.EntriesEditorForm>() == null;
                            break;
                        case ContextMenuActionType.CreateEntry:
                            // Creating an entry is likewise allowed only when no form is open.
                            item.Enabled = _root.FormsManager.Count == 0;
                            break;
                        case ContextMenuActionType.Options:
                            // The options, about and dictionary windows share one rule: the item
                            // stays usable when nothing is open, or when the open form is the one
                            // it would show.
                            item.Enabled = _root.FormsManager.Count == 0 ||
                                           _root.FormsManager.Get<Forms.Options.OptionsForm>() != null;
                            break;
                        case ContextMenuActionType.TurboMode:
                            // Turbo mode needs automatic entry display and no active suspension.
                            // Checked is tied to Enabled, so with turbo on but the app suspended
                            // the item shows as disabled and unchecked.
                            item.Enabled = _root.UserSettings.NewEntryMode.Value != NewEntryMode.OnDemand &&
                                           !_root.Suspended;
                            item.Checked = _root.TurboMode && item.Enabled;
                            break;
                        case ContextMenuActionType.Suspend:
                            // Enabled is set before PopulateSuspendMenuItem runs because that
                            // method reads it to decide whether to add any children.
                            item.Enabled = _root.UserSettings.NewEntryMode.Value != NewEntryMode.OnDemand;
                            PopulateSuspendMenuItem(item);
                            break;
                        case ContextMenuActionType.MaxEntriesNumbers:
                            PopulateMaxEntriesMenuItem(item);
                            break;
                        case ContextMenuActionType.About:
                            item.Enabled = _root.FormsManager.Count == 0 ||
                                           _root.FormsManager.Get<Forms.AboutForm>() != null;
                            break;
                        case ContextMenuActionType.ChangeDirection:
                            // A one-way dictionary has no reverse direction to switch to. The
                            // submenu is still rebuilt, and is left empty in that case.
                            item.Enabled = !_entryDescriptor.Dictionary.Entries.OneWay;
                            PopulateChangeDirectionMenuItem(item);
                            break;
                        default:
                            throw new ArgumentOutOfRangeException();
                    }
                }
            }
        }

        /// <summary>
        /// Wires the online dictionaries manager's lookup callbacks to searches of the loaded
        /// dictionaries, then starts adding dictionaries. The handlers are attached first so they
        /// are in place before AddOnlineDicts can raise them.
        /// </summary>
        private void DownloadDictionaries()
        {
            var manager = new OnlineDictsManager(_root, null);
            manager.GetLoadedDictionary += OnGetLoadedDictionary;
            manager.GetLoadedDictionaryId += OnGetLoadedDictionaryId;
            manager.IsDictionaryLoaded += OnIsDictionaryLoaded;
            manager.AddDictionaryUI += OnAddDictionaryUI;
            manager.RefreshDictionaryUI += OnRefreshDictionaryUI;

            manager.AddOnlineDicts();
        }

        private void OnRefreshDictionaryUI(object sender, Events.InputEventArgs<Data.Dictionary> e)
        {
            // The shown entry is refreshed after a dictionary is updated.
            _root.DisplayEntry();
        }

        private void OnAddDictionaryUI(object sender, Events.InputEventArgs<Data.Dictionary> e)
        {
            // No dialog's OK saves the settings on this path, so the added dictionary is saved here.
            using (_root.UserSettings.Edit())
            {
            }
            // The entry display is refreshed after the settings scope has closed.
            _root.DisplayEntry();
        }

        private void OnIsDictionaryLoaded(object sender, Events.InputOutputEventArgs<string, bool> e)
        {
            // A dictionary counts as loaded when any dictionary in _root.Dictionaries has a
            // matching path, compared as in GetDictionary.
            e.Output = GetDictionary(e.Input) != null;
        }

        private void OnGetLoadedDictionaryId(object sender, Events.InputOutputEventArgs<string, Guid> e)
        {
            // Returns Guid.Empty when no loaded dictionary has the path. Otherwise it returns the
            // Id of that dictionary's entries.
            e.Output = GetDictionary(e.Input) != null ? GetDictionary(e.Input).Entries.Id : Guid.Empty;
        }

        private void OnGetLoadedDictionary(object sender, Events.InputOutputEventArgs<string, Data.Dictionary> e)
        {
            e.Output = GetDictionary(e.Input);
        }

        /// <summary>
        /// Finds a loaded dictionary by path with a case-insensitive comparison and returns the
        /// first match, or null if none match. For example, a stored path "C:\Dicts\En.xml" matches
        /// the query "c:\dicts\en.xml".
        /// </summary>
        private Data.Dictionary GetDictionary(string path)
        {
            foreach (var dict in _root.Dictionaries)
            {
                if (String.Compare(dict.UserData.Path, path, true) == 0)
                {
                    return dict;
                }
            }
            return null;
        }

        private void PopulateChangeDirectionMenuItem(ToolStripDropDownItem menuItem)
        {
            // The children are rebuilt on every opening, so the check marks follow the
            // dictionary's current direction.
            menuItem.DropDownItems.Clear();

            if (_entryDescriptor.Dictionary.Entries.OneWay)
            {
                return;
            }

            var from = _entryDescriptor.Dictionary.Entries.From;
            var to = _entryDescriptor.Dictionary.Entries.To;
            // A language code that Languages does not recognize is shown as the raw code, so an
            // unknown code "xx" appears as "xx" in the item text.
            var fromLoc = Singleton<Languages>.Instance.GetByCode(from) != null ? Singleton<Languages>.Instance.GetByCode(from).Localized : from;
            var toLoc = Singleton<Languages>.Instance.GetByCode(to) != null ? Singleton<Languages>.Instance.GetByCode(to).Localized : to;

            // Of the three items, the checked one is the one matching the dictionary's stored
            // EntryTextDirection.
            var item = new ToolStripMenuItem
                           {
                               Text = String.Format(Properties.Resources.OneDirection, fromLoc, toLoc),
                               Checked =
                                   _entryDescriptor.Dictionary.UserData.EntryTextDirection ==
                                   EntryTextDirection.FromTo
                           };
            // The direction change is made inside a UserSettings.Edit() scope, as every settings
            // change in this class is.
            item.Click += (e, m) =>
                              {
                                  using (_root.UserSettings.Edit())
                                  {
                                      _entryDescriptor.Dictionary.UpdateUserSettings(EntryTextDirection.FromTo);
                                  }
                              };
            menuItem.DropDownItems.Add(item);

            // The same format string with the two languages swapped gives the reverse direction.
            item = new ToolStripMenuItem
                       {
                           Text = String.Format(Properties.Resources.OneDirection, toLoc, fromLoc),
                           Checked =
                               _entryDescriptor.Dictionary.UserData.EntryTextDirection ==
                               EntryTextDirection.ToFrom
                       };
            item.Click += (e, m) =>
                              {
                                  using (_root.UserSettings.Edit())
                                  {
                                      _entryDescriptor.Dictionary.UpdateUserSettings(EntryTextDirection.ToFrom);
                                  }
                              };
            menuItem.DropDownItems.Add(item);

            item = new ToolStripMenuItem
                       {
                           Text = String.Format(Properties.Resources.BothDirections, fromLoc, toLoc),
                           Checked =
                               _entryDescriptor.Dictionary.UserData.EntryTextDirection ==
                               EntryTextDirection.Both
                       };
            item.Click += (e, m) =>
                              {
                                  using (_root.UserSettings.Edit())
                                  {
                                      _entryDescriptor.Dictionary.UpdateUserSettings(EntryTextDirection.Both);
                                  }
                              };
            menuItem.DropDownItems.Add(item);
        }

        private void PopulateMaxEntriesMenuItem(ToolStripDropDownItem menuItem)
        {
            // The children are rebuilt from the configured list on every opening.
            menuItem.DropDownItems.Clear();

            // Numbers above UserSettings.MaxEntriesCount are dropped. If the parsed numbers are 1,
            // 3 and 10 and MaxEntriesCount is 5, only 1 and 3 are offered.
            foreach (var number in Utilities.ParseToNumbers(_root.UserSettings.MaxEntriesNumbers.Value).
                Where(x => x <= UserSettings.MaxEntriesCount))
            {
                var item = new ToolStripMenuItem(number.ToString());
                // Since C# 5, each foreach iteration has its own number variable, so each item
                // sets its own value rather than the last one in the list.
                item.Click += (e, m) =>
                                  {
                                      using (_root.UserSettings.Edit())
                                      {
                                          _root.UserSettings.MaxEntriesNumber.Value = number;
                                      }
                                  };

                // If the current value is not in the filtered list, no item is checked.
                if (_root.UserSettings.MaxEntriesNumber.Value == number)
                {
                    item.Checked = true;
                }

                menuItem.DropDownItems.Add(item);
            }
        }

        private void PopulateSuspendMenuItem(ToolStripDropDownItem menuItem)
        {
            menuItem.DropDownItems.Clear();

            // A disabled Suspend item is left with no children.
            if (menuItem.Enabled)
            {
                // Resume and a separator go at the top only while the app is suspended. The
                // interval choices follow in both cases.
                if (_root.Suspended)
                {
                    var resumeItem = new ToolStripMenuItem(Properties.Resources.MenuItemResume);
                    resumeItem.Click += (e, m) => _root.Resume();

                    menuItem.DropDownItems.Add(resumeItem);
                    menuItem.DropDownItems.Add(new ToolStripSeparator());
                }

                // Each parsed interval becomes one item, and that number is passed unchanged to
                // _root.Suspend.
                foreach (var interval in Utilities.ParseToNumbers(_root.UserSettings.SuspendIntervals.Value))
                {
                    var item =
                        new ToolStripMenuItem(
                            String.Format(Properties.Resources.SuspendInterval, interval));
                    item.Click += (e, m) => _root.Suspend(interval);

                    menuItem.DropDownItems.Add(item);
                }
            }
        }

        /// <summary>
        /// Dispatches the clicked top-level item by its Tag. Submenu children built by the Populate
        /// methods have their own click handlers and do not come through here.
        /// </summary>
        private void OnActionExecute(object sender, EventArgs e)
        {
            var item = sender as ToolStripMenuItem;
            
            if (item == null)
            {
                throw new InvalidOperationException();
            }
            var type = (ContextMenuActionType) item.Tag;
            switch (type)
            {
                case ContextMenuActionType.EditEntry:
                    EditEntry();
                    break;
                case ContextMenuActionType.EditDictionary:
                    EditDictionary();
                    break;
                case ContextMenuActionType.RemoveEntry:
                    try
                    {
                        // Removal goes through UpdateEntry with a removal descriptor for the
                        // current entry id.
                        _entryDescriptor.Dictionary.UpdateEntry(EditedEntryDescriptor.CreateRemoved(
                                                                    _entryDescriptor.EntryId));
                    }
                    catch (Exceptions.DictionaryException ex)
                    {
                        Logging.Error(GetType(), ex, "Entry could not be removed.");
                        MessageBox.Show(Properties.Resources.DictionarySaveError, Properties.Resources.MessageBoxCaption,
                                        MessageBoxButtons.OK, MessageBoxIcon.Error);
                    }
                    break;
                case ContextMenuActionType.CreateEntry:
                    _root.CreateEntry();
                    break;
                case ContextMenuActionType.Options:
                    _root.FormsManager.ShowOptionsForm();
                    break;
                case ContextMenuActionType.TurboMode:
                    // Checked has already been toggled by CheckOnClick at this point, so this
                    // stores the new state.
                    _root.TurboMode = item.Checked;
                    break;
                case ContextMenuActionType.Exit:
                    System.Windows.Forms.Application.Exit();
                    break;
                case ContextMenuActionType.DisplayEntry:
                    _root.DisplayEntry();
                    break;
                case ContextMenuActionType.CloseEntry:
                    _root.DisplayManager.CloseEntry(_entryDescriptor);
                    break;
                case ContextMenuActionType.CloseEntries:
                    _root.DisplayManager.CloseEntries();
                    break;
                case ContextMenuActionType.CopyEntry:
                    CopyEntry();
                    break;
                case ContextMenuActionType.About:
                    _root.FormsManager.ShowAboutForm();
                    break;
                case ContextMenuActionType.DownloadDictionaries:
                    DownloadDictionaries();
                    break;
                case ContextMenuActionType.ManageDictionaries:
                    _root.FormsManager.ShowDictionariesManager();
                    break;
                case ContextMenuActionType.DisableDictionary:
                    // Confirmation is asked only when at most one dictionary is enabled. Answering
                    // No returns before any setting changes, and with more dictionaries enabled,
                    // the dictionary is disabled without asking.
                    if (_root.EnabledDictionariesCount <= 1 &&
                        MessageBox.Show(Properties.Resources.DisableLastEnabledDict,
                                        Properties.Resources.MessageBoxCaption, MessageBoxButtons.YesNo,
                                        MessageBoxIcon.Question) == DialogResult.No)
                    {
                        return;
                    }

                    using (_root.UserSettings.Edit())
                    {
                        // Passing false turns off the current entry's dictionary, inside a
                        // settings edit scope.
                        _entryDescriptor.Dictionary.UpdateUserSettings(false);
                    }
                    break;
                // These are parent items for submenus. Clicking the parent itself does nothing,
                // since the work is done by their children.
                case ContextMenuActionType.Suspend:
                case ContextMenuActionType.MaxEntriesNumbers:
                case ContextMenuActionType.ChangeDirection:
                    break;

                default:
                    throw new ArgumentOutOfRangeException();
            }
        }

        /// <summary>
        /// Puts a single-item payload on the clipboard: the dictionary's language pair plus the
        /// current entry's two sides and its example.
        /// </summary>
        private void CopyEntry()
        {
            var clipboard = new ClipboardEntries
                                {
                                    From = _entryDescriptor.Dictionary.Entries.From,
                                    To = _entryDescriptor.Dictionary.Entries.To,
                                    Items = new List<ClipboardEntries.ClipboardEntry>
                                                {
                                                    new ClipboardEntries.ClipboardEntry
                                                        {
                                                            From = _entryDescriptor.Entry.From,
                                                            To = _entryDescriptor.Entry.To,
                                                            Example = _entryDescriptor.Example
                                                        }
                                                }
                                };
            clipboard.Copy();
        }

        /// <summary>
        /// Opens a non-modal editor for the current entry's dictionary. The form is registered with
        /// FormsManager so the opening handler's Count and Get checks see it, and it is removed
        /// again when it closes.
        /// </summary>
        private void EditDictionary()
        {
            var form = new Forms.EntriesEditorForm(_root, _root.Dictionaries, _entryDescriptor.Dictionary);
            _root.FormsManager.Add(form);
            form.Show();
            form.Closed += (e, m) => _root.FormsManager.Remove(form);
        }

        private void EditEntry()
        {
            // The entry is looked up in the dictionary's items by the descriptor's EntryId.
            Data.Entry entry = _entryDescriptor.Dictionary.Entries.Items[_entryDescriptor.EntryId];
            var entries = new List<EditedEntryDescriptor>();
            // The editor takes a list of entries, here holding just this one, together with its
            // current priority in the dictionary.
            entries.Add(EditedEntryDescriptor.Create(entry,
                                                     _entryDescriptor.Dictionary.GetEntryPriority(entry.Id)));

            var form = new Forms.AdvancedEntryEditorForm(_root, entries,
                                                         _entryDescriptor.Dictionary);
            // Registering the form disables removal and the other form-dependent items until its
            // Closed handler removes it.
            _root.FormsManager.Add(form);
            form.Show();
            form.Closed += (e, m) => _root.FormsManager.Remove(form);
        }

        /// <summary>
        /// Sets the entry that later entry menu openings and clicks act on. It is stored as is,
        /// replacing the previous one.
        /// </summary>
        public void SetCurrentEntryDescriptor(EntryDescriptor descriptor)
        {
            _entryDescriptor = descriptor;
        }
    }
}
