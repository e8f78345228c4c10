/*
 * Immutable holder of a dictionary, an entry and a RealEntryTextDirection, all set once by the
 * constructor into readonly fields and exposed through getters.
 */
namespace TeachMe.Application
{
    #region Usings

    using TeachMe.Application.Data;

    #endregion

    public class NewEntryDescriptorData
    {
        #region Constructors and Destructors

        /// <summary>
        /// The values are stored as given; nothing here checks them for null.
        /// </summary>
        public NewEntryDescriptorData(Dictionary dictionary, Entry entry, RealEntryTextDirection direction)
        {
            _dictionary = dictionary;
            _entry = entry;
            _realDirection = direction;
        }

        #endregion

        #region Private Fields

        private readonly Dictionary _dictionary;

        private readonly RealEntryTextDirection _realDirection;

        private readonly Entry _entry;

        #endregion

        #region Public Properties

        public Dictionary Dictionary
        {
            get
            {
                return _dictionary;
            }
        }


        public RealEntryTextDirection RealDirection
        {
            get
            {
                return _realDirection;
            }
        }


        public Entry Entry
        {
            get
            {
                return _entry;
            }
        }

        #endregion
    }
}
