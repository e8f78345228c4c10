/*
 * Shows the current dictionary entries as one stacked, movable overlay window and keeps it in step
 * with settings, dictionary changes and mouse input. Entries live in an ordered list: Relocate
 * lays them out in columns from the window's location, ClearBitmapBuffer and UpdateEntriesBitmaps
 * render each visible entry into the form's buffer, and Draw pushes that buffer to the screen.
 * Most changes run that sequence in that order, so positions and visibility are settled before
 * anything is painted. Mouse input arrives through a MouseManager and drives the reveal phases,
 * priority buttons, closing and dragging, while a 100 ms timer advances the countdown of entries
 * waiting to be revealed. SetTheme creates the drawing-context builder, so it has to run before
 * entries are added.
 */
using System;
using System.Collections.Generic;
using System.Drawing;
using System.Drawing.Drawing2D;
using System.Windows.Forms;
using TeachMe.Application.Drawing;
using TeachMe.Application.Events;
using TeachMe.Application.Forms;
using TeachMe.Application.Properties;
using TeachMe.Application.Win32;
using ButtonState = TeachMe.Application.Drawing.ButtonState;

namespace TeachMe.Application
{
    /// <summary>
    /// Owns the overlay form and the list of displayed entries, and raises EntryClosed whenever
    /// entries leave the display.
    /// </summary>
    public class DisplayManager : EasyDispose
    {
        /// <summary>
        /// Display order; the first entry anchors the layout, its width sets every column's width,
        /// and removal by count starts from it.
        /// </summary>
        private readonly List<EntryDescriptor> _entries;
        private readonly Root _root;
        /// <summary>
        /// Assigned only in SetTheme, so adding entries or changing font size before a theme is set
        /// has no builder to use.
        /// </summary>
        private DrawContextBuilder _drawContextBuilder;
        /// <summary>
        /// Graphics of the overlay form backing the current builder; replaced and disposed together
        /// with it in SetTheme.
        /// </summary>
        private Graphics _graphics;
        private Timer _hintTimer;
        /// <summary>
        /// Window location when the current drag began; each drag offset is added to it, and Escape
        /// restores it.
        /// </summary>
        private Point _initialMovingFormLocation;
        /// <summary>
        /// True between MovingStarted and MovingStopped; it gates Escape handling and pauses the
        /// hint countdown.
        /// </summary>
        private bool _isMoving;
        public event EventHandler<EventArgs> EntryClosed;
        private readonly EntriesFormWrapper _entriesFormWrapper;

        /// <summary>
        /// Thin facade over the EntriesForm that shows the form at once and re-raises its
        /// mouse-move and Escape events with the form as sender.
        /// </summary>
        private class EntriesFormWrapper
        {
            #region Events

            public event EventHandler<MouseEventArgs> MouseMove;
            public event EventHandler<EventArgs> EscapeDown;

            #endregion

            private readonly EntriesForm _form;

            public EntriesFormWrapper()
            {
                _form = new EntriesForm();
                _form.MouseMove += OnMouseMove;
                _form.EscapeDown += OnEscapeDown;
                _form.Show();
            }

            private void OnEscapeDown(object sender, EventArgs e)
            {
                var handler = EscapeDown;
                if (handler != null) handler(sender, e);
            }

            /// <summary>
            /// Besides forwarding the event, every mouse move over the form touches the global
            /// mouse hook.
            /// </summary>
            private void OnMouseMove(object sender, MouseEventArgs e)
            {
                var handler = MouseMove;
                if (handler != null) handler(sender, e);
                MouseHook.Instance.Touch();
            }

            public Graphics CreateGraphics()
            {
                return _form.CreateGraphics();
            }

            public void Close()
            {
                _form.Close();
            }

            public Size Size
            {
                get { return _form.Size; }
                set { _form.Size = value; }
            }

            public Point Location
            {
                get { return _form.Location; }
                set { _form.Location = value; }
            }

            public void UpdateBitmapBuffer(Bitmap bitmap, Point location, int opacity)
            {
                _form.UpdateBitmapBuffer(bitmap, location, opacity);
            }

            public void ClearBitmapBuffer()
            {
                _form.ClearBitmapBuffer();
            }

            public void Draw()
            {
                _form.Draw();
            }

            public bool TopMost
            {
                set { _form.TopMost = value; }
            }

            /// <summary>
            /// Activates the form and brings it to the front; nothing is re-laid out or redrawn.
            /// </summary>
            public void ShowEntries()
            {
                _form.Activate();
                _form.BringToFront();
            }
        }
        private readonly MouseManager _mouseManager;

