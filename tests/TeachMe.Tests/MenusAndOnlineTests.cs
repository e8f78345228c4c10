/*
 * Drives a Root, built by RootTest on its own settings folder, through its context menus and its
 * online features, and checks both live state (displayed card count, Suspended, TurboMode, tray
 * text) and what was written to disk. Menu tests go through Click, which shows a menu so its items
 * get built, finds an item by its ContextMenuActionType tag, clicks the item or one of its
 * drop-down items, and closes the menu. Online tests first point WebRequest.DefaultWebProxy at the
 * StandInServer fixture's port, so the code's HTTP requests go to that local server. Asynchronous
 * results are awaited with a ManualResetEvent or with Pump, which runs the Windows Forms message
 * loop until a condition holds or time runs out.
 */
using System;
using System.Diagnostics;
using System.Drawing;
using System.IO;
using System.Linq;
using System.Net;
using System.Net.Sockets;
using System.Threading;
using System.Windows.Forms;
using TeachMe.Application;
using TeachMe.Application.Configuration;
using TeachMe.Application.Data;
using TeachMe.Application.Forms;
using TeachMe.Application.Win32;
using Xunit;

namespace TeachMe.Tests
{
    /// <summary>
    /// Tray and entry menu commands (issue 6) and the online update check and download (issue 11).
    /// Each test runs a Root on settings in a folder of its own (XDG_CONFIG_HOME).
    /// </summary>
    [Collection("Root")]
    public class MenusAndOnlineTests : RootTest, IClassFixture<StandInServer>
    {
        /// <summary>
        /// Comes from IClassFixture, so xUnit creates one server for the whole class and hands the
        /// same instance, and so the same Port, to every test.
        /// </summary>
        private readonly StandInServer _server;

        public MenusAndOnlineTests(StandInServer server)
        {
            _server = server;
        }

        /// <summary>
        /// Each word becomes an entry whose translation is the word in upper case, e.g. "dog" gives
        /// "DOG". The file goes into the test folder under name + ".xml", and "en" and "cz" are
        /// passed as the languages.
        /// </summary>
        private Dictionary CreateDictionary(string name, params string[] words)
        {
            var dictionary = _root.CreateNewDictionary(Path.Combine(_dir, name + ".xml"), name, null, "en", "cz");
            dictionary.UpdateEntries(words.Select(w =>
                {
                    var d = EditedEntryDescriptor.CreateNew();
                    d.From = w;
                    d.To = w.ToUpper();
                    return d;
                }).ToList());
            return dictionary;
        }

        private static ToolStripMenuItem Item(ContextMenuStrip menu, ContextMenuActionType type)
        {
            // OfType skips separators and other non-menu items. Single throws if no item, or more
            // than one, carries the tag, and the unboxing cast fails for any item whose Tag is not
            // a ContextMenuActionType.
            return menu.Items.OfType<ToolStripMenuItem>().Single(x => (ContextMenuActionType)x.Tag == type);
        }

        /// <summary>
        /// Opens the menu (its Opening handler sets the items up), clicks the item and closes it.
        /// </summary>
        private void Click(ContextMenuType menuType, ContextMenuActionType type, int subItem = -1)
        {
            var menu = _root.ContextMenusManager.Get(menuType);
            menu.Show(Point.Empty);
            var item = Item(menu, type);
            (subItem < 0 ? item : item.DropDownItems[subItem]).PerformClick();
            // Closing matters: the entry test checks that the mouse hook is enabled again once the
            // menu has closed.
            menu.Close();
        }

        private DictionaryUserData SavedUserData(Dictionary dictionary)
        {
            // Reloads the settings file from PathsProvider rather than reading _root's copy in
            // memory, so the check sees only what was saved. The match is on the dictionary's
            // UserData path, and Single fails if that path is absent or listed twice.
            return UserSettings.Load(new PathsProvider().UserSettings).DictionariesUserData.Single(x => x.Path == dictionary.UserData.Path);
        }

