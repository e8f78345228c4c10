/*
 * Offers a fixed set of language choices, each pairing a short code with a localized display name
 * taken from resources. Reload clears and refills the same list, so any reference to Items stays
 * valid and picks up names in the current resource culture. ToString returns the localized name,
 * so list controls show it.
 */
using TeachMe.Application.Properties;
using System.Xml.Serialization;
using System.Collections.Generic;

namespace TeachMe.Application
{
    public class Languages
    {
        /// <summary>
        /// Gives the nested type the XML element name LanguagesItem when it is serialized.
        /// </summary>
        [XmlType("LanguagesItem")]
        public class Item
        {
            public string Code { get; set; }
            public string Localized { get; set; }

            public override string ToString()
            {
                return Localized;
            }
        }

        public readonly List<Item> Items;

        public Languages()
        {
            Items = new List<Item>();
            Reload();
        }

        public void Reload()
        {
            Items.Clear();
            Items.Add(new Item { Code = "cz", Localized = Resources.LanguageCzech });
            Items.Add(new Item { Code = "fr", Localized = Resources.LanguageFrench });
            Items.Add(new Item { Code = "en", Localized = Resources.LanguageEnglish });
            Items.Add(new Item { Code = "it", Localized = Resources.LanguageItalian });
            Items.Add(new Item { Code = "es", Localized = Resources.LanguageSpanish });
            Items.Add(new Item { Code = "de", Localized = Resources.LanguageGerman });
            Items.Add(new Item { Code = "ru", Localized = Resources.LanguageRussian });
            Items.Add(new Item { Code = "fi", Localized = Resources.LanguageFinnish });
            Items.Add(new Item { Code = "ar", Localized = Resources.LanguageArabic });
            Items.Add(new Item { Code = "sk", Localized = Resources.LanguageSlovak });
        }

        /// <summary>
        /// The comparison ignores case, so "EN" finds "en". It returns the first match, or null
        /// when the code is not listed.
        /// </summary>
        public Item GetByCode(string code)
        {
            foreach (var language in Items)
            {
                if (string.Compare(language.Code, code, true) == 0)
                {
                    return language;
                }
            }

            return null;
        }
    }
}