        /// <summary>
        /// The form is created and placed at the saved first-entry location before the mouse
        /// manager, which receives this instance, is created.
        /// </summary>
        public DisplayManager(Root root)
        {
            _root = root;
            _root.DictionaryEntriesModified += OnDictionaryEntriesModified;
            _root.DictionaryRemoved += OnDictionaryRemoved;
            _root.DictionaryUserSettingsModified += OnDictionaryUserSettingsModified;

            _entries = new List<EntryDescriptor>();

            _entriesFormWrapper = new EntriesFormWrapper();
            _entriesFormWrapper.Location = _root.MachineSettings.FirstEntryLocation;
            _entriesFormWrapper.TopMost = _root.UserSettings.TopMostEntries.Value;
            _entriesFormWrapper.MouseMove += OnMouseMove;
            _entriesFormWrapper.EscapeDown += OnEscapeDown;

            _mouseManager = new MouseManager(this, root.UserSettings.RespawnMouseHooks.Value);
            _mouseManager.EntryMouseWheel += OnEntryMouseWheel;
            _mouseManager.EntryEvent += OnEntryEvent;
            _mouseManager.EntryClicked += OnEntryClicked;
            _mouseManager.EntryButtonEvent += OnEntryButtonEvent;
            _mouseManager.EntryButtonClicked += OnEntryButtonClicked;
            _mouseManager.EntryButtonPressed += OnEntryButtonPressed;
            _mouseManager.Moving += OnMoving;
            _mouseManager.MovingStarted += OnMovingStarted;            
            _mouseManager.MovingStopped += OnMovingStopped;

            
            _root.UserSettings.EntryFontSize.Changed += OnEntryFontSizeChanged;
            _root.UserSettings.EntriesHorizontalDistance.Changed += OnEntriesDistanceChanged;
            _root.UserSettings.EntriesVerticalDistance.Changed += OnEntriesDistanceChanged;
            _root.UserSettings.TextRenderingHint.Changed += OnEntriesTextRenderingHintChanged;
            _root.UserSettings.EntryOpacity.Changed += OnEntryOpacityChanged;
            _root.UserSettings.TopMostEntries.Changed += OnTopMostEntriesChanged;
            _root.UserSettings.EntryRevealReason.Changed += OnEntryRevealReasonChanged;
            _root.UserSettings.HighlightFromInExample.Changed += OnHighlightFromInExampleChanged;
            InitializeTimers();
        }

        /// <summary>
        /// Magnification is set first because the drawing contexts are rebuilt from it, and
        /// Relocate then works from the new context sizes.
        /// </summary>
        void OnEntryFontSizeChanged(object sender, EventArgs e)
        {
            Logging.Debug(GetType(), string.Format("Entry font size was changed to {0}.", _root.UserSettings.EntryFontSize.Value));
            UpdateMagnification();
            foreach (var entryDescriptor in _entries)
                entryDescriptor.DrawingContext = _drawContextBuilder.CreateEntryDrawingContext(entryDescriptor);  
            Relocate();
            ClearBitmapBuffer();
            UpdateEntriesBitmaps();
            Draw();
        }

        /// <summary>
        /// Maps the font-size setting to the builder's magnification: Default 0, Medium 30, Large
        /// 50; any other value keeps the previous magnification.
        /// </summary>
        private void UpdateMagnification()
        {
            switch (_root.UserSettings.EntryFontSize.Value)
            {
                case Enums.FontSize.Default:
                    _drawContextBuilder.Magnification = 0;
                    break;
                case Enums.FontSize.Medium:
                    _drawContextBuilder.Magnification = 30;
                    break;
                case Enums.FontSize.Large:
                    _drawContextBuilder.Magnification = 50;
                    break;
            }
        }

        /// <summary>
        /// Only rendering changes here, so the layout is kept and the bitmaps are repainted.
        /// </summary>
        void OnHighlightFromInExampleChanged(object sender, EventArgs e)
        {            
            ClearBitmapBuffer();
            UpdateEntriesBitmaps();
            Draw();
        }

        /// <summary>
        /// Changing the reveal rule reveals every entry now shown, so none stays stuck in a phase
        /// the new rule would never end; the hint timer is then re-enabled or stopped for the new
        /// rule.
        /// </summary>
        private void OnEntryRevealReasonChanged(object sender, EventArgs e)
        {
            foreach (var entryDescriptor in _entries)
            {
                entryDescriptor.DisplayedEntryState.EntryPhase = DisplayedEntryPhase.Revelead;
            }
            ClearBitmapBuffer();
            UpdateEntriesBitmaps();
            Draw();
            ResetHintTimer();            
        }

        /// <summary>
        /// Releases the mouse manager first so no mouse events reach handlers after the timer and
        /// form are gone.
        /// </summary>
        protected override void Disposing()
        {
            _mouseManager.Dispose();
            _hintTimer.Dispose();
            _entriesFormWrapper.Close();
        }

        /// <summary>
        /// The wheel over an entry asks the root to display another entry and turns the mouse hook
        /// back on.
        /// </summary>
        private void OnEntryMouseWheel(object sender, EntryEventArgs e)
        {
            _root.DisplayEntry();
            MouseHook.Instance.Enabled = true;
        }

        /// <summary>
        /// Cancels a drag: the form jumps back to where the drag began, moving is stopped, and the
        /// layout is redone for that location.
        /// </summary>
        private void OnEscapeDown(object sender, EventArgs e)
        {
            if (_isMoving)
            {
                _entriesFormWrapper.Location = _initialMovingFormLocation;
                _mouseManager.StopMoving();
                HandleChangedPosition(_initialMovingFormLocation);
            }
        }

        void OnTopMostEntriesChanged(object sender, EventArgs e)
        {
            _entriesFormWrapper.TopMost = _root.UserSettings.TopMostEntries.Value;
        }

