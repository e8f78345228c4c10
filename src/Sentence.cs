/*
 * Accumulates text fragments, each followed by a space, and returns them normalised on every read;
 * the hash code comes from that normalised text, which the importer uses to drop repeats.
 */
using System.Text;
using System.Text.RegularExpressions;

namespace TeachMe.Application{
    public class Sentence
    {
        private readonly StringBuilder _text = new StringBuilder();

        public void Add(string value)
        {
            _text.Append(value + " ");
        }

        public string Text
        {
            get { return Compile(_text.ToString()); }
        }

        /// <summary>
        /// For example "...well -- ok,  then. " becomes "Well -- ok, then.": spaces collapse,
        /// leading non-word characters and trailing spaces or hyphens go, and the first letter is
        /// capitalised.
        /// </summary>
        private static string Compile(string value)
        {
            value = Regex.Replace(value, @"[ ]+", " ");
            value = Regex.Replace(value, @"^[\W]+", "");
            value = Regex.Replace(value, @"[- ]+$", "");
            value = Regex.Replace(value, @"[-]{2,}[\W]*", "-- ");
            value = Regex.Replace(value, @"[ ]*,[\W]+", ", ");

            if (value.Length > 0)
            {
                value = value.Substring(0, 1).ToUpper() + value.Substring(1);
            }

            return value;
        }

        public override string ToString()
        {
            return Text;
        }

        public override int GetHashCode()
        {
            return Text.GetHashCode();
        }
    }
}
