using System.Collections.Generic;

namespace TeachMe.Application.Translators
{
    public interface ITranslationProvider
    {
        /// <summary>
        /// Each found term with its meanings.
        /// </summary>
        Dictionary<string, string[]> Translate(string word, string from, string to);

        /// <summary>
        /// Offered language pairs: First is the source code, Second the target code.
        /// </summary>
        List<Item<string, string>> Directions { get; }

        string Caption { get; }
    }
}
