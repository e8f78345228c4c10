using System;
using System.Collections.Generic;
using System.IO;
using System.Text;
using System.Text.RegularExpressions;
using HtmlAgilityPack;
using System.Net;
using System.Linq;

namespace TeachMe.Application.Translators
{
    /// <summary>
    /// Translator implementation for seznam.cz
    /// </summary>
    public class Seznam : ITranslationProvider
    {
        /// <summary>
        /// URL mask, use String.Format(Mask, Word, From, To) and the result will prepend the translation url.
        /// I.e. resulting URI is http://slovnik.seznam.cz/{from}-{to}/word/?q={word}
        /// </summary>
        const String Mask = @"http://slovnik.seznam.cz/{1}-{2}/word/?q={0}";

        /// <summary>
        /// List of available translations directions.
        /// Sync with: http://slovnik.seznam.cz/cz-en/word/?q=Bag#
        /// with the exception of chinese, which is not supported by me:)
        /// </summary>
        private static List<Item<string, string>> _directions;

        /// <summary>
        /// Rebuilt by every constructor call because the list is static; all instances share the
        /// last one built.
        /// </summary>
        public Seznam()
        {
            _directions = new List<Item<string, string>>();
            // slovnik.seznam.cz -> Jazyk -> Levy sloupec
            _directions.Add(new Item<string, string>("cz", "en"));
            _directions.Add(new Item<string, string>("en", "cz"));
            _directions.Add(new Item<string, string>("cz", "de"));
            _directions.Add(new Item<string, string>("de", "cz"));
            _directions.Add(new Item<string, string>("cz", "fr"));
            _directions.Add(new Item<string, string>("fr", "cz"));
            _directions.Add(new Item<string, string>("cz", "it"));
            _directions.Add(new Item<string, string>("it", "cz"));
            _directions.Add(new Item<string, string>("cz", "es"));
            _directions.Add(new Item<string, string>("es", "cz"));
            _directions.Add(new Item<string, string>("cz", "ru"));
            _directions.Add(new Item<string, string>("ru", "cz"));
            _directions.Add(new Item<string, string>("cz", "sk"));
            _directions.Add(new Item<string, string>("sk", "cz"));
        }

        /// <summary>
        /// Translates a word into target language
        /// </summary>
        /// <param name="word">Word to translate</param>
        /// <param name="from">Language of the word</param>
        /// <param name="to">Language in which Result should be returned</param>
        /// <returns>A dictionary of terms</returns>
        public Dictionary<String, string[]> Translate(String word, String from, String to)
        {
            // Stays empty when the page has no single results block or the request fails; callers
            // get no exception.
            Dictionary<string, string[]> result = new Dictionary<string, string[]>();

            //Prepare URL
            String url = String.Format(Mask, Uri.EscapeDataString(word), from, to);
            // {0} is the word, {1}/{2} the languages; the word is URL encoded, so characters such
            // as '&' or '#' stay part of it.
            Logging.Debug(GetType(), "Translating '{0}' from '{1}' to '{2}' with: {3}", word, from, to, url);

            try
            {
                //Create request
                WebRequest request = WebRequest.Create(url);
                WebResponse response = request.GetResponse();
                using (StreamReader sr = new StreamReader(response.GetResponseStream()))
                {
                    HtmlDocument document = new HtmlDocument();
                    document.Load(sr);
                    HtmlNodeCollection resultsNodes = document.DocumentNode.SelectNodes("//div[@id=\"results\"]");
                    // SelectNodes returns null when nothing matches, so a page without a results
                    // div ends up in the catch below.
                    if (resultsNodes.Count != 1)
                    {
                        return result;
                    }

                    var results = resultsNodes.First();
                    HtmlNode node = results.SelectSingleNode("div[@class=\"hgroup\"]/h3");
                    // The headword shown by the dictionary becomes the single key of the result.
                    String key = node.InnerText.Trim();

                    //Find meanings
                    node = results.SelectSingleNode("div[@id=\"fastTrans\"]/div[@id=\"fastMeanings\"]");

                    List<String> list = new List<String>();

                    StringBuilder meaningBuilder = new StringBuilder();
                    // Text between br elements accumulates in meaningBuilder; at each br it is
                    // split on commas into separate meanings.
                    foreach (HtmlNode child in node.ChildNodes)
                    {
                        //Break means a delimiter, so there should be another translation...
                        //DIV tags should contain only links to other queries.
                        if (String.Compare(child.Name, @"br", true) == 0)
                        {
                            AddMeanings(list, meaningBuilder);
                            meaningBuilder = new StringBuilder();
                        }
                        // Runs after the br check, so the br itself is appended (and contributes
                        // no text).
                        Add(child, meaningBuilder);
                    }

                    // Text after the last br is the last segment.
                    AddMeanings(list, meaningBuilder);
                    result.Add(key, list.ToArray());
                }
            }
            catch (Exception ex)
            {
                Logging.Error(GetType(), ex, @"Translate query failed.");
            }

            Logging.Debug(GetType(), "Found '{0}' matches.", result.Count);
            return result;
        }

        /// <summary>
        /// Splits one segment on commas into meanings.
        /// </summary>
        private static void AddMeanings(List<String> list, StringBuilder meaningBuilder)
        {
            String[] translations = meaningBuilder.ToString().Split(new[] {','}, StringSplitOptions.RemoveEmptyEntries);
            // Skips meanings already collected, e.g. "bag, sack" then "sack, pouch" adds only
            // "pouch". Duplicates within one segment are not caught.
            list.AddRange(translations.Select(x => x.Trim()).Where(x => !list.Contains(x)));
        }

        private void Add(HtmlNode node, StringBuilder builder)
        {
            // The pattern is sed syntax taken literally as a .NET regex, so it normally matches
            // nothing and only trimming has effect.
            String text = Regex.Replace(node.InnerText.Trim(), @"s/<[a-zA-Z\/][^>]*>//g"," ").Trim();
            if (!String.IsNullOrEmpty(text))
            {
                // A space joins fragments from adjacent nodes so words do not run together.
                if (builder.Length > 0)
                {
                    builder.Append(" ");
                }
                builder.Append(text);
            }
        }

        #region ITranslationProvider Members

        public string Caption
        {
            get { return "Seznam.cz"; }
        }

        public override string ToString()
        {
            return Caption;
        }

        /// <summary>
        /// Gets a list of available translations directions.
        /// </summary>
        public List<Item<string, string>> Directions
        {
            // The static list, filled by the last constructor run; null before any instance
            // exists.
            get { return _directions; }
        }

        #endregion
    }
}
