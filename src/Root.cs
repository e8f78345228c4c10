/*
 * Root is the application core: its constructor loads the settings, priorities, import excludes
 * and dictionaries, picks a theme and UI language, builds the timers, and only then subscribes to
 * setting changes so that the initial load doesn't trigger them. Entries reach the screen through
 * the DisplayManager, either from the new-entry timer, from hotkeys, or by refilling up to
 * MaxEntriesNumber in persistent mode. Random selection runs in three stages: enabled dictionaries
 * are picked by dictionary priority, an entry priority bucket is drawn using counts weighted by
 * user rates, and a ten-entry history limits repeats. Suspension, version checks, auto start and
 * default dictionaries are handled here too.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Reflection;
using System.IO;
using System.Threading;
using System.Data;
using System.Windows.Forms;
using System.Drawing;
using Microsoft.Win32;
using TeachMe.Application.Configuration;
using TeachMe.Application.Data;
using TeachMe.Application.Exceptions;
using TeachMe.Application.Forms;
using TeachMe.Application.Properties;
using TeachMe.Application.Themes;
using TeachMe.Application.Win32;
using System.Globalization;
using TeachMe.Application.Events;
using Timer = System.Windows.Forms.Timer;

namespace TeachMe.Application
{
    /// <summary>
    /// Owns the dictionaries list and the timers that drive entry display, and raises events so
    /// other components can follow dictionary changes. As an IVersionDataReceiver it takes results
    /// from OnlineVersionChecker through Process.
    /// </summary>
    public class Root : EasyDispose, OnlineVersionChecker.IVersionDataReceiver
    {
        /// <summary>
        /// Raised with the dictionary's own event args whenever a loaded dictionary reports changed
        /// entries, just before the display is refilled.
        /// </summary>
        public event EventHandler<DictionaryEntriesEventArgs> DictionaryEntriesModified;
        public event EventHandler<DictionaryEventArgs> DictionaryUserSettingsModified;
        /// <summary>
        /// Raised by RemoveDictionary after the dictionary is unsubscribed and removed from both
        /// the settings and the list.
        /// </summary>
        public event EventHandler<DictionaryEventArgs> DictionaryRemoved;
        /// <summary>
        /// Raised by ShowBaloon; nothing is shown unless some handler is attached.
        /// </summary>
        public event EventHandler<BaloonTooltipRequestEventArgs> BallonRequested;

        private readonly UserSettings _userSettings;
        private readonly MachineSettings _machineSettings;
        private readonly ImportExcludes _importExcludes;
        private readonly List<Dictionary> _dictionaries;
        private readonly DisplayManager _displayManager;
        private readonly Random _random;
        /// <summary>
        /// New-entry timer. UpdateNewEntryIntervalTimer replaces it each time, so other code must
        /// not keep a reference to an old instance.
        /// </summary>
        private Timer _timer;
        /// <summary>
        /// Exists only after the first Suspend; Resume dereferences it without a null check.
        /// </summary>
        private Timer _suspendTimer;
        private Timer _newVersionCheckTimer;
        /// <summary>
        /// Selects the seconds-based TurboModeInterval instead of the minutes-based
        /// NewEntryInterval when the timer is rebuilt.
        /// </summary>
        private bool _turboMode;
        private PrioritiesStore _prioritiesStore;
        /// <summary>
        /// Set only while DisplayEntry removes the oldest entry, so that OnEntryClosed skips its
        /// refill during that removal.
        /// </summary>
        private bool _ignoreEntryRemovedEvent;
        private FormsManager _formsManager;
        private ContextMenusManager _contextMenusManager;
        private PathsProvider _pathsProvider;
        private readonly HotkeysManager _hotkeysManager;
        /// <summary>
        /// Minutes left before an automatic Resume, counted down once per suspend timer tick and
        /// shown in the notify icon text.
        /// </summary>
        private int _suspendCountdown;
        private NotifyIcon _notifyIcon;
        /// <summary>
        /// Filled through the out parameter of MachineSettings.Load and only read afterwards.
        /// </summary>
        private readonly bool _justInstalled;
        private readonly TemporaryContentManager _temporaryContentManager;
        /// <summary>
        /// The first element, en-GB, is the fallback culture in GetLanguage.
        /// </summary>
        private readonly string[] _supportedCultures;
        // for clever entry selection
        private readonly Queue<Entry> _history;

        public string[] SupportedCultures
        {
            get
            {
                return _supportedCultures;
            }
        }

        /// <summary>
        /// Must be set by the host before a new version result arrives; Process logs a warning and
        /// drops the result while it is null.
        /// </summary>
        public SynchronizationContext SyncContext
        {
            get;
            set;
        }

        public Root()
        {
            // The seed is the millisecond part of the current time, so only 1000 different random
            // sequences are possible.
            _random = new Random(DateTime.Now.Millisecond);
            _supportedCultures = new string[] { "en-GB", "cs-CZ" };
            _history = new Queue<Entry>();

            _pathsProvider = new PathsProvider();

            // The priorities store is created before the dictionaries because each Dictionary is
            // constructed with it.
            _prioritiesStore = new PrioritiesStore(_pathsProvider.Priorities);

            _machineSettings = MachineSettings.Load(_pathsProvider.MachineSettings, out _justInstalled);
            _userSettings = UserSettings.Load(_pathsProvider.UserSettings);

            _importExcludes = ImportExcludes.Load(_pathsProvider.ImportExcludes);

            _dictionaries = new List<Dictionary>();

            _hotkeysManager = new HotkeysManager(_userSettings);

            // The context menu and forms managers receive this object before its dictionaries,
            // theme and display manager exist, so their constructors can only rely on the fields
            // already assigned above.
            _contextMenusManager = new ContextMenusManager(this);
            _formsManager = new FormsManager(this);
            _temporaryContentManager = new TemporaryContentManager();

            // The theme is loaded now but applied only after the DisplayManager exists. Loading
            // needs _temporaryContentManager, which is created just above.
            Theme theme = LoadTheme(_userSettings.CurrentThemePath);

            // set the language settings
            SetLanguage();

            // The timers are built after the dictionaries are loaded. The display manager is
            // created after that, because DisplayRequiredEntries needs both _displayManager and
            // _timer, which UpdateNewEntryIntervalTimer creates.
            LoadDictionaries();
            UpdateNewEntryIntervalTimer();
            UpdateNewVersionCheckIntervalTimer();

            _displayManager = new DisplayManager(this);
            UseTheme(theme);

            // Fills the screen at startup when the mode is persistent; in other modes this does
            // nothing.
            DisplayRequiredEntries();

            // All change handlers are attached after the initial setup, so loading the settings
            // above cannot fire them into a half-built object.
            _userSettings.NewVersionCheckInterval.Changed += (e, m) =>
                {
                    UpdateNewVersionCheckIntervalTimer();
                };

            _userSettings.Language.Changed += (e, m) =>
                {
                    SetLanguage();
                };

            _userSettings.NewEntryInterval.Changed += (sender, eventArgs) => UpdateNewEntryIntervalTimer();
            _userSettings.TurboModeInterval.Changed += (sender, eventArgs) => UpdateNewEntryIntervalTimer();
            // A mode change rebuilds the timer, because OnDemand disables it, and then refills,
            // because only Persistent mode fills slots.
            _userSettings.NewEntryMode.Changed += OnNewEntryModeChanged;
            _userSettings.XmlCurrentThemePath.Changed += (sender, eventArgs) => UseTheme(_userSettings.CurrentThemePath);
            _userSettings.MaxEntriesNumber.Changed += (sender, eventArgs) => DisplayRequiredEntries();
            // Closing an entry lets DisplayRequiredEntries refill the freed slot in persistent
            // mode.
            _displayManager.EntryClosed += OnEntryClosed;
        }

        private void OnNewEntryModeChanged(object sender, EventArgs e)
        {
            UpdateNewEntryIntervalTimer();
            DisplayRequiredEntries();
        }

        /// <summary>
        /// Rebuilds the hourly check timer. The old timer is disabled and unhooked first so that it
        /// cannot fire alongside the new one.
        /// </summary>
        private void UpdateNewVersionCheckIntervalTimer()
        {
            if (_newVersionCheckTimer != null)
            {
                _newVersionCheckTimer.Enabled = false;
                _newVersionCheckTimer.Tick -= OnNewVersionCheckInterval;
            }

            _newVersionCheckTimer = new Timer();
            _newVersionCheckTimer.Tick += OnNewVersionCheckInterval;
            // The timer only polls once an hour; OnNewVersionCheckInterval decides whether the
            // daily or weekly period has actually passed. A due check can therefore run up to an
            // hour late.
            _newVersionCheckTimer.Interval = 60 * 60 * 1000;
            // With Never the timer stays disabled, so ticks only arrive while another interval
            // value is selected.
            _newVersionCheckTimer.Enabled = _userSettings.NewVersionCheckInterval.Value != Interval.Never;
        }

        /// <summary>
        /// Compares the stored time of the last check with now. Example: with Daily and a last
        /// check yesterday at 10:00, a tick today at 09:30 skips because 10:00 is not earlier than
        /// 09:30, and the tick at 10:30 runs the check. Interval values other than Daily and Weekly
        /// throw.
        /// </summary>
        private void OnNewVersionCheckInterval(object sender, EventArgs e)
        {
            Logging.Debug(GetType(), "New version check interval occured. Last check performed on {0}.", _machineSettings.LastNewVersionCheck);

            bool check;

            switch (_userSettings.NewVersionCheckInterval.Value)
            {
                case Interval.Daily:
                    check = _machineSettings.LastNewVersionCheck.AddDays(1) < DateTime.Now;
                    break;
                case Interval.Weekly:
                    check = _machineSettings.LastNewVersionCheck.AddDays(7) < DateTime.Now;
                    break;
                default:
                    throw new ArgumentOutOfRangeException();
            }

            if (check)
            {
                Logging.Debug(GetType(), "Will check for new version.");

                // no need to check every time
                using (_machineSettings.Edit())
                    _machineSettings.LastNewVersionCheck = DateTime.Now;

                OnlineVersionChecker.Check(this, CurrentVersion, UserSettings.Id.Value, UserSettings.Language.Value);
            }
        }

        /// <summary>
        /// Sets the UI culture of the calling thread only, then makes the Languages singleton
        /// reload for it. Called at startup and whenever the Language setting changes.
        /// </summary>
        private void SetLanguage()
        {
            CultureInfo cultureInfo = GetLanguage();
            Logging.Debug(GetType(), "Language will be changed to '{0}'.", cultureInfo);
            Thread.CurrentThread.CurrentUICulture = cultureInfo;
            Singleton<Languages>.Instance.Reload();
        }

        /// <summary>
        /// With an empty setting, the system culture is used only when its name matches a supported
        /// culture exactly (case-sensitive compare); otherwise en-GB is used. Example: a system
        /// culture of cs-CZ gives cs-CZ, and de-DE gives en-GB. A name that CultureInfo rejects is
        /// logged and also falls back to en-GB.
        /// </summary>
        public CultureInfo GetLanguage()
        {
            string lang = _userSettings.Language.Value;

            if (String.IsNullOrEmpty(lang))
            {
                foreach (string culture in SupportedCultures)
                    if (String.Compare(CultureInfo.CurrentCulture.Name, culture) == 0)
                        return CultureInfo.CurrentCulture;

                return CultureInfo.GetCultureInfo(SupportedCultures[0]);
            }

            try
            {
                return CultureInfo.GetCultureInfo(lang);
            }
            catch (Exception)
            {
                Logging.Error(GetType(), "Cannot get culture info '{0}' specified in user settings.", lang);
                return CultureInfo.GetCultureInfo(SupportedCultures[0]);
            }
        }

        public DisplayManager DisplayManager
        {
            get
            {
                return _displayManager;
            }
        }

        /// <summary>
        /// Handler for the display manager's EntryClosed event. While DisplayEntry is removing the
        /// oldest entry it returns at once; otherwise it tops the display back up.
        /// </summary>
        public void OnEntryClosed(object sender, EventArgs e)
        {
            if (_ignoreEntryRemovedEvent)
            {
                return;
            }

            DisplayRequiredEntries();
        }

        /// <summary>
        /// Brings the display in line with MaxEntriesNumber. An excess is trimmed with no refill.
        /// In Persistent mode each empty slot gets one random pick, and picks that return null are
        /// skipped, so fewer entries than slots may be added. Example: with a maximum of 3 and 1
        /// entry shown, two picks are made. Other modes never fill slots here.
        /// </summary>
        private void DisplayRequiredEntries()
        {
            if (Suspended)
            {
                return;
            }

            Logging.Debug(GetType(), "Displaying required entries.");

            if (_displayManager.EntriesCount > _userSettings.MaxEntriesNumber.Value)
            {
                _displayManager.SetNumberOfDisplayedEntries(_userSettings.MaxEntriesNumber.Value);
                return;
            }

            if (_userSettings.NewEntryMode.Value == NewEntryMode.Persistent)
            {
                var entriesDescriptorDataList = new List<NewEntryDescriptorData>();

                for (int i = _displayManager.EntriesCount; i < _userSettings.MaxEntriesNumber.Value; ++i)
                {
                    Dictionary dictionary;
                    EntryTextDirection entryTextDirection;
                    var entry = GetRandomEntry(out dictionary, out entryTextDirection);

                    if (entry != null)
                        entriesDescriptorDataList.Add(new NewEntryDescriptorData(dictionary, entry, GetEntryTextDirection(entryTextDirection)));
                }

                if (entriesDescriptorDataList.Count > 0)
                {
                    _displayManager.AddEntries(entriesDescriptorDataList);
                    // Restarting the timer after a refill makes the next interval count from now
                    // rather than from the previous tick.
                    _timer.Stop();
                    _timer.Start();
                }
            }
        }

        /// <summary>
        /// Rebuilds the new-entry timer from the current settings. Example: NewEntryInterval 5
        /// gives 300000 ms, and TurboModeInterval 10 in turbo mode gives 10000 ms. Both values must
        /// be at least 1, because Timer rejects intervals below 1 ms. The timer runs in every mode
        /// except OnDemand.
        /// </summary>
        public void UpdateNewEntryIntervalTimer()
        {
            if (_timer != null)
            {
                // The old instance is disabled and unhooked so that a replaced timer never
                // displays an extra entry.
                _timer.Enabled = false;
                _timer.Tick -= OnNewEntryIntervalTimerElapsed;
            }

            _timer = new Timer();
            if (_turboMode)
            {
                _timer.Interval = _userSettings.TurboModeInterval.Value * 1000; // in seconds
            }
            else
            {
                _timer.Interval = _userSettings.NewEntryInterval.Value * 60 * 1000; // in minutes
            }

            _timer.Tick += OnNewEntryIntervalTimerElapsed;
            _timer.Enabled = _userSettings.NewEntryMode.Value != NewEntryMode.OnDemand;
            Logging.Debug(GetType(), "New entry interval timer is now '{0}'.", _timer.Enabled ? "Enabled" : "Disabled");
        }

        /// <summary>
        /// Turbo mode only makes sense when entries arrive on a timer and the app isn't suspended;
        /// the TurboMode hotkey is ignored otherwise.
        /// </summary>
        public bool TurboModeEnabled
        {
            get
            {
                return UserSettings.NewEntryMode.Value != NewEntryMode.OnDemand &&
                       !Suspended;
            }
        }

        public bool TurboMode
        {
            get
            {
                return _turboMode;
            }

            // Changing turbo mode rebuilds the timer right away, so the new interval applies from
            // now.
            set
            {
                _turboMode = value;
                UpdateNewEntryIntervalTimer();
            }
        }

        /// <summary>
        /// Ticks still fire during a suspension or while the screensaver runs; they are dropped
        /// here rather than by stopping the timer.
        /// </summary>
        private void OnNewEntryIntervalTimerElapsed(object sender, EventArgs e)
        {
            if (Suspended)
            {
                return;
            }

            if (IsScreenSaverActive())
            {
                Logging.Debug(GetType(), "Screensaver is active, interval entry displaying is canceled.");
                return;
            }

            Logging.Debug(GetType(), "New entry interval has elapsed.");
            DisplayEntry();
        }

        /// <summary>
        /// Asks Windows through SystemParametersInfo whether a screensaver is running. A failed
        /// call throws, and when called from the timer tick that exception escapes the tick
        /// handler.
        /// </summary>
        public static bool IsScreenSaverActive()
        {
            bool isActive = false;
            if (!NativeMethods.SystemParametersInfo(NativeMethods.SPI_GETSCREENSAVERRUNNING, 0, ref isActive, 2))
            {
                throw new InvalidOperationException();
            }

            return isActive;
        }

        /// <summary>
        /// Shows one specific entry, looked up by id in the dictionary, using that dictionary's
        /// text direction setting. When the display is full, the oldest entry is removed first.
        /// With a maximum of 0 nothing happens.
        /// </summary>
        public void DisplayEntry(Dictionary dictionary, int entryId)
        {
            if (_userSettings.MaxEntriesNumber.Value > 0)
            {
                if (_displayManager.EntriesCount == _userSettings.MaxEntriesNumber.Value)
                {
                    try
                    {
                        // The flag stops OnEntryClosed from refilling while the oldest entry is
                        // removed. If removal raises EntryClosed in persistent mode, a refill
                        // would fill the freed slot, and the entry added below would then exceed
                        // the maximum.
                        _ignoreEntryRemovedEvent = true;
                        _displayManager.RemoveFirstEntry();
                    }
                    finally
                    {
                        _ignoreEntryRemovedEvent = false;
                    }
                }

                Entry entry = dictionary.Entries.Items[entryId];
                EntryTextDirection entryTextDirection = dictionary.UserData.EntryTextDirection;

                if (entry != null)
                    _displayManager.AddEntry(new NewEntryDescriptorData(dictionary, entry, GetEntryTextDirection(entryTextDirection)));
            }
        }

        /// <summary>
        /// Timer and hotkey path: frees a slot when the display is full, then adds one random
        /// entry. The slot is freed before the pick, so if no entry can be chosen, one fewer entry
        /// stays on screen.
        /// </summary>
        public void DisplayEntry()
        {
            if (_userSettings.MaxEntriesNumber.Value > 0)
            {
                if (_displayManager.EntriesCount == _userSettings.MaxEntriesNumber.Value)
                {
                    try
                    {
                        _ignoreEntryRemovedEvent = true;
                        _displayManager.RemoveFirstEntry();
                    }
                    finally
                    {
                        _ignoreEntryRemovedEvent = false;
                    }
                }

                Dictionary dictionary;
                EntryTextDirection entryTextDirection;
                var entry = GetRandomEntry(out dictionary, out entryTextDirection);

                if (entry != null)
                {
                    _displayManager.AddEntry(new NewEntryDescriptorData(dictionary, entry,
                                                                        GetEntryTextDirection(entryTextDirection)));
                }
            }
        }

        /// <summary>
        /// Turns the dictionary's direction setting into a concrete one; Both picks FromTo or
        /// ToFrom with equal chance on each call. Unknown throws, which is why callers only convert
        /// after GetRandomEntry has returned a non-null entry.
        /// </summary>
        private RealEntryTextDirection GetEntryTextDirection(EntryTextDirection entryTextDirection)
        {
            switch (entryTextDirection)
            {
                case EntryTextDirection.FromTo:
                    return RealEntryTextDirection.FromTo;
                case EntryTextDirection.ToFrom:
                    return RealEntryTextDirection.ToFrom;
                case EntryTextDirection.Both:
                    switch (_random.Next(2))
                    {
                        case 0:
                            return RealEntryTextDirection.FromTo;
                        case 1:
                            return RealEntryTextDirection.ToFrom;
                        default:
                            throw new ArgumentOutOfRangeException();
                    }
                default:
                    throw new ArgumentOutOfRangeException();
            }
        }

        /// <summary>
        /// Counts dictionaries whose user data is enabled; a zero result makes GetRandomEntry
        /// return null before GetRandomDictionaries is called.
        /// </summary>
        private int GetEnabledDictsCount()
        {
            int count = 0;

            foreach (Dictionary dict in _dictionaries)
            {
                if (dict.UserData.Enabled)
                {
                    count++;
                }
            }

            return count;
        }

        // Selects random entry. This method is not a true random method because of the recent history check:
        //  1. it must generate at least one random number
        //  2. in next calls of random methods there is always possibility that the same number would be generated
        private Entry GetRandomEntry(out Dictionary entryDictionary, out EntryTextDirection entryTextDirection)
        {
            entryDictionary = null;
            entryTextDirection = EntryTextDirection.Unknown;

            var enabledDictsCount = GetEnabledDictsCount(); // just compute, not many

            // This guard is required: GetRandomDictionaries loops until it picks a dictionary, so
            // with no enabled dictionary it would never return.
            if (enabledDictsCount == 0)
                return null;

            var dictionaries = GetRandomDictionaries();

            // we can filter all disabled dictionaries
            var entriesPriorityInfoList = new List<DictionaryEntriesPriorityInfo>();
            foreach (var dictionary in dictionaries)
            {
                if (!dictionary.UserData.Enabled) continue;
                entriesPriorityInfoList.Add(new DictionaryEntriesPriorityInfo(dictionary));
            }

            // lets choose the entry
            Entry entry = null;
            for (int i = 0; i < 5; ++i)
            {
                entry = GetRandomEntry(entriesPriorityInfoList, out entryDictionary, out entryTextDirection);

                if (entry == null)
                {
                    Logging.Warn(GetType(), "Random entry could not be get.");
                    break;
                }

                // Contains compares entries with Entry's own equality, against the ten most recent
                // picks.
                if (!_history.Contains(entry))
                {
                    // add entry to the history
                    if (_history.Count >= 10)
                    {
                        _history.Dequeue();
                    }

                    _history.Enqueue(entry);
                    break;
                }

                // try again if we encountered entry shown in the recent history
            }

            return entry;
        }

        // we are gonna gen dictionaries
        private IEnumerable<Dictionary> GetRandomDictionaries()
        {
            if (_dictionaries == null)
                throw new InvalidOperationException();

            var dictionaries = new List<Dictionary>();
            int percentages = 0;
            while (dictionaries.Count == 0)
            {
                // choose at least one dictionary
                foreach (Dictionary dictionary in _dictionaries)
                {
                    if (!dictionary.UserData.Enabled)
                    {
                        continue;
                    }

                    int rnd = _random.Next(100);
                    switch (dictionary.UserData.Priority)
                    {
                        case Priority.VeryLow:
                            if (rnd < 25 + percentages)
                                dictionaries.Add(dictionary);
                            break;
                        case Priority.Low:
                            if (rnd < 50 + percentages)
                                dictionaries.Add(dictionary);
                            break;
                        case Priority.Normal:
                            if (rnd < 75 + percentages)
                                dictionaries.Add(dictionary);
                            break;
                        case Priority.High:
                            dictionaries.Add(dictionary);
                            break;
                        default:
                            // A priority outside the four handled values throws here.
                            throw new ArgumentOutOfRangeException();
                    }
                }
                percentages += 25;
            }

            Logging.Debug(GetType(), "We have {0} random dictionaries.", dictionaries.Count);
            return dictionaries;
        }

        // generalized methods for choosing entry
        private Entry GetRandomEntry(IEnumerable<DictionaryEntriesPriorityInfo> entriesPriorityInfoList, out Dictionary entryDictionary, out EntryTextDirection entryTextDirection)
        {
            entryTextDirection = EntryTextDirection.Unknown;
            entryDictionary = null;

            // compute some statistic about entries priority
            int veryLowPriorityEntriesCount = 0;
            int lowPriorityEntriesCount = 0;
            int normalPriorityEntriesCount = 0;
            int highPriorityEntriesCount = 0;

            foreach (var entry in entriesPriorityInfoList)
            {
                veryLowPriorityEntriesCount += entry.GetCount(Priority.VeryLow);
                lowPriorityEntriesCount += entry.GetCount(Priority.Low);
                normalPriorityEntriesCount += entry.GetCount(Priority.Normal);
                highPriorityEntriesCount += entry.GetCount(Priority.High);
            }

            int veryLow = veryLowPriorityEntriesCount * _userSettings.VeryLowPriorityRate.Value;
            int low = lowPriorityEntriesCount * _userSettings.LowPriorityRate.Value;
            int normal = normalPriorityEntriesCount * _userSettings.NormalPriorityRate.Value;
            int high = highPriorityEntriesCount * _userSettings.HighPriorityRate.Value;

            // see to which priority we fall
            Priority priority;
            int entriesCount;

            int choose = _random.Next(veryLow + low + normal + high);
            if (choose < veryLow)
            {
                priority = Priority.VeryLow;
                entriesCount = veryLowPriorityEntriesCount;
            }
            else if (choose < veryLow + low)
            {
                priority = Priority.Low;
                entriesCount = lowPriorityEntriesCount;
            }
            else if (choose < veryLow + low + normal)
            {
                priority = Priority.Normal;
                entriesCount = normalPriorityEntriesCount;
            }
            else if (choose < veryLow + low + normal + high)
            {
                priority = Priority.High;
                entriesCount = highPriorityEntriesCount;
            }
            else
            {
                // can occur - inappropriate settings by user
                return null;
            }

            // The index runs across all chosen dictionaries in list order. Example: index 7, where
            // dictionary A has 5 entries of the priority and B has 4, skips A leaving 2 and
            // returns B's third matching entry. The precomputed counts must agree with
            // GetEntryPriority, or the scan runs out and throws below.
            int entryToGet = _random.Next(entriesCount);
            foreach (DictionaryEntriesPriorityInfo info in entriesPriorityInfoList)
            {
                if (entryToGet < info.GetCount(priority))
                {
                    foreach (Entry entry in info.Dictionary.Entries.Items.Values)
                    {
                        if (info.Dictionary.GetEntryPriority(entry.Id) == priority)
                        {
                            if (entryToGet == 0)
                            {
                                entryDictionary = info.Dictionary;
                                entryTextDirection = info.Dictionary.UserData.EntryTextDirection;

                                return entry;
                            }
                            else
                            {
                                entryToGet--;
                            }
                        }
                    }

                    break;
                }
                else
                {
                    entryToGet -= info.GetCount(priority);
                }
            }

            throw new InvalidOperationException();
        }

        /// <summary>
        /// Loads every dictionary listed in the user settings. A DictionaryException prompts the
        /// user, and only a Yes answer marks that entry for removal. Dictionaries answered with No
        /// stay in the settings but are not loaded.
        /// </summary>
        private void LoadDictionaries()
        {
            if (_userSettings.DictionariesUserData != null)
            {
                var invalidPaths = new List<DictionaryUserData>();
                Dictionary dictionary;

                foreach (DictionaryUserData dictionaryUserData in _userSettings.DictionariesUserData)
                {
                    Logging.Debug(GetType(), "Loading dictionary '{0}'.", dictionaryUserData.Path);
                    try
                    {
                        dictionary = new Dictionary(dictionaryUserData, _prioritiesStore);
                        dictionary.EntriesModified += OnDictionaryEntriesModified;
                        dictionary.UserSettingsModified += OnDictionaryUserSettingsModified;
                        _dictionaries.Add(dictionary);
                    }
                    catch (DictionaryException e)
                    {
                        Logging.Error(GetType(), e, "Dictionary could not be loaded.");
                        if (
                            MessageBox.Show(
                                string.Format(Resources.DictionaryLoadError, dictionaryUserData.Path),
                                Resources.MessageBoxCaption, MessageBoxButtons.YesNo, MessageBoxIcon.Error) ==
                            DialogResult.Yes)
                        {
                            invalidPaths.Add(dictionaryUserData);
                        }
                    }
                }
                // Removal runs after the foreach, because removing items from the collection being
                // enumerated would break the enumeration. The removals share a single Edit block.
                if (invalidPaths.Count > 0)
                {
                    using (_userSettings.Edit())
                    {
                        foreach (DictionaryUserData path in invalidPaths)
                        {
                            Logging.Debug(GetType(), "Removing dictionary '{0}'.", path.Path);
                            _userSettings.DictionariesUserData.Remove(path);
                        }
                    }
                }
            }
        }

        /// <summary>
        /// Forwards the change to Root's subscribers first, then refills the display, since the
        /// change can alter which entries are available.
        /// </summary>
        private void OnDictionaryEntriesModified(object sender, DictionaryEntriesEventArgs eventArgs)
        {
            FireDictionaryEntriesModified(eventArgs);
            DisplayRequiredEntries();
        }

        /// <summary>
        /// A dictionary's enabled state, priority or direction may have changed, so the display is
        /// refilled after subscribers are told.
        /// </summary>
        private void OnDictionaryUserSettingsModified(object sender, DictionaryEventArgs e)
        {
            FireDictionaryUserSettingsModified(e);
            DisplayRequiredEntries();
        }

        private void FireDictionaryEntriesModified(DictionaryEntriesEventArgs eventArgs)
        {
            if (DictionaryEntriesModified != null)
            {
                DictionaryEntriesModified(this, eventArgs);
            }
        }

        private void FireDictionaryUserSettingsModified(DictionaryEventArgs eventArgs)
        {
            if (DictionaryUserSettingsModified != null)
            {
                DictionaryUserSettingsModified(this, eventArgs);
            }
        }

        private void FireDictionaryRemoved(DictionaryEventArgs eventArgs)
        {
            if (DictionaryRemoved != null)
            {
                DictionaryRemoved(this, eventArgs);
            }
        }

        /// <summary>
        /// Creates a new dictionary through Dictionary.Create with defaults: enabled, FromTo
        /// direction, Normal priority. If Create throws, nothing has been registered yet. Unlike
        /// AddNewDictionary, it does not refill the display.
        /// </summary>
        public Dictionary CreateNewDictionary(string path, string name, string description, string from, string to)
        {
            var userData = new DictionaryUserData
                                                 {
                                                     Path = path,
                                                     Enabled = true,
                                                     EntryTextDirection = EntryTextDirection.FromTo,
                                                     Priority = Priority.Normal
                                                 };
            var data = new NewDictionaryData();
            data.UserData = userData;
            data.PrioritiesStore = _prioritiesStore;
            data.Name = name;
            data.From = from;
            data.To = to;
            data.Description = description;
            var dictionary = Dictionary.Create(data);
            _userSettings.DictionariesUserData.Add(userData);
            dictionary.EntriesModified += OnDictionaryEntriesModified;
            dictionary.UserSettingsModified += OnDictionaryUserSettingsModified;
            _dictionaries.Add(dictionary);
            return dictionary;
        }

        /// <summary>
        /// Opens an existing dictionary file with the same defaults as CreateNewDictionary. The
        /// constructor runs before anything is registered, so a DictionaryException leaves the
        /// settings and the list unchanged. Afterwards the display is refilled, so persistent slots
        /// can use the new entries.
        /// </summary>
        public Dictionary AddNewDictionary(string path)
        {
            var userData = new DictionaryUserData();
            userData.Path = path;
            userData.Enabled = true;
            userData.EntryTextDirection = EntryTextDirection.FromTo;
            userData.Priority = Priority.Normal;
            var dictionary = new Dictionary(userData, _prioritiesStore);
            _userSettings.DictionariesUserData.Add(userData);
            dictionary.EntriesModified += OnDictionaryEntriesModified;
            dictionary.UserSettingsModified += OnDictionaryUserSettingsModified;
            _dictionaries.Add(dictionary);
            DisplayRequiredEntries();
            return dictionary;
        }

        /// <summary>
        /// Reverses the registration done when the dictionary was added: handlers, user settings
        /// entry and list entry, in that order, and then raises DictionaryRemoved.
        /// </summary>
        public void RemoveDictionary(Dictionary dictionary)
        {
            dictionary.EntriesModified -= OnDictionaryEntriesModified;
            dictionary.UserSettingsModified -= OnDictionaryUserSettingsModified;
            _userSettings.DictionariesUserData.Remove(dictionary.UserData);
            _dictionaries.Remove(dictionary);
            FireDictionaryRemoved(new DictionaryEventArgs { Dictionary = dictionary });
        }

        public UserSettings UserSettings
        {
            get
            {
                return _userSettings;
            }
        }

        public List<Dictionary> Dictionaries
        {
            get
            {
                return _dictionaries;
            }
        }

        public FormsManager FormsManager
        {
            get
            {
                return _formsManager;
            }
        }

        public ContextMenusManager ContextMenusManager
        {
            get
            {
                return _contextMenusManager;
            }
        }

        /// <summary>
        /// Tries the theme archive at the given path. A null, empty or missing path, or an archive
        /// that fails to load, falls back to the theme embedded in the assembly. Only a failure of
        /// that embedded theme escapes, rethrown after logging.
        /// </summary>
        private Theme LoadTheme(string path)
        {
            Theme theme = null;

            // try to load theme from file if it exists
            if (!String.IsNullOrEmpty(path) && File.Exists(path))
            {
                Logging.Debug(GetType(), "Loading theme '{0}'.", path);

                try
                {
                    theme = ThemeLoader.LoadFromArchive(_temporaryContentManager, path);
                }
                catch (Exception e)
                {
                    Logging.Error(GetType(), e, "Theme '{0}' could not be loaded.", path);
                }
            }

            // load default theme if we were not successful in loading above
            if (theme == null)
            {
                try
                {
                    Logging.Debug(GetType(), "Loading default theme.");
                    Assembly assembly = Assembly.GetExecutingAssembly();

                    using (Stream stream = assembly.GetManifestResourceStream("TeachMe.Application.Embedded.DefaultTheme.tme"))
                    {
                        theme = ThemeLoader.LoadFromStream(_temporaryContentManager, stream);
                    }
                }
                catch (Exception e)
                {
                    Logging.Error(GetType(), e, "Default theme could not be loaded.");
                    throw;
                }
            }

            return theme;
        }

        /*
         * Command to display entries with default theme.
         */
        public void UseDefaultTheme()
        {
            // Passing null skips the file step in LoadTheme and goes straight to the embedded
            // theme.
            _displayManager.SetTheme(LoadTheme(null));
        }

        public void UseTheme(Theme theme)
        {
            _displayManager.SetTheme(theme);
        }

        public void UseTheme(string path)
        {
            _displayManager.SetTheme(LoadTheme(path));
        }

        /// <summary>
        /// Reloads the theme from disk on every read, so each access returns a new Theme and
        /// repeats the file work.
        /// </summary>
        public Theme CurrentTheme
        {
            get
            {
                return LoadTheme(_userSettings.CurrentThemePath);
            }
        }

        public MachineSettings MachineSettings
        {
            get
            {
                return _machineSettings;
            }
        }

        public HotkeysManager HotkeysManager
        {
            get
            {
                return _hotkeysManager;
            }
        }

        public void RefreshDictionary(Dictionary dictionary)
        {
            dictionary.Load();
        }

        public void CreateEntry()
        {
            _formsManager.ShowCreateEntryDialog();
        }

        /// <summary>
        /// Maps a registered hotkey id to its action. The suspend hotkey toggles: it resumes when
        /// suspended, otherwise it suspends for HotkeySuspendInterval minutes. The turbo hotkey is
        /// ignored unless TurboModeEnabled. An unknown hotkey type throws.
        /// </summary>
        public void HandleHotkey(ushort id)
        {
            switch (_hotkeysManager.GetHotkeyType(id))
            {
                case HotkeyType.CreateEntry:
                    CreateEntry();
                    break;
                case HotkeyType.DisplayEntry:
                    DisplayEntry();
                    break;
                case HotkeyType.Suspend:
                    if (Suspended)
                        Resume();
                    else
                        Suspend(UserSettings.HotkeySuspendInterval.Value);
                    break;
                case HotkeyType.TurboMode:
                    if (TurboModeEnabled)
                        TurboMode = !TurboMode;
                    break;
                case HotkeyType.Exit:
                    System.Windows.Forms.Application.Exit();
                    break;
                default:
                    throw new ArgumentOutOfRangeException();
            }
        }

        /// <summary>
        /// Unregisters the global hotkeys, saves the machine settings, then disposes the display
        /// manager.
        /// </summary>
        protected override void Disposing()
        {
            _hotkeysManager.UnregisterAll();

            // An empty edit block: checking the machine settings out and in again saves them on
            // exit.
            using (_machineSettings.Edit())
            {
            }

            _displayManager.Dispose();
        }

        /// <summary>
        /// Requires that Suspend has created _suspendTimer and that SetNotifyIcon has run;
        /// otherwise this dereferences null. It stops the countdown, restores the normal icon,
        /// clears the flag and refills the display.
        /// </summary>
        public void Resume()
        {
            Logging.Debug(GetType(), "Resuming.");

            _suspendTimer.Enabled = false;
            _suspendTimer.Tick -= OnSuspendTimerTick;
            _notifyIcon.Icon = Resources.AppIcon;

            Suspended = false;

            DisplayRequiredEntries();
        }

        /// <summary>
        /// Closes all shown entries and starts a one-minute countdown timer. Example: Suspend(30)
        /// resumes after 30 ticks, and Suspend(0) resumes on the first tick. A previous suspend
        /// timer is disabled so that only the new countdown runs.
        /// </summary>
        public void Suspend(int minutes)
        {
            Logging.Debug(GetType(), "Suspending for '{0}' minutes.", minutes);

            Suspended = true;
            _displayManager.CloseEntries();

            if (_suspendTimer != null) _suspendTimer.Enabled = false;
            _suspendTimer = new Timer();
            _suspendTimer.Tick += OnSuspendTimerTick;
            _suspendTimer.Interval = 60000; // 1 minute
            _suspendTimer.Enabled = true;
            _suspendCountdown = minutes;
        }

        public void SetNotifyIcon(NotifyIcon notifyIcon)
        {
            _notifyIcon = notifyIcon;
        }

        /// <summary>
        /// Counts down whole minutes; because of the &lt;= check, a zero or negative start still
        /// resumes on the first tick.
        /// </summary>
        private void OnSuspendTimerTick(object sender, EventArgs e)
        {
            _suspendCountdown--;
            if (_suspendCountdown <= 0)
            {
                Resume();
            }
        }

        public bool Suspended { get; private set; }

        /// <summary>
        /// While suspended, the text is formatted with the minutes left, so it changes once per
        /// suspend timer tick.
        /// </summary>
        public string GetNotifyIconText()
        {
            if (Suspended)
            {
                return string.Format(Resources.NotifyIconSuspendedText, _suspendCountdown);
            }
            return Resources.NotifyIconText;
        }

        /// <summary>
        /// Auto start is the teachMe value under the current user's Run key. The getter strips
        /// surrounding quotes and compares the value with the running executable path. Any registry
        /// error is logged and reads as false. The setter writes the path in quotes, or deletes the
        /// value only if present, and reports errors in a message box.
        /// </summary>
        public bool AutoStart
        {
            get
            {
                try
                {
                    using (RegistryKey key = Registry.CurrentUser.OpenSubKey(@"SOFTWARE\Microsoft\Windows\CurrentVersion\Run", true))
                    {
                        if (key != null)
                        {
                            object value = key.GetValue("teachMe");
                            if (value is string)
                                return Utilities.Equals(((string)value).Trim(new char[] { '"' }), System.Windows.Forms.Application.ExecutablePath);
                        }
                    }
                }
                catch (Exception e)
                {
                    Logging.Error(GetType(), e, "Could not read registry to determine if teachMe is started automatically.");
                }

                return false;
            }

            set
            {
                Logging.Debug(GetType(), "Updating auto start value to '{0}'", value);

                try
                {
                    using (RegistryKey key = Registry.CurrentUser.CreateSubKey(@"SOFTWARE\Microsoft\Windows\CurrentVersion\Run"))
                    {
                        if (value)
                        {
                            key.SetValue("teachMe", String.Format("\"{0}\"", System.Windows.Forms.Application.ExecutablePath));
                        }
                        else
                        {
                            if (key.GetValue("teachMe") != null)
                                key.DeleteValue("teachMe");
                        }
                    }
                }
                catch (Exception e)
                {
                    Logging.Error(GetType(), e, "Could not update registry to ensure that teachMe is started automatically or not.");
                    MessageBox.Show(value ? Resources.ErrorEnablingAutoRun : Resources.ErrorDisablingAutoRun, Resources.MessageBoxCaption, MessageBoxButtons.OK, MessageBoxIcon.Error);
                }
            }
        }

        public bool JustInstalled
        {
            get
            {
                return _justInstalled;
            }
        }

        public TemporaryContentManager TemporaryContentManager
        {
            get
            {
                return _temporaryContentManager;
            }
        }

        public ImportExcludes ImportExcludes
        {
            get
            {
                return _importExcludes;
            }
        }

        public void ShowBaloon(string title, string text)
        {
            if (BallonRequested != null)
            {
                BallonRequested(this, new BaloonTooltipRequestEventArgs() { Title = title, Text = text });
            }
        }

        public string CurrentVersion
        {
            get
            {
                // The version is read from the executing assembly and always formatted with all
                // four parts, for example 1.2.0.0.
                var v = Assembly.GetExecutingAssembly().GetName().Version;
                return String.Format("{0}.{1}.{2}.{3}", v.Major, v.Minor, v.Build, v.Revision);
            }
        }

        // reusable method
        private void DisplayOnlineVersionInfo(object state)
        {
            var onlineVersion = (OnlineVersion)state;
            if (onlineVersion == null)
                throw new InvalidOperationException();
            DisplayOnlineVersionInfo(onlineVersion, null);
        }

        // reusable method
        public void DisplayOnlineVersionInfo(OnlineVersion onlineVersion, PseudoModalForm parent = null)
        {
            if (_formsManager.Get<NewVersionForm>() != null)
            {
                Logging.Debug(GetType(), "New version dialog is already displayed.");
                return;
            }

            var form = new NewVersionForm(this);
            _formsManager.Add(form);
            form.Update(onlineVersion);
            form.PseudoParent = parent;
            form.Show();

            form.Closed += (e, m) =>
                {
                    _formsManager.Remove(form);
                };
        }

        /// <summary>
        /// Only a New result has any effect. Posting through SyncContext runs the form creation on
        /// that context's thread, as WinForms controls require, whatever thread delivers the
        /// result.
        /// </summary>
        public void Process(OnlineVersionChecker.Result result, OnlineVersion onlineVersion = null)
        {
            if (result == OnlineVersionChecker.Result.New)
            {
                if (SyncContext != null)
                {
                    SyncContext.Post(new SendOrPostCallback(DisplayOnlineVersionInfo), onlineVersion);
                }
                else
                {
                    Logging.Warn(GetType(), "Empty synchronization context, cannot post new version info.");
                }
            }
        }

        /// <summary>
        /// Adds every *.xml file in the default dictionaries folder unless a loaded dictionary
        /// already has the same path, compared case-insensitively. A missing folder is logged and
        /// nothing is added. Each failing file is logged and skipped, and all additions share a
        /// single settings Edit block.
        /// </summary>
        internal void AddDefaultDictionaries()
        {
            string[] paths;
            try
            {
                paths = Directory.GetFiles(_pathsProvider.DefaultDictsFolder, "*.xml");
            }
            catch (DirectoryNotFoundException ex)
            {
                Logging.Error(GetType(), ex, "Directory with default dictionaries does not exists.");
                return;
            }

            using (_userSettings.Edit())
            {
                foreach (string path in paths)
                {
                    var toAdd = true;
                    foreach (Dictionary dictionary in _dictionaries)
                    {
                        if (String.Compare(dictionary.UserData.Path, path, true) == 0)
                        {
                            toAdd = false;
                        }
                    }
                    if (toAdd)
                    {
                        try
                        {
                            AddNewDictionary(path);
                        }
                        catch (DictionaryException ex)
                        {
                            Logging.Error(GetType(), ex, "Default dictionary could not be added.");
                        }
                    }
                }
            }
        }

        public int EnabledDictionariesCount
        {
            get
            {
                return _dictionaries.Count(dictionary => dictionary.UserData.Enabled);
            }
        }

        /// <summary>
        /// Snapshot of how many entries of each priority one dictionary holds, taken when the
        /// object is built. GetRandomEntry uses it both to weight priority buckets and to index
        /// into a dictionary.
        /// </summary>
        private class DictionaryEntriesPriorityInfo
        {
            private readonly Dictionary<Priority, int> _priorityToCount;

            public Dictionary Dictionary
            {
                get;
                private set;
            }

            /// <summary>
            /// Stored priorities are counted first, and every entry without a stored priority is
            /// counted as Normal. Example: 12 entries with stored priorities High, High, Low and
            /// Normal give High 2, Low 1 and Normal 1 + 8 = 9.
            /// </summary>
            public DictionaryEntriesPriorityInfo(Dictionary dictionary)
            {
                _priorityToCount = new Dictionary<Priority, int>();
                Dictionary = dictionary;

                // count each priority
                foreach (Priority priority in dictionary.Priorities.Items.Values)
                {
                    Raise(priority);
                }

                // add entries without priority they are supposed to be Priority.Normal
                if (dictionary.Entries.Count - dictionary.Priorities.Count > 0)
                {
                    Raise(Priority.Normal, dictionary.Entries.Count - dictionary.Priorities.Count);
                }
            }

            /// <summary>
            /// A priority that was never counted returns 0 instead of throwing, so empty buckets
            /// simply add no weight.
            /// </summary>
            public int GetCount(Priority priority)
            {
                if (!_priorityToCount.ContainsKey(priority))
                {
                    return 0;
                }

                return _priorityToCount[priority];
            }

            /// <summary>
            /// Adds number to the count for the priority, creating the key on its first use.
            /// </summary>
            private void Raise(Priority priority, int number = 1)
            {
                if (!_priorityToCount.ContainsKey(priority))
                {
                    _priorityToCount.Add(priority, number);
                }
                else
                {
                    _priorityToCount[priority] += number;
                }
            }
        }
    }
}
