// Stand-in for the LumenWorks CSV reader library (not served by any registry): it holds only the
// enum that TeachMe's CsvImportDefaults keeps in the user settings.
using System;

namespace LumenWorks.Framework.IO.Csv
{
    [Flags]
    public enum ValueTrimmingOptions
    {
        None = 0,
        UnquotedOnly = 1,
        QuotedOnly = 2,
        All = UnquotedOnly | QuotedOnly
    }
}