        [Fact]
        public void EntryMenuRemovesEntryChangesDirectionAndDisablesDictionary()
        {
            // The cards here are shown by the test itself with DisplayEntry, so the count of 3
            // checked below is exactly the three calls.
            using (_root.UserSettings.Edit())
            {
                _root.UserSettings.NewEntryMode.Value = NewEntryMode.OnDemand;
            }
            var animals = CreateDictionary("animals", "dog", "cat");
            var food = CreateDictionary("food", "bread");
            var dog = animals.Entries.Items.Values.Single(x => x.From == "dog");
            _root.DisplayEntry(animals, dog.Id);
            _root.DisplayEntry(animals, animals.Entries.Items.Values.Single(x => x.From == "cat").Id);
            _root.DisplayEntry(food, food.Entries.Items.Values.Single().Id);
            Assert.Equal(3, _root.DisplayManager.EntriesCount);

            // The entry menu acts on the descriptor set here. Naming dog from animals makes
            // RemoveEntry drop one of the three cards, 3 → 2.
            _root.ContextMenusManager.SetCurrentEntryDescriptor(new EntryDescriptor(new NewEntryDescriptorData(animals, dog, RealEntryTextDirection.FromTo)));
            Click(ContextMenuType.Entry, ContextMenuActionType.RemoveEntry);
            Assert.Equal(2, _root.DisplayManager.EntriesCount);
            // The mouse hook is off while a menu is open and on again once it has closed.
            Assert.True(MouseHook.Instance.Enabled);
            // A fresh Dictionary on the same user data and a new PrioritiesStore reads the file
            // again, which proves the removal was saved: of "dog" and "cat" only "cat" is left.
            Assert.Equal(new[] { "cat" }, new Dictionary(animals.UserData, new PrioritiesStore(new PathsProvider().Priorities)).Entries.Items.Values.Select(x => x.From));

            _root.ContextMenusManager.SetCurrentEntryDescriptor(new EntryDescriptor(new NewEntryDescriptorData(food, food.Entries.Items.Values.Single(), RealEntryTextDirection.FromTo)));
            // Drop-down item 1 of ChangeDirection is the one that stores ToFrom for food, and the
            // check reads the saved settings.
            Click(ContextMenuType.Entry, ContextMenuActionType.ChangeDirection, 1);
            Assert.Equal(EntryTextDirection.ToFrom, SavedUserData(food).EntryTextDirection);

            // Food stays enabled, so disabling animals asks nothing; its card goes.
            _root.ContextMenusManager.SetCurrentEntryDescriptor(new EntryDescriptor(new NewEntryDescriptorData(animals, animals.Entries.Items.Values.Single(), RealEntryTextDirection.FromTo)));
            Click(ContextMenuType.Entry, ContextMenuActionType.DisableDictionary);
            // Only food's card is left, 2 → 1.
            Assert.Equal(1, _root.DisplayManager.EntriesCount);
            Assert.False(SavedUserData(animals).Enabled);
            Assert.True(SavedUserData(food).Enabled);
        }

        [Fact]
        public void SuspendResumeAndTurboMode()
        {
            using (_root.UserSettings.Edit())
            {
                // With at most two cards, creating a three-word dictionary fills exactly two
                // places.
                _root.UserSettings.MaxEntriesNumber.Value = 2;
            }
            CreateDictionary("animals", "dog", "cat", "horse");
            Assert.Equal(2, _root.DisplayManager.EntriesCount);
            // Kept so the test can check that suspending changes the tray text and resuming brings
            // back exactly this text.
            var normalText = _root.GetNotifyIconText();

            // The first offered interval (10 minutes) from the tray menu's Suspend submenu.
            Click(ContextMenuType.Tray, ContextMenuActionType.Suspend, 0);
            Assert.True(_root.Suspended);
            // Suspending hides every card, so the count drops from 2 to 0.
            Assert.Equal(0, _root.DisplayManager.EntriesCount);
            Assert.Contains("10", _root.GetNotifyIconText());
            Assert.NotEqual(normalText, _root.GetNotifyIconText());
            var tray = _root.ContextMenusManager.Get(ContextMenuType.Tray);
            tray.Show(Point.Empty);
            // The menu is shown first so its items are set up; while suspended, the TurboMode item
            // is disabled.
            Assert.False(Item(tray, ContextMenuActionType.TurboMode).Enabled);
            tray.Close();

            // While suspended, Resume comes first.
            Click(ContextMenuType.Tray, ContextMenuActionType.Suspend, 0);
            Assert.False(_root.Suspended);
            // Resuming brings back both cards and the original tray text.
            Assert.Equal(2, _root.DisplayManager.EntriesCount);
            Assert.Equal(normalText, _root.GetNotifyIconText());

            // Interval mode: in turbo mode a card comes every TurboModeInterval (1 s), otherwise
            // every NewEntryInterval minutes.
            using (_root.UserSettings.Edit())
            {
                _root.UserSettings.NewEntryMode.Value = NewEntryMode.Interval;
                _root.UserSettings.TurboModeInterval.Value = 1;
                _root.UserSettings.MaxEntriesNumber.Value = 1;
            }
            // Cards are closed first, so the count can reach 1 only through a card brought by the
            // turbo interval.
            _root.DisplayManager.CloseEntries();
            Click(ContextMenuType.Tray, ContextMenuActionType.TurboMode);
            Assert.True(_root.TurboMode);
            // Waits up to 5 s, several turbo intervals of 1 s, and stops early once a card is
            // shown; the next assert fails if none came.
            Pump(() => _root.DisplayManager.EntriesCount == 1, 5000);
            Assert.Equal(1, _root.DisplayManager.EntriesCount);

            Click(ContextMenuType.Tray, ContextMenuActionType.TurboMode);
            Assert.False(_root.TurboMode);
            _root.DisplayManager.CloseEntries();
            // The condition is never true, so the loop runs the full 2.5 s: longer than two turbo
            // intervals but shorter than any NewEntryInterval in minutes. An empty screen then
            // shows turbo mode is really off.
            Pump(() => false, 2500);
            Assert.Equal(0, _root.DisplayManager.EntriesCount);
        }

