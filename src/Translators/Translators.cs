/*
 * Keeps a static list of translation providers, one registered in the static constructor, and
 * returns those supporting a requested language pair.
 */
using System.Collections.Generic;

namespace TeachMe.Application.Translators
{
    public class Translators
    {
        private static readonly List<ITranslationProvider> Providers;

        static Translators()
        {
            Providers = new List<ITranslationProvider>();
            Providers.Add(new Seznam());
        }

        public static ITranslationProvider[] GetAvailableTranslators(Languages.Item from, Languages.Item to)
        {
            var result = new List<ITranslationProvider>();

            foreach(var translationProvider in Providers)
            {
                foreach(var direction in translationProvider.Directions)
                {
                    // Codes are compared ignoring case. The break adds a provider once even if
                    // several directions match, and no match yields an empty array.
                    if(string.Compare(direction.First, from.Code, true) == 0 && string.Compare(direction.Second, to.Code, true) == 0)
                    {
                        result.Add(translationProvider);
                        break;
                    }
                }
            }

            return result.ToArray();
        }
    }
}
