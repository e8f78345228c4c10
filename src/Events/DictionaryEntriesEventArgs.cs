/*
 * Event arguments that add to DictionaryEventArgs a map from int keys to an EditedItemState for
 * each key; the map starts empty and callers fill it through Entries.
 */
namespace TeachMe.Application.Events
{
    #region Usings

    using System.Collections.Generic;

    #endregion

    public class DictionaryEntriesEventArgs : DictionaryEventArgs
    {
        #region Private Fields

        private readonly Dictionary<int, EditedItemState> _entries = new Dictionary<int, EditedItemState>();

        #endregion

        #region Public Properties

        public Dictionary<int, EditedItemState> Entries
        {
            get
            {
                return _entries;
            }
        }

        #endregion
    }
}