        /// <summary>
        /// The new opacity is applied to every entry, including one currently raised to full
        /// opacity by hovering.
        /// </summary>
        void OnEntryOpacityChanged(object sender, EventArgs e)
        {
            foreach (var entryDescriptor in _entries)
            { 
                entryDescriptor.Opacity = _root.UserSettings.EntryOpacity.Value;
            }
            ClearBitmapBuffer();
            UpdateEntriesBitmaps();
            Draw();
        }

        void OnEntriesTextRenderingHintChanged(object sender, EventArgs e)
        {
            Relocate();
            ClearBitmapBuffer();
            UpdateEntriesBitmaps();
            Draw();
        }

        void OnEntriesDistanceChanged(object sender, EventArgs e)
        {
            Relocate();
            ClearBitmapBuffer();
            UpdateEntriesBitmaps();
            Draw();
        }

        /// <summary>
        /// Moving over the form re-enables the hook that OnEntryEvent turns off when the pointer
        /// leaves an entry.
        /// </summary>
        void OnMouseMove(object sender, MouseEventArgs e)
        {
            if (MouseHook.Instance.Enabled == false)
            {
                Logging.Debug(GetType(), "Enabling mouse manager.");
                MouseHook.Instance.Enabled = true;
            }
        }

        /// <summary>
        /// Only a dictionary that has just been disabled loses its displayed entries; enabling one
        /// adds nothing here.
        /// </summary>
        void OnDictionaryUserSettingsModified(object sender, DictionaryEventArgs e)
        {
            if (e.Dictionary.UserData.Enabled == false)
                RemoveEntriesFromDictionary(e.Dictionary);
        }

        /// <summary>
        /// Matches entries by reference to the dictionary and removes them after the scan, so the
        /// list is not changed while it is enumerated. If none match, nothing is redrawn and
        /// EntryClosed is not raised.
        /// </summary>
        private void RemoveEntriesFromDictionary(Data.Dictionary dictionary)
        {
            var entriesToDelete = new List<EntryDescriptor>();
            foreach (var entryDescriptor in _entries)
            {
                if (entryDescriptor.Dictionary == dictionary)
                    entriesToDelete.Add(entryDescriptor);
            }
            if (entriesToDelete.Count > 0)
            {
                foreach (var entryDescriptor in entriesToDelete)
                {
                    _entries.Remove(entryDescriptor);
                }

                Relocate();
                ClearBitmapBuffer();
                UpdateEntriesBitmaps();
                Draw();
                RefreshMouseManager();
                FireEntryClosed();
            }
        }

        void OnDictionaryRemoved(object sender, DictionaryEventArgs e)
        {
            RemoveEntriesFromDictionary(e.Dictionary);
        }

        /// <summary>
        /// Applies an edit to displayed entries of the edited dictionary only, keyed by entry id.
        /// New entries are ignored, Normal ones get a fresh drawing context and priority buttons,
        /// Deleted ones are removed after the loop. Any Normal or Deleted match triggers a full
        /// relayout, a mouse manager refresh and EntryClosed, even when nothing was deleted.
        /// </summary>
        void OnDictionaryEntriesModified(object sender, DictionaryEntriesEventArgs e)
        {
            var entriesToDelete = new List<EntryDescriptor>();
            var refresh = false;
            foreach (var entryDescriptor in _entries)
            {
                if (e.Dictionary == entryDescriptor.Dictionary && e.Entries.ContainsKey(entryDescriptor.EntryId))
                {
                    switch (e.Entries[entryDescriptor.EntryId])
                    {
                        case EditedItemState.New:       
                            break;
                        case EditedItemState.Normal:                      
                            entryDescriptor.DrawingContext = _drawContextBuilder.CreateEntryDrawingContext(entryDescriptor);
                            UpdatePriorityButtonsState(entryDescriptor);
                            refresh = true;
                            break;
                        case EditedItemState.Deleted:                          
                            entriesToDelete.Add(entryDescriptor);
                            refresh = true;
                            break;
                        default:
                            throw new ArgumentOutOfRangeException();
                    }
                }
            }

            foreach (var entryDescriptor in entriesToDelete)
            {
                _entries.Remove(entryDescriptor);
            }

            if (refresh)
            {
                Relocate();
                ClearBitmapBuffer();
                UpdateEntriesBitmaps();
                Draw();
                RefreshMouseManager();
                FireEntryClosed();
            }
        }

        /// <summary>
        /// Only the close button shows a pressed look on mouse down; priority buttons react on
        /// click instead.
        /// </summary>
        private void OnEntryButtonPressed(object sender, EntryButtonPressedEventArgs e)
        {
            switch (e.ButtonType)
            {
                case EntryButtonType.Close:
                    e.EntryDescriptor.DisplayedEntryState.ButtonsStates[EntryButtonType.Close] = ButtonState.Pressed;
                    UpdateEntryBitmap(e.EntryDescriptor);
                    Draw();
                    break;                
                case EntryButtonType.VeryLow:                    
                case EntryButtonType.Low:
                case EntryButtonType.Normal:
                case EntryButtonType.High:
                    break;
                default:
                    throw new ArgumentOutOfRangeException();
            }
        }