        #region Stand-in server

        /// <summary>
        /// WebClient reaches the server names of the code through the stand-in as its proxy.
        /// </summary>
        private void UseServer()
        {
            // DefaultWebProxy is process-wide, so it also affects later requests in other tests;
            // each online test sets it again before it starts.
            WebRequest.DefaultWebProxy = new WebProxy("http://127.0.0.1:" + _server.Port);
        }

        /// <summary>
        /// Stores what OnlineVersionChecker reports and sets Done, so CheckVersion can block on the
        /// event without running a message loop.
        /// </summary>
        private class VersionReceiver : OnlineVersionChecker.IVersionDataReceiver
        {
            public readonly ManualResetEvent Done = new ManualResetEvent(false);
            public OnlineVersionChecker.Result Result;
            public OnlineVersion Version;

            public void Process(OnlineVersionChecker.Result result, OnlineVersion onlineVersion = null)
            {
                Result = result;
                Version = onlineVersion;
                Done.Set();
            }
        }

        private static VersionReceiver CheckVersion(string currentVersion)
        {
            var receiver = new VersionReceiver();
            OnlineVersionChecker.Check(receiver, currentVersion, "id", "en-GB");
            // Waits at most 20 s; the assert fails the test instead of hanging if the checker
            // never reports.
            Assert.True(receiver.Done.WaitOne(20000));
            return receiver;
        }

        [Fact]
        public void VersionCheckFindsNewVersionOrUpToDate()
        {
            UseServer();

            var newer = CheckVersion(_root.CurrentVersion);
            Assert.Equal(OnlineVersionChecker.Result.New, newer.Result);
            Assert.Equal("1.1.0.0", newer.Version.Value);
            Assert.StartsWith("http://", newer.Version.Setup);

            Assert.Equal(OnlineVersionChecker.Result.UpToDate, CheckVersion("1.1.0.0").Result);

            // Root as the receiver posts a new version to the UI thread and opens NewVersionForm.
            _root.SyncContext = SynchronizationContext.Current;
            OnlineVersionChecker.Check(_root, _root.CurrentVersion, "id", "en-GB");
            // Pump keeps the message loop running, which lets work posted through SyncContext run
            // and create the form; without it the wait would only time out.
            Pump(() => _root.FormsManager.Get<NewVersionForm>() != null, 20000);
            var form = _root.FormsManager.Get<NewVersionForm>();
            // The form's LinkLabels must show both the setup link and the portable link of the
            // version found above.
            var links = form.Controls.OfType<LinkLabel>().Select(x => x.Text).ToList();
            Assert.Contains(newer.Version.Setup, links);
            Assert.Contains(newer.Version.Portable, links);
            form.Close();
        }

