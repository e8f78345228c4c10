/*
 * Puts a set of word entries on the Windows clipboard in two formats at once: the serialized
 * object under a custom registered format, and a semicolon-separated text form for other programs.
 * Copy builds both from the current Items, which must be non-null.
 */
using System.Windows.Forms;
using System.Collections.Generic;
using System.Text;
using TeachMe.Application.Data;

namespace TeachMe.Application
{
    [System.Serializable]
    public class ClipboardEntries
    {
        public const string CustomFormatName = "TEACH_ME_ENTRIES";

        /// <summary>
        /// Registers the custom format name with Windows once, before Copy first stores data under
        /// it.
        /// </summary>
        static ClipboardEntries()
        {
            DataFormats.GetFormat(CustomFormatName);
        }

        [System.Serializable]
        public class ClipboardEntry
        {
            public string From { get; set; }
            public string To { get; set; }
            public string Example { get; set; }
            public Priority Priority { get; set; }
        }

        public bool IsEmpty
        {
            get { return Items == null || Items.Count == 0; }
        }

        public void Copy()
        {
            var dataObject = new DataObject();
            dataObject.SetData(CustomFormatName, this);
            dataObject.SetData(DataFormats.Text, ConvertToText());
            Clipboard.SetDataObject(dataObject);
        }

        public List<ClipboardEntry> Items { get; set; }
        public string From { get; set; }
        public string To { get; set; }

        /// <summary>
        /// Writes one line per item as To;From;Example, with To first; a null or empty field leaves
        /// its slot blank, so To "house", From "casa" and no example give "house;casa;" followed by
        /// a newline.
        /// </summary>
        public string ConvertToText()
        {
            var s = new StringBuilder();
            foreach (var e in Items)
            {
                if (!string.IsNullOrEmpty(e.To))
                {
                    s.Append(e.To);
                }
                s.Append(";");

                if (!string.IsNullOrEmpty(e.From))
                {
                    s.Append(e.From);
                }
                s.Append(";");

                if (!string.IsNullOrEmpty(e.Example))
                {
                    s.Append(e.Example);
                }
                s.AppendLine();
            }
            return s.ToString();
        }
    }
}
