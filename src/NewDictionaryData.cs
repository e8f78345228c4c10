/*
 * Groups the values that describe a new dictionary: its user data, a priorities store, a name, a
 * description, and the From and To strings.
 */
namespace TeachMe.Application
{
    #region Usings

    using TeachMe.Application.Configuration;

    #endregion

    public class NewDictionaryData
    {
        #region Public Properties

        public DictionaryUserData UserData { get; set; }

        public PrioritiesStore PrioritiesStore { get; set; }

        public string Name { get; set; }

        public string Description { get; set; }

        public string From { get; set; }

        public string To { get; set; }

        #endregion
    }
}