        [Fact]
        public void DictionaryListedByOnlineDictsFormIsDownloadedAndAdded()
        {
            UseServer();

            // The form is shown modeless, so Pump is what lets its list load.
            var form = new OnlineDictsForm(_root);
            form.Show();
            var list = form.Controls.OfType<ListView>().Single();
            // Besides a loaded list, the wait requires FormsManager to hold no form. In the
            // tray-menu test, where the form is opened from the menu, it waits for a count of 1
            // instead.
            Pump(() => list.Items.Count > 0 && _root.FormsManager.Count == 0, 20000);
            Assert.Equal(3, list.Items.Count);
            // Item 1 of the three listed is, going by the asserts below, the Animals dictionary.
            list.Items[1].Checked = true;
            ((Button)form.AcceptButton).PerformClick();
            // The accept button sets DialogResult to OK, and Result holds only the checked
            // dictionary.
            Assert.Equal(DialogResult.OK, form.DialogResult);
            var chosen = form.Result.Single();
            Assert.Equal("English - Czech: Animals", chosen.Name);

            WebContentDownloader<string, OnlineDictDescriptor>.Job[] jobs = null;
            // One job is passed, with the chosen descriptor as Context and a Link carrying its Id.
            // The callback gets the finished jobs, and Pump polls until it has run.
            WebContentDownloader<string, OnlineDictDescriptor>.Download(_root, null,
                new[] { new WebContentDownloader<string, OnlineDictDescriptor>.Job { Context = chosen, Link = "http://www.dictionaries.example/get_dict.php?id=" + chosen.Id } },
                "Downloading", result => jobs = result);
            Pump(() => jobs != null, 20000);

            var path = Path.Combine(_dir, chosen.Path);
            // The downloaded text is written to the descriptor's Path inside the test folder, then
            // loaded. Name and entry count must match the listing, with the count parsed from the
            // descriptor's Entries string.
            File.WriteAllText(path, jobs.Single().Result);
            var dictionary = _root.AddNewDictionary(path);
            Assert.Contains(dictionary, _root.Dictionaries);
            Assert.Equal(chosen.Name, dictionary.Entries.Name);
            Assert.Equal(int.Parse(chosen.Entries), dictionary.Entries.Count);
        }

        [Fact]
        public void DictionaryDownloadedFromTheTrayMenuIsKeptInTheSettings()
        {
            UseServer();
            // The folder dialog opens on this folder, so the downloaded file ends up in _dir,
            // which Dispose deletes.
            _root.MachineSettings.LastBrowseDirectory = _dir;

            Click(ContextMenuType.Tray, ContextMenuActionType.DownloadDictionaries);
            var form = _root.FormsManager.Get<OnlineDictsForm>();
            var list = form.Controls.OfType<ListView>().Single();
            Pump(() => list.Items.Count > 0 && _root.FormsManager.Count == 1, 20000);
            list.Items[1].Checked = true;
            // Once downloaded, the folder dialog opens on the last folder; it is answered with OK.
            var timer = new System.Windows.Forms.Timer { Interval = 200, Enabled = true };
            // Ticks run on the UI thread every 200 ms, also inside the dialog's modal loop. Each
            // tick looks for an open modal form from the Windows Forms assembly itself and clicks
            // its accept button.
            timer.Tick += (sender, e) =>
                {
                    var dialog = System.Windows.Forms.Application.OpenForms.Cast<Form>().FirstOrDefault(x => x.Modal && x.GetType().Assembly == typeof(Form).Assembly);
                    if (dialog != null)
                    {
                        // Stopping before the click keeps a later tick from clicking again while
                        // the dialog is closing.
                        timer.Stop();
                        ((Button)dialog.AcceptButton).PerformClick();
                    }
                };
            ((Button)form.AcceptButton).PerformClick();
            // The message loop must keep running here for the download, the dialog and the timer
            // ticks to take place. The wait ends once the dictionary has been added.
            Pump(() => _root.Dictionaries.Count == 1, 20000);
            timer.Dispose();

            Assert.Equal("English - Czech: Animals", _root.Dictionaries.Single().Entries.Name);
            // The saved path is the test folder plus the dictionary's file name, so the folder
            // from LastBrowseDirectory was used and the path was kept in the settings.
            Assert.Equal(Path.Combine(_dir, "english-czech-animals.xml"), SavedUserData(_root.Dictionaries.Single()).Path);
        }

        #endregion
    }
}
