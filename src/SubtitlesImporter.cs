/*
 * Builds a word list from subtitle files. ExtractSentences reads each file with the given
 * encoding, skips cue numbers and timing lines, strips markup and joins text lines into sentences,
 * keeping one per hash code. Perform then splits each sentence into lowercase words, asks the
 * context's delegate about each one and stores accepted words in Result with the first sentence
 * that held them. Both passes stop early when the worker is canceled, leaving partial results.
 */
using System.Collections.Generic;
using System.IO;
using System.Text;
using System.Text.RegularExpressions;
using TeachMe.Application.Properties;

namespace TeachMe.Application{
    public class SubtitlesImporter
    {
        private readonly ThreadWorkerData _worker;
        private readonly SrtImportContext _context;
        /// <summary>
        /// Maps each word to an example sentence; later occurrences of a word are ignored, so the
        /// first accepted one wins.
        /// </summary>
        private readonly Dictionary<string, Sentence> _result = new Dictionary<string, Sentence>();

        public SubtitlesImporter(ThreadWorkerData worker, SrtImportContext context)
        {
            _worker = worker;
            _context = context;
        }

        private bool CanImportWord(string word)
        {
            return _context.ImportWordDelegate(_context, word);
        }

        public void Perform()
        {
            Dictionary<int, Sentence> sentences = ExtractSentences(_context.Files, _context.CodeEncoding);

            _worker.UpdateStatus(Resources.ImportStatusExtractingWords);
            foreach (var pair in sentences)
            {
                if (_worker.Canceled)
                {
                    break;
                }

                string value = pair.Value.Text;
                // Characters other than word characters, hyphens and apostrophes become spaces,
                // and runs of spaces shrink to one, so splitting on a single space yields the
                // words.
                value = Regex.Replace(value, @"[^\w-']", " ");
                value = Regex.Replace(value, @"[ ]+", " ");
                value = value.ToLower().Trim();

                foreach (string word in value.Split(' '))
                {
                    string cleanWord = word;
                    // Edge quotes and hyphens are trimmed, so "'cause" gives "cause" and "well-"
                    // gives "well", while "don't" keeps its inner apostrophe.
                    cleanWord = Regex.Replace(cleanWord, @"^[\W]+", "");
                    cleanWord = Regex.Replace(cleanWord, @"[\W]+$", "");

                    if (CanImportWord(cleanWord) && !_result.ContainsKey(cleanWord))
                    {
                        _result.Add(cleanWord, pair.Value);
                    }
                }
            }

            Logging.Debug(GetType(), "Got '{0}' words.", _result.Count);
        }

        private Dictionary<int, Sentence> ExtractSentences(IEnumerable<string> files, string encoding)
        {
            List<Sentence> result = new List<Sentence>();

            foreach (string file in files)
            {
                if (_worker.Canceled)
                {
                    break;
                }

                Logging.Debug(GetType(), "Extracting sentences from: {0}", file);
                _worker.UpdateStatus(string.Format(Resources.ImportStatusReadingFile, Path.GetFileName(file)));

                // One sentence object spans the whole file, so text after the last terminator on a
                // line carries into the next line.
                Sentence sentence = new Sentence();
                using (TextReader sr = new StreamReader(file, Encoding.GetEncoding(encoding)))
                {
                    string value;
                    while ((value = sr.ReadLine()) != null)
                    {
                        // Skips empty lines, cue numbers such as "12" and timing lines such as
                        // "00:00:01,000 --> 00:00:03,000", which hold only digits, spaces and the
                        // characters : , . > -.
                        if (!string.IsNullOrEmpty(value)
                            && !Regex.IsMatch(value, @"^[\d]+$")
                            && !Regex.IsMatch(value, @"^[\d :,.>-]+$"))
                        {
                            // Drops angle-bracket tags, brace blocks and double quotes, then
                            // squeezes repeated terminators so "Wait..." ends in one period.
                            value = Regex.Replace(value, @"<[^>]*>", "");
                            value = Regex.Replace(value, @"{[^}]*}", "");
                            value = Regex.Replace(value, "\"", "");
                            value = Regex.Replace(value, @"[.]+", ".");
                            value = Regex.Replace(value, @"[?]+", "?");
                            value = Regex.Replace(value, @"[!]+", "!");
                            value = value.Trim();

                            int start = 0;
                            for (int index = 0; index < value.Length; index++)
                            {
                                // The fragment up to and including the terminator is added, but it
                                // closes a sentence only if IsSentence accepts the text so far;
                                // otherwise, as after "Mr.", the next fragment extends it.
                                if (value[index] == '.' || value[index] == '!' || value[index] == '?')
                                {
                                    sentence.Add(value.Substring(start, index - start + 1));
                                    start = index + 1;

                                    if (IsSentence(sentence.Text))
                                    {
                                        result.Add(sentence);
                                        sentence = new Sentence();
                                    }
                                }
                            }

                            if (start < value.Length)
                            {
                                sentence.Add(value.Substring(start, value.Length - start));
                            }
                        }
                    }

                    // Leftover text at the end of a file is kept only if it passes the same test;
                    // otherwise it is dropped, because the next file starts fresh.
                    if (IsSentence(sentence.Text))
                    {
                        result.Add(sentence);
                    }
                }
            }

            // Keys are hash codes of the normalised text, so a sentence repeated in any file is
            // kept once.
            Dictionary<int, Sentence> uniqueSentences = new Dictionary<int, Sentence>();
            foreach (Sentence sentence in result)
            {
                if (!uniqueSentences.ContainsKey(sentence.GetHashCode()))
                {
                    uniqueSentences.Add(sentence.GetHashCode(), sentence);
                }
            }

            Logging.Debug(GetType(), "Got '{0}' sentences.", uniqueSentences.Count);
            return uniqueSentences;
        }

        /// <summary>
        /// Rejects empty text, text of two characters or fewer, a last word under two characters,
        /// and a final word "mr", "ms" or "mrs" before a period.
        /// </summary>
        private static bool IsSentence(string sentence)
        {
            if (string.IsNullOrEmpty(sentence))
            {
                return false;
            }

            if (sentence.Length <= 2)
            {
                return false;
            }

            string word = GetLastWord(sentence);
            if (word.Length < 2)
            {
                return false;
            }

            if (sentence.EndsWith("."))
            {
                string[] abbreviations = new[] { "mr", "ms", "mrs" };
                word = word.ToLower();

                foreach (string abbreviation in abbreviations)
                {
                    if (word == abbreviation)
                    {
                        return false;
                    }
                }
            }

            return true;
        }

        /// <summary>
        /// Trailing spaces and terminators are removed first, then the text after the last
        /// separator is taken: "Hello Mr." becomes "Hello Mr", then " Mr", then "Mr", which
        /// IsSentence rejects.
        /// </summary>
        private static string GetLastWord(string sentence)
        {
            char[] separators = new[] { ' ', '.', '!', '?' };

            sentence = sentence.TrimEnd(separators);
            string result = sentence.LastIndexOfAny(separators) >= 0
                                ? sentence.Substring(sentence.LastIndexOfAny(separators))
                                : sentence;

            return result.Trim();
        }

        public Dictionary<string, Sentence> Result
        {
            get
            {
                return _result;
            }
        }
    }
}