        private void UpdateEntriesBitmaps()
        {
            foreach (var entryDescriptor in _entries)
            {
                UpdateEntryBitmap(entryDescriptor);
            }
        }

        private void Draw()
        {
            _entriesFormWrapper.Draw();
        }
        
        /// <summary>
        /// Renders one entry into a temporary bitmap the size of its drawing context and copies it
        /// into the form buffer at the entry's offset inside the form with its current opacity.
        /// Hidden entries and entries no longer in the list are skipped, so a late event for a
        /// closed entry paints nothing.
        /// </summary>
        private void UpdateEntryBitmap(EntryDescriptor descriptor)
        {
            if (!descriptor.Visible || !_entries.Contains(descriptor))
                return;

            var size = descriptor.DrawingContext.Size;
            using (var bitmap = new Bitmap(size.Width, size.Height))
            {
                using (var graphics = Graphics.FromImage(bitmap))
                {
                    graphics.TextRenderingHint = _root.UserSettings.TextRenderingHint.Value;
                    // Hint progress is passed only while the entry is counting down; every other
                    // phase draws with progress 0.
                    descriptor.Draw(graphics, descriptor.DisplayedEntryState.EntryPhase == DisplayedEntryPhase.Counting ? GetHintProgress(descriptor) : 0, _root.UserSettings.HighlightFromInExample.Value);
                }
                _entriesFormWrapper.UpdateBitmapBuffer(bitmap, descriptor.RelativeLocation, descriptor.Opacity);
            }
        }

        /// <summary>
        /// Returns the percentage of the hint interval elapsed since the entry was created, capped
        /// at 100. Example: HintInterval 5 gives 5000 ms, so one percent is 50 ms; after 2500 ms
        /// progress is 2500 / 50 = 50, after 6000 ms it is 120 and capped to 100. A creation time
        /// in the future gives 0.
        /// </summary>
        private int GetHintProgress(EntryDescriptor descriptor)
        {
            double revealTimeInterval = _root.UserSettings.HintInterval.Value*1000;
            var currentPeriod = (DateTime.Now - descriptor.Created).TotalMilliseconds;
            var progress = currentPeriod > 0 ? (int)(currentPeriod/(revealTimeInterval/100d)) : 0;                   
            return Math.Min(100, progress);
        }

        /// <summary>
        /// Handles left clicks only. Close removes the entry; the four priority buttons store their
        /// priority in the entry's dictionary. When saving fails the error is logged and shown, and
        /// the buttons are rebuilt from whatever priority the dictionary then reports.
        /// </summary>
        private void OnEntryButtonClicked(object sender, EntryButtonClickedEventArgs e)
        {
            if (e.MouseButtons == MouseButtons.Left)
            {
                if (e.ButtonType == EntryButtonType.Close)
                { 
                    CloseEntry(e.EntryDescriptor);
                    return;
                }

                Data.Priority priority;
                switch (e.ButtonType)
                { 
                    case EntryButtonType.VeryLow:
                        priority = Data.Priority.VeryLow;
                        break;
                    case EntryButtonType.Low:
                        priority = Data.Priority.Low;
                        break;
                    case EntryButtonType.Normal:
                        priority = Data.Priority.Normal;
                        break;
                    case EntryButtonType.High:
                        priority = Data.Priority.High;
                        break;
                    default:
                        throw new ArgumentOutOfRangeException();                        
                }
                try
                {
                    e.EntryDescriptor.Dictionary.SetEntryPriority(e.EntryDescriptor.EntryId, priority);
                }
                catch (Exceptions.DictionaryException ex)
                {
                    Logging.Error(GetType(), ex, "Dictionary could not be saved.");
                    MessageBox.Show(Resources.DictionarySaveError, Resources.MessageBoxCaption, MessageBoxButtons.OK, MessageBoxIcon.Error);    
                }
                
                UpdatePriorityButtonsState(e.EntryDescriptor);
                UpdateEntryBitmap(e.EntryDescriptor);
                Draw();
            }
        }
        
        /// <summary>
        /// Left click steps the reveal phases: a hidden or counting entry is revealed, and a
        /// revealed one is closed. Right click opens the entry context menu after telling the menus
        /// manager which entry it belongs to. Middle click asks the root to display another entry.
        /// </summary>
        private void OnEntryClicked(object sender, EntryClickedEventArgs e)
        {
            if (e.MouseButtons == MouseButtons.Left)
            {
                switch (e.EntryDescriptor.DisplayedEntryState.EntryPhase)
                { 
                    case DisplayedEntryPhase.Zombie:
                        e.EntryDescriptor.DisplayedEntryState.EntryPhase = DisplayedEntryPhase.Revelead;
                        UpdateEntryBitmap(e.EntryDescriptor);
                        Draw();
                        break;
                    case DisplayedEntryPhase.Counting:
                        e.EntryDescriptor.DisplayedEntryState.EntryPhase = DisplayedEntryPhase.Revelead;
                        UpdateEntryBitmap(e.EntryDescriptor);
                        Draw();
                        break;
                    case DisplayedEntryPhase.Revelead:
                        CloseEntry(e.EntryDescriptor);
                        break;
                    default:
                        throw new ArgumentOutOfRangeException();
                }
            }
            else if (e.MouseButtons == MouseButtons.Right)
            {   
                _root.ContextMenusManager.SetCurrentEntryDescriptor(e.EntryDescriptor);
                _root.ContextMenusManager.Get(ContextMenuType.Entry).Show(Control.MousePosition);
            }
            else if (e.MouseButtons == MouseButtons.Middle)
            {
                _root.DisplayEntry();
            }
        }

