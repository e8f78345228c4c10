/*
 * Wraps a Dictionary for editing and keeps direction, priority and enabled in its own fields,
 * initialised from the dictionary's UserData; the setters change only these fields and never
 * UserData. Each setter that changes a value to a different one sets a bit in _modifiedValues, and
 * IsModified reads those bits to tell what was edited. GridPriority and GridDirection expose the
 * same two values as combo box items from ComboBoxItemsStore. From and To turn the entries' codes
 * into localized names. Create and CreateNew differ only in the initial State.
 */
namespace TeachMe.Application
{
    #region Usings

    using System;
    using System.Linq;

    using TeachMe.Application.ComboItems;
    using TeachMe.Application.Data;

    #endregion

    public class EditedDictionaryDescriptor : IEditedItem
    {
        #region Static Methods

        public static EditedDictionaryDescriptor Create(Dictionary dictionary)
        {
            return new EditedDictionaryDescriptor
                       {
                           _dictionary = dictionary,
                           _direction = dictionary.UserData.EntryTextDirection,
                           _priority = dictionary.UserData.Priority,
                           _enabled = dictionary.UserData.Enabled,
                           _state = EditedItemState.Normal
                       };
        }


        public static EditedDictionaryDescriptor CreateNew(Dictionary dictionary)
        {
            return new EditedDictionaryDescriptor
                       {
                           _dictionary = dictionary,
                           _direction = dictionary.UserData.EntryTextDirection,
                           _priority = dictionary.UserData.Priority,
                           _enabled = dictionary.UserData.Enabled,
                           _state = EditedItemState.New
                       };
        }


        #endregion

        #region Private Fields

        private Dictionary _dictionary;

        private EditedItemState _state;

        /// <summary>
        /// Bit flags of EditedDictionaryValueType. No member here clears a bit, so setting a value
        /// back to its original keeps it marked. Example: Direction changed from A to B sets the
        /// Direction bit, and changing it from B back to A leaves the bit set.
        /// </summary>
        private EditedDictionaryValueType _modifiedValues;

        private EntryTextDirection _direction;

        private Priority _priority;

        private bool _enabled;

        #endregion

        #region Public Properties

        /// <summary>
        /// Changing State does not touch _modifiedValues.
        /// </summary>
        public EditedItemState State
        {
            get
            {
                return _state;
            }
            set
            {
                _state = value;
            }
        }

        public bool IsModified()
        {
            return _modifiedValues != 0;
        }


        /// <summary>
        /// True only when every bit in valueType is set, so a combined mask needs all of its parts
        /// modified; a mask of zero always yields true.
        /// </summary>
        public bool IsModified(EditedDictionaryValueType valueType)
        {
            return (_modifiedValues & valueType) == valueType;
        }


        public bool Enabled
        {
            get
            {
                return _enabled;
            }
            set
            {
                // The flag is set only on a real change, so assigning the current value marks
                // nothing.
                if (value != _enabled)
                {
                    _modifiedValues |= EditedDictionaryValueType.Enabled;
                }
                _enabled = value;
            }
        }


        /// <summary>
        /// Name, Description and Count read live from the wrapped dictionary's entries and are not
        /// tracked as edits.
        /// </summary>
        public string Name
        {
            get
            {
                return _dictionary.Entries.Name;
            }
        }


        public string Description
        {
            get
            {
                return _dictionary.Entries.Description;
            }
        }


        public EntryTextDirection Direction
        {
            get
            {
                return _direction;
            }
            set
            {
                if (_direction != value)
                {
                    _modifiedValues |= EditedDictionaryValueType.Direction;
                }
                _direction = value;
            }
        }


        public Priority Priority
        {
            get
            {
                return _priority;
            }
            set
            {
                if (_priority != value)
                {
                    _modifiedValues |= EditedDictionaryValueType.Priority;
                }
                _priority = value;
            }
        }


        public Dictionary Dictionary
        {
            get
            {
                return _dictionary;
            }
        }


        public int Count
        {
            get
            {
                return _dictionary.Entries.Count;
            }
        }


        public PriorityComboBoxItem GridPriority
        {
            get
            {
                // First throws InvalidOperationException if the store has no item whose Item
                // equals _priority.
                return ComboBoxItemsStore.Priorities.First(x => x.Item == _priority);
            }
            set
            {
                // This uses the same change test as Priority, but the bit is set after the
                // assignment; the result is the same.
                if (value.Item != _priority)
                {
                    _priority = value.Item;
                    _modifiedValues |= EditedDictionaryValueType.Priority;
                }
            }
        }


        public DirectionComboBoxItem GridDirection
        {
            get
            {
                return ComboBoxItemsStore.Directions.First(x => x.Item == _direction);
            }
            set
            {
                if (value.Item != _direction)
                {
                    _direction = value.Item;
                    _modifiedValues |= EditedDictionaryValueType.Direction;
                }
            }
        }


        public String From
        {
            get
            {
                // When GetByCode returns null, the raw code from the entries is shown instead of a
                // localized name.
                var language = Singleton<Languages>.Instance.GetByCode(_dictionary.Entries.From);
                return language != null ? language.Localized : _dictionary.Entries.From;
            }
        }


        public String To
        {
            get
            {
                var language = Singleton<Languages>.Instance.GetByCode(_dictionary.Entries.To);
                return language != null ? language.Localized : _dictionary.Entries.To;
            }
        }

        #endregion
    }
}
