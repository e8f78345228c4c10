/*
 * Wraps one dictionary entry for display, choosing which side is shown as the question and which
 * as the answer. It keeps the entry's drawing context, on-screen location and per-button states
 * together. Rectangle, used for hit tests, is recomputed whenever DrawingContext or
 * AbsoulteLocation is assigned, so DrawingContext must be assigned before AbsoulteLocation. Button
 * lookups and drawing go through the drawing context, with button states read from
 * DisplayedEntryState.
 */
using System;
using System.Drawing;
using TeachMe.Application.Data;
using TeachMe.Application.Drawing;

namespace TeachMe.Application {
    public class EntryDescriptor {
        private readonly Entry _entry;
        private readonly Dictionary _dictionary;
        private readonly RealEntryTextDirection _realDirection;
        private EntryDrawingContext _drawingContext;
        private Point _entryAbsoulteLocation;

        /// <summary>
        /// Creation time on the local clock, taken once in the constructor.
        /// </summary>
        private readonly DateTime _created;

        public DisplayedEntryState DisplayedEntryState { get; set; }

        public Int32 Opacity { get; set; }

        public Point RelativeLocation { get; set; }

        public EntryTextDirection EntryTextDirection { get; set; }

        /// <summary>
        /// DisplayedEntryState is not set here; it must be assigned before button states are added
        /// or the entry is drawn.
        /// </summary>
        public EntryDescriptor(NewEntryDescriptorData data) {
            this._dictionary = data.Dictionary;
            this._entry = data.Entry;
            this._realDirection = data.RealDirection;
            this._created = DateTime.Now;
        }

        /// <summary>
        /// Always the entry's own From, whichever direction is shown; the builder uses it as the
        /// highlight text in the example.
        /// </summary>
        public string RealFrom { get { return this.Entry.From; } }

        public String From {
            get {
                // Invert swaps the pair, so From returns the entry's To; any other direction value
                // throws.
                switch (this._realDirection) {
                    case RealEntryTextDirection.Direct:
                        return this.Entry.From;
                    case RealEntryTextDirection.Invert:
                        return this.Entry.To;
                    default:
                        throw new ArgumentOutOfRangeException();
                }
            }
        }

        public String To {
            get {
                switch (this._realDirection) {
                    case RealEntryTextDirection.Direct:
                        return this.Entry.To;
                    case RealEntryTextDirection.Invert:
                        return this.Entry.From;
                    default:
                        throw new ArgumentOutOfRangeException();
                }
            }
        }

        public string Example { get { return this.Entry.Example; } }

        public Int32 EntryId { get { return this.Entry.Id; } }

        public Dictionary Dictionary {
            get { return this._dictionary; }
        }

        public EntryDrawingContext DrawingContext {
            get { return this._drawingContext; }
            set {
                this._drawingContext = value;
                this.UpdateRectangle();
            }
        }

        public Point AbsoulteLocation {
            get { return this._entryAbsoulteLocation; }
            set {
                this._entryAbsoulteLocation = value;
                this.UpdateRectangle();
            }
        }

        /// <summary>
        /// Reads the drawing context's size, so it throws a NullReferenceException if
        /// DrawingContext has not been set yet.
        /// </summary>
        private void UpdateRectangle() {
            this.Rectangle = new Rectangle(this._entryAbsoulteLocation, this._drawingContext.Size);
        }

        public Rectangle Rectangle { get; private set; }

        public Boolean IsOnEntry(Point absoluteLocation) {
            return this.Rectangle.Contains(absoluteLocation);
        }

        /// <summary>
        /// Returns the first button whose rectangle contains the point, in dictionary enumeration
        /// order; otherwise it returns false with Unknown.
        /// </summary>
        public Boolean GetButton(Point absoluteLocation, out EntryButtonType result) {
            result = EntryButtonType.Unknown;
            // Convert location to entry's relative location
            var location = Utilities.SubstractLocations(absoluteLocation, this._entryAbsoulteLocation);
            foreach (var buttonContext in this._drawingContext.ButtonDrawingContexts) {
                // Button rectangles are copied from the theme unchanged, so the point is compared
                // in the entry's own coordinates.
                if (buttonContext.Value.Rectangle.Contains(location)) {
                    result = buttonContext.Key;
                    return true;
                }
            }
            return false;
        }

        public void Draw(Graphics graphics, Int32 progress, Boolean highlight) {
            this._drawingContext.Draw(graphics, this.DisplayedEntryState, progress, highlight);
        }

        public Boolean Visible { get; set; }

        public Entry Entry
        {
            get { return this._entry; }
        }

        public DateTime Created {
            get { return this._created; }
        }

        #region Methods

        /// <summary>
        /// Dictionary Add throws when the button type already has a state; SetButtonState changes
        /// an existing one.
        /// </summary>
        public void AddButtonState(EntryButtonType buttonType, ButtonState buttonState) {
            this.DisplayedEntryState.ButtonsStates.Add(buttonType, buttonState);
        }

        /// <summary>
        /// The indexer adds the state when missing and replaces it otherwise.
        /// </summary>
        public void SetButtonState(EntryButtonType buttonType, ButtonState buttonState) {
            // change button state
            this.DisplayedEntryState.ButtonsStates[buttonType] = buttonState;
        }

        #endregion
    }
}