        /// <summary>
        /// Saves the final form location as the first-entry location inside an Edit scope and
        /// refreshes the mouse manager for the new positions.
        /// </summary>
        private void OnMovingStopped(object sender, EventArgs e)
        {
            _isMoving = false;
            using (_root.MachineSettings.Edit())
            {
                _root.MachineSettings.FirstEntryLocation = _entriesFormWrapper.Location;
            }            
            _mouseManager.Refresh();
        }

        private void OnMovingStarted(object sender, MovingStartedEventArgs e)
        {
            _isMoving = true;
            _initialMovingFormLocation = _entriesFormWrapper.Location;
        }
        
        /// <summary>
        /// New location is the drag-start location plus the pointer's travel. Example: start
        /// (100,200), pointer from (10,10) to (25,5) gives (115,195).
        /// </summary>
        private void OnMoving(object sender, MovingEventArgs e)
        {           
            HandleChangedPosition(Utilities.AddUpLocations(_initialMovingFormLocation, Utilities.SubstractLocations(e.CurrentLocation, e.StartLocation)));
        }

        /// <summary>
        /// Margin in pixels used when checking whether a dragged window would still be on screen.
        /// </summary>
        public const int MinumumVisiblePartOfWindow = 10;
        
        /// <summary>
        /// Rejects a move unless a window of the first entry's size stays partly visible when
        /// shifted 10 pixels up-left and 10 pixels down-right, so at least that margin stays
        /// reachable. Bitmaps are redrawn only when Relocate reports a new form size; otherwise the
        /// form is just moved.
        /// </summary>
        private void HandleChangedPosition(Point newLocation)
        {            
            var locations = new WindowLocations();
            locations.Populate(newLocation.X - MinumumVisiblePartOfWindow, newLocation.Y - MinumumVisiblePartOfWindow, _entries[0].DrawingContext.Size);
            if (locations.IsPartiallyVisible() == false)
                return;

            locations.Populate(newLocation.X + MinumumVisiblePartOfWindow, newLocation.Y + MinumumVisiblePartOfWindow, _entries[0].DrawingContext.Size);
            if (locations.IsPartiallyVisible() == false)
                return;

            _entriesFormWrapper.Location = newLocation;
            if (Relocate())
            {
                ClearBitmapBuffer();
                UpdateEntriesBitmaps();
                Draw();
            }
                        
        }
        
        /// <summary>
        /// Hovering a priority button previews that priority by pressing the buttons up to it, and
        /// leaving restores the stored priority. Hovering Close shows it pressed or down depending
        /// on whether a mouse button is held; leaving resets it to normal.
        /// </summary>
        private void OnEntryButtonEvent(object sender, EntryButtonEventArgs e)
        {
            if (e.EventType == EntryButtonEventType.Enter)
            {                    
                switch (e.ButtonType)
                {
                    case EntryButtonType.Close:
                        e.EntryDescriptor.DisplayedEntryState.ButtonsStates[e.ButtonType] = e.Pressed ? ButtonState.Pressed : ButtonState.Down;
                        break;
                    case EntryButtonType.VeryLow:
                        UpdatePriorityButtonsState(e.EntryDescriptor, Data.Priority.VeryLow);
                        break;
                    case EntryButtonType.Low:
                        UpdatePriorityButtonsState(e.EntryDescriptor, Data.Priority.Low);
                        break;
                    case EntryButtonType.Normal:
                        UpdatePriorityButtonsState(e.EntryDescriptor, Data.Priority.Normal);
                        break;
                    case EntryButtonType.High:
                        UpdatePriorityButtonsState(e.EntryDescriptor, Data.Priority.High);
                        break;
                    default:
                        throw new ArgumentOutOfRangeException();
                }                
            }
            else if (e.EventType == EntryButtonEventType.Leave)
            {
                switch (e.ButtonType)
                {
                    case EntryButtonType.Close:
                        e.EntryDescriptor.DisplayedEntryState.ButtonsStates[EntryButtonType.Close] = ButtonState.Normal;
                        break;
                    case EntryButtonType.VeryLow:
                    case EntryButtonType.Low:
                    case EntryButtonType.Normal:
                    case EntryButtonType.High:
                        UpdatePriorityButtonsState(e.EntryDescriptor);
                        break;
                    default:
                        throw new ArgumentOutOfRangeException();
                }
            }

            UpdateEntryBitmap(e.EntryDescriptor);
            Draw();
        }

