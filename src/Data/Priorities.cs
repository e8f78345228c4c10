/*
 * Holds one set of priority items keyed by int, together with a path and a Guid that are fixed at
 * construction.
 */
namespace TeachMe.Application.Data
{
    #region Usings

    using System;
    using System.Collections.Generic;

    #endregion

    public class Priorities
    {
        #region Private Fields

        private readonly string _path;

        private readonly Guid _id;

        /// <summary>
        /// Items exposes this same instance, so callers add and remove entries directly, and Count
        /// always reflects those changes.
        /// </summary>
        private readonly Dictionary<int, Priority> _items = new Dictionary<int, Priority>();

        #endregion

        #region Constructors and Destructors

        /// <summary>
        /// Both values are stored as given; nothing here checks them.
        /// </summary>
        public Priorities(string path, Guid id)
        {
            _path = path;
            _id = id;
        }

        #endregion

        #region Public Properties

        public int Count
        {
            get
            {
                return Items.Count;
            }
        }


        public Dictionary<int, Priority> Items
        {
            get
            {
                return _items;
            }
        }


        public string Path
        {
            get
            {
                return _path;
            }
        }


        public Guid Id
        {
            get
            {
                return _id;
            }
        }

        #endregion
    }
}
