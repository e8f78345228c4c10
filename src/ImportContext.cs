/*
 * Options for importing words: excluded words, a regex flag, the minimum word length and a
 * per-word callback. The subtitle variant adds files and an encoding name.
 */
using System.Collections.Generic;

namespace TeachMe.Application
{
    public class ImportContext
    {
        public List<string> ExcludedWords { get; set; }
        public bool UseRegex { get; set; }
        public int MinWordLen { get; set; }
        public ImportWordDelegate ImportWordDelegate { get; set; }
    }

    //Subtitles context
    public class SrtImportContext : ImportContext
    {
        public string CodeEncoding { get; set; }
        public string[] Files { get; set; }
    }
}