        /// <summary>
        /// Leaving an entry turns the mouse hook off until the form sees the next mouse move. With
        /// opacity set to 255 the hover fade is skipped; otherwise the entry under the pointer is
        /// raised to full opacity and falls back to the setting on leave.
        /// </summary>
        private void OnEntryEvent(object sender, EntryEventArgs e)
        {
            Logging.Debug(GetType(), "Entry event '{0}' occured.", e.EventType);
            if (e.EventType == EntryEventType.Leave)
            { 
                MouseHook.Instance.Enabled = false;
            }
            if (_root.UserSettings.EntryOpacity.Value == byte.MaxValue)
                return;

            switch (e.EventType)
            {
                case EntryEventType.Enter:
                    e.EntryDescriptor.Opacity = byte.MaxValue;                    
                    UpdateEntryBitmap(e.EntryDescriptor);
                    Draw();
                    break;
                case EntryEventType.Leave:
                    e.EntryDescriptor.Opacity = _root.UserSettings.EntryOpacity.Value;
                    UpdateEntryBitmap(e.EntryDescriptor);
                    Draw();
                    break;
                default:
                    throw new ArgumentOutOfRangeException();
            }
        }

        private void InitializeTimers()
        {
            _hintTimer = new Timer();
            _hintTimer.Tick += OnHintTimerTick;
            ResetHintTimer();
        }

        /// <summary>
        /// The timer runs only when entries are revealed after an interval, and ticks every 100 ms.
        /// </summary>
        public void ResetHintTimer()
        {
            _hintTimer.Enabled = _root.UserSettings.EntryRevealReason.Value == EntryRevealReason.Interval;
            _hintTimer.Interval = 100;
        }

        /// <summary>
        /// While no drag is in progress, each counting entry is repainted to advance its progress
        /// and switches to revealed once progress reaches 100, getting one last repaint in the
        /// revealed phase. The form is drawn only if some entry changed.
        /// </summary>
        void OnHintTimerTick(object sender, EventArgs e)
        {
            var isChange = false;
            foreach (var entryDescriptor in _entries)
            {
                if (_isMoving == false && entryDescriptor.DisplayedEntryState.EntryPhase == DisplayedEntryPhase.Counting)
                {
                    if (entryDescriptor.DisplayedEntryState.EntryPhase == DisplayedEntryPhase.Counting && GetHintProgress(entryDescriptor) >= 100)
                    {
                        entryDescriptor.DisplayedEntryState.EntryPhase = DisplayedEntryPhase.Revelead;
                    }
                    UpdateEntryBitmap(entryDescriptor);
                    isChange = true;
                }
            }
            if (isChange)
                Draw();
        }

        public int EntriesCount
        {
            get { return _entries.Count; }
        }

        public bool TopMostEntries
        {
            set { _entriesFormWrapper.TopMost = value; }
        }

        /// <summary>
        /// Adds one entry at the end, then runs the full relayout and repaint and refreshes the
        /// mouse manager; EntryClosed is not raised.
        /// </summary>
        public void AddEntry(NewEntryDescriptorData entry)
        {
            AddEntryInternally(entry);
            Relocate();
            ClearBitmapBuffer();
            UpdateEntriesBitmaps();
            Draw();
            RefreshMouseManager();                                    
        }
        
        /// <summary>
        /// Same as AddEntry for a batch, with a single relayout after all entries are added.
        /// </summary>
        public void AddEntries(List<NewEntryDescriptorData> entries)
        {
            foreach (var entry in entries)
                AddEntryInternally(entry);
            Relocate();
            ClearBitmapBuffer();
            UpdateEntriesBitmaps();
            Draw();
            RefreshMouseManager();            
        }

        public void CloseEntries()
        {
            _entries.Clear();
            Relocate();
            ClearBitmapBuffer();
            UpdateEntriesBitmaps();
            Draw();
            RefreshMouseManager();                        
            FireEntryClosed();
        }

        /// <summary>
        /// Removes entries from the front, the oldest shown, until at most count remain. Example: 5
        /// entries and count 3 remove the first two; count 0 or less clears the list. EntryClosed
        /// is raised even when nothing was removed.
        /// </summary>
        public void SetNumberOfDisplayedEntries(int count)
        {
            while (_entries.Count > count)
                _entries.RemoveAt(0);
            Relocate();
            ClearBitmapBuffer();
            UpdateEntriesBitmaps();
            Draw();
            RefreshMouseManager();
            FireEntryClosed();
        }

        /// <summary>
        /// Requires at least one entry; RemoveAt(0) throws on an empty list.
        /// </summary>
        public void RemoveFirstEntry()
        {
            _entries.RemoveAt(0);
            Relocate();
            ClearBitmapBuffer();
            UpdateEntriesBitmaps();
            Draw();
            RefreshMouseManager();
            FireEntryClosed();
        }

        /// <summary>
        /// Removing an entry that is not in the list still relayouts, redraws and raises
        /// EntryClosed.
        /// </summary>
        public void CloseEntry(EntryDescriptor entryDescriptor)
        {
            _entries.Remove(entryDescriptor);
            Relocate();
            ClearBitmapBuffer();
            UpdateEntriesBitmaps();
            Draw();
            RefreshMouseManager();
            FireEntryClosed();
            
        }

        /// <summary>
        /// Returns the first entry in display order whose IsOnEntry accepts the point, or null when
        /// none does.
        /// </summary>
        public EntryDescriptor GetEntryDescriptorOnLocation(Point location)
        {
            foreach (var entry in _entries)
            {
                if (entry.IsOnEntry(location))
                    return entry;
            }
            return null;
        }

