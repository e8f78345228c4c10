/*
 * Records the edits made to one dictionary entry: its state (New, Normal or Deleted), its text and
 * priority, and a bit set of which values changed. Dictionary.UpdateEntries reads State and these
 * bits to decide what to write. Setters mark a value only when it really changes, and null and
 * empty count as the same text.
 */
using System;
using System.Linq;
using TeachMe.Application.ComboItems;
using TeachMe.Application.Data;

namespace TeachMe.Application
{
    public class EditedEntryDescriptor : IEditedItem
    {
        #region Fields

        /// <summary>
        /// Flags are only ever added; setting a value back to its original keeps it marked.
        /// </summary>
        private EditedDescriptorValueType _modifiedValues;

        private int _entryId;
        private string _from;
        private string _to;
        private string _example;
        private Priority _priority;

        private EditedItemState _state;

        #endregion

        #region Constructors

        /*
         * No public constructor. Use factory:
         *   - EditedEntryDescriptor.Create
         *   - EditedEntryDescriptor.CreateNew
         *   - EditedEntryDescriptor.CreateRemoved
         */
        private EditedEntryDescriptor()
        {
        }

        #endregion

        #region Static factories

        /// <summary>
        /// Copies an existing entry with no modified flags; changes arrive only through the
        /// setters.
        /// </summary>
        public static EditedEntryDescriptor Create(Entry entry, Priority priority)
        {
            return new EditedEntryDescriptor()
            {
                _entryId = entry.Id,
                _from = entry.From,
                _to = entry.To,
                _example = entry.Example,
                _priority = priority,
                _state = EditedItemState.Normal
            };
        }

        /// <summary>
        /// Has no entry id, so Id throws until Dictionary assigns one. Priority starts at Normal,
        /// so no priority record is created unless it changes.
        /// </summary>
        public static EditedEntryDescriptor CreateNew()
        {
            return new EditedEntryDescriptor()
            {
                _state = EditedItemState.New,
                _priority = Priority.Normal
            };
        }

        public static EditedEntryDescriptor CreateRemoved(int entryId)
        {
            return new EditedEntryDescriptor()
            {
                State = EditedItemState.Deleted,
                _entryId = entryId
            };
        }

        #endregion

        #region Methods

        public bool IsModified()
        {
            return _modifiedValues != EditedDescriptorValueType.None;
        }

        public bool IsModified(EditedDescriptorValueType editedDescriptorValueType)
        {
            // True only when every bit of the argument is set, so a combined flag asks whether all
            // of its values changed.
            return (_modifiedValues & editedDescriptorValueType) == editedDescriptorValueType;
        }

        #endregion

        #region Properties

        public string From
        {
            get { return _from; }
            set
            {
                // Replacing null with empty or empty with null is not a change and leaves the flag
                // unset.
                if(string.IsNullOrEmpty(_from) && string.IsNullOrEmpty(value)) return;

                if(_from != value)
                {
                    _from = value;
                    _modifiedValues |= EditedDescriptorValueType.From;
                }
            }
        }

        public string To
        {
            get { return _to; }
            set
            {
                if(string.IsNullOrEmpty(_to) && string.IsNullOrEmpty(value)) return;

                if(_to != value)
                {
                    _to = value;
                    _modifiedValues |= EditedDescriptorValueType.To;
                }
            }
        }

        public string Example
        {
            get { return _example; }
            set
            {
                if(string.IsNullOrEmpty(_example) && string.IsNullOrEmpty(value)) return;

                if(_example != value)
                {
                    _example = value;
                    _modifiedValues |= EditedDescriptorValueType.Example;
                }
            }
        }

        public Priority Priority
        {
            get { return _priority; }
            set
            {
                if(value != _priority)
                {
                    _priority = value;
                    _modifiedValues |= EditedDescriptorValueType.Priority;
                }
            }
        }

        public PriorityComboBoxItem GridPriority
        {
            // First throws if no combo item carries the current priority.
            get { return ComboBoxItemsStore.Priorities.First(x => x.Item == _priority); }
            set
            {
                if(value.Item != _priority)
                {
                    _priority = value.Item;
                    _modifiedValues |= EditedDescriptorValueType.Priority;
                }
            }
        }

        public EditedItemState State
        {
            get { return _state; }
            set { _state = value; }
        }

        public int Id
        {
            get
            {
                // A New descriptor has no id yet; callers check State first, as UpdateEntries
                // does.
                if(_state == EditedItemState.New) throw new InvalidOperationException();
                return _entryId;
            }
        }

        #endregion
    }
}