        public void SetTheme(Themes.Theme theme)
        {
            // The contexts of the old builder are all replaced below, so its Graphics goes.
            if (_graphics != null)
                _graphics.Dispose();
            // The builder measures through a Graphics of the overlay form, so a new one is created
            // for each theme.
            _graphics = _entriesFormWrapper.CreateGraphics();
            _drawContextBuilder = new DrawContextBuilder(theme, _graphics);
            // Magnification is applied to the new builder before any context is created from it.
            UpdateMagnification();
            foreach (var entryDescriptor in _entries)
                entryDescriptor.DrawingContext = _drawContextBuilder.CreateEntryDrawingContext(entryDescriptor);            
            Relocate();
            ClearBitmapBuffer();
            UpdateEntriesBitmaps();
            Draw();
            RefreshMouseManager();
        }

        /// <summary>
        /// Reads the entry's stored priority from its dictionary and shows it on the buttons.
        /// </summary>
        private static void UpdatePriorityButtonsState(EntryDescriptor descriptor)
        {
            UpdatePriorityButtonsState(descriptor, descriptor.Dictionary.GetEntryPriority(descriptor.EntryId));
        }

        /// <summary>
        /// Buttons fill cumulatively up to the priority: Low presses VeryLow and Low and releases
        /// Normal and High; High presses all four. An unknown priority throws.
        /// </summary>
        private static void UpdatePriorityButtonsState(EntryDescriptor descriptor, Data.Priority priority)
        {
            switch (priority)
            { 
                case Data.Priority.VeryLow:
                    descriptor.SetButtonState(EntryButtonType.VeryLow, ButtonState.Down);
                    descriptor.SetButtonState(EntryButtonType.Low, ButtonState.Normal);
                    descriptor.SetButtonState(EntryButtonType.Normal, ButtonState.Normal);
                    descriptor.SetButtonState(EntryButtonType.High, ButtonState.Normal);
                    break;
                case Data.Priority.Low:
                    descriptor.SetButtonState(EntryButtonType.VeryLow, ButtonState.Down);
                    descriptor.SetButtonState(EntryButtonType.Low, ButtonState.Down);
                    descriptor.SetButtonState(EntryButtonType.Normal, ButtonState.Normal);
                    descriptor.SetButtonState(EntryButtonType.High, ButtonState.Normal);
                    break;
                case Data.Priority.Normal:
                    descriptor.SetButtonState(EntryButtonType.VeryLow, ButtonState.Down);
                    descriptor.SetButtonState(EntryButtonType.Low, ButtonState.Down);
                    descriptor.SetButtonState(EntryButtonType.Normal, ButtonState.Down);
                    descriptor.SetButtonState(EntryButtonType.High, ButtonState.Normal);
                    break;
                case Data.Priority.High:
                    descriptor.SetButtonState(EntryButtonType.VeryLow, ButtonState.Down);
                    descriptor.SetButtonState(EntryButtonType.Low, ButtonState.Down);
                    descriptor.SetButtonState(EntryButtonType.Normal, ButtonState.Down);
                    descriptor.SetButtonState(EntryButtonType.High, ButtonState.Down);
                    break;
                default:
                    throw new ArgumentOutOfRangeException();
            }
        }

        /// <summary>
        /// Lays out entries from the form's current location and resizes the form; returns true
        /// only when the size changed, which callers use to decide whether to repaint.
        /// </summary>
        private bool Relocate()
        { 
            var size = Relocate(_entriesFormWrapper.Location);
            if (size != _entriesFormWrapper.Size)
            {
                _entriesFormWrapper.Size = size;
                return true;
            }
            return false;
        }

        private static bool IsEntryPartiallyVisible(int left, int top, Size size)
        {
            var locations = new WindowLocations();
            locations.Populate(left, top, size);
            return locations.IsPartiallyVisible();
        }

        /// <summary>
        /// Stacks entries top-down from initialLocation. If the first entry would not be even
        /// partly visible, the form moves to (0,0) and layout restarts there. When neither bottom
        /// corner of a later entry is visible, a new column starts one first-entry width plus the
        /// horizontal gap to the right, back at the top. If that column still fails the visibility
        /// checks, that entry and all later ones are hidden. An empty list gives an empty size.
        /// </summary>
        private Size Relocate(Point initialLocation)
        {
            if (_entries.Count == 0)
                return new Size();

            var locations = new WindowLocations(initialLocation.X, initialLocation.Y);

            var x = initialLocation.X;
            var y = initialLocation.Y;
            var overlimitEntryFound = false;                
            foreach (var entry in _entries)
            {
                if (overlimitEntryFound)
                {
                    entry.Visible = false;
                    continue;                        
                }
                entry.Visible = true;
                locations.Populate(x, y, entry.DrawingContext.Size);

                if (entry == _entries[0])
                {                    
                    if (!IsEntryPartiallyVisible(x, y, entry.DrawingContext.Size))
                    {
                        _entriesFormWrapper.Location = new Point(0,0);
                        return Relocate(_entriesFormWrapper.Location);
                    }
                }   
                else if (locations.IsVisible(WindowEdge.BottomLeft) == false && locations.IsVisible(WindowEdge.BottomRight) == false)
                {                                    
                    x += _entries[0].Rectangle.Width + _root.UserSettings.EntriesHorizontalDistance.Value;
                    y = initialLocation.Y;
                    locations.Populate(x, y, entry.DrawingContext.Size);
                    if (locations.IsFullyVisible() == false && locations.IsVisible(WindowEdge.TopRight) == false)
                    {
                        entry.Visible = false;
                        overlimitEntryFound = true;
                        continue;
                    }                        
                }

                // Absolute position is on screen; the relative one is the offset inside the form
                // used when copying bitmaps into its buffer.
                entry.AbsoulteLocation = new Point(x,y);
                entry.RelativeLocation = new Point(x - _entriesFormWrapper.Location.X, y - _entriesFormWrapper.Location.Y);
                // Example: heights 40 and 30 with a vertical gap of 5 put the second entry 45
                // pixels below the first.
                y += entry.DrawingContext.Size.Height + _root.UserSettings.EntriesVerticalDistance.Value;
            }
            return GetEntriesFormSize(initialLocation);
        }
        
        private void ClearBitmapBuffer()
        {
            _entriesFormWrapper.ClearBitmapBuffer();
        }

        private void FireEntryClosed()
        {
            var handler = EntryClosed;
            if (handler != null) handler(this, EventArgs.Empty);
        }
        
        private void RefreshMouseManager()
        {
            _mouseManager.Refresh();
        }

        /// <summary>
        /// Sums heights per column, detecting a new column when an entry's left edge differs from
        /// the previous one, and stops at the first hidden entry. Example: one column of heights
        /// 40, 30, 50 with gap 5 gives 40 + 35 + 55 = 130 high and one entry width wide; each extra
        /// column adds an entry width plus the horizontal gap.
        /// </summary>
        private Size GetEntriesFormSize(Point initialLocation)
        {        
            var entryWidth = _entries[0].Rectangle.Width;
            var columnNorizontalPosition = initialLocation.X;
            var verticalSum = 0;        
            var width = entryWidth;
            var entriesMaxHeight = 0;
            foreach (var entry in _entries)
            {
                if (entry.Visible == false)
                    break;

                if (columnNorizontalPosition != entry.Rectangle.Left)
                {
                    entriesMaxHeight = Math.Max(entriesMaxHeight, verticalSum);
                    verticalSum = 0;
                    width += entryWidth + _root.UserSettings.EntriesHorizontalDistance.Value;                        
                }
                    
                columnNorizontalPosition = entry.Rectangle.Left;
                if (entry == _entries[0])
                    verticalSum += entry.DrawingContext.Size.Height;
                else
                    verticalSum += _root.UserSettings.EntriesVerticalDistance.Value + entry.DrawingContext.Size.Height;             
            }
            return new Size(width, Math.Max(entriesMaxHeight, verticalSum));
        }

        /// <summary>
        /// Builds the descriptor for a new entry: visible, at the current opacity setting, with its
        /// starting phase chosen by the reveal rule (Immediate reveals, Click waits for a click,
        /// Interval counts down). Buttons start normal and are then set from the stored priority.
        /// The entry is appended last, so callers must relayout afterwards.
        /// </summary>
        private void AddEntryInternally(NewEntryDescriptorData newEntryDescriptorData)
        {
            var entryDescriptor = new EntryDescriptor(newEntryDescriptorData);
            entryDescriptor.Visible = true;
            entryDescriptor.Opacity = _root.UserSettings.EntryOpacity.Value;
            
            entryDescriptor.DisplayedEntryState = new DisplayedEntryState();
            switch (_root.UserSettings.EntryRevealReason.Value)
            {
                case EntryRevealReason.Immediate:
                    entryDescriptor.DisplayedEntryState.EntryPhase = DisplayedEntryPhase.Revelead;
                    break;
                case EntryRevealReason.Click:
                    entryDescriptor.DisplayedEntryState.EntryPhase = DisplayedEntryPhase.Zombie;
                    break;
                case EntryRevealReason.Interval:   
                    entryDescriptor.DisplayedEntryState.EntryPhase = DisplayedEntryPhase.Counting;
                    break;
                default:
                    throw new ArgumentOutOfRangeException();
            }
            
            // The drawing context is built after the phase is set and before button states exist.
            entryDescriptor.DrawingContext = _drawContextBuilder.CreateEntryDrawingContext(entryDescriptor);
            
            entryDescriptor.DisplayedEntryState.ButtonsStates = new Dictionary<EntryButtonType, ButtonState>();
            entryDescriptor.AddButtonState(EntryButtonType.Close, ButtonState.Normal);
            entryDescriptor.AddButtonState(EntryButtonType.VeryLow, ButtonState.Normal);
            entryDescriptor.AddButtonState(EntryButtonType.Low, ButtonState.Normal);
            entryDescriptor.AddButtonState(EntryButtonType.Normal, ButtonState.Normal);
            entryDescriptor.AddButtonState(EntryButtonType.High, ButtonState.Normal);

            UpdatePriorityButtonsState(entryDescriptor);

            _entries.Add(entryDescriptor);
        }
        
        public void ShowEntries()
        {
            _entriesFormWrapper.ShowEntries();
        }
    }
}
