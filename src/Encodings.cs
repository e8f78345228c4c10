/*
 * Offers a fixed list of 27 encoding names as Encoding objects, skipping any name the running
 * platform can't resolve.
 */
using System.Collections.Generic;
using System.Text;

namespace TeachMe.Application
{
  /// <summary>
  /// Has only static members.
  /// </summary>
  public class Encodings
  {
    #region Items

    /// <summary>
    /// An iterator: names are resolved lazily, in array order, and again on every enumeration, so
    /// the result can hold fewer than 27 items. A name that GetEncoding rejects with
    /// ArgumentException is dropped instead of ending the enumeration.
    /// </summary>
    public static IEnumerable<Encoding> Items
    {
      get
      {
        foreach (string encoding in Suported)
        {
          Encoding result = null;
          try
          {
            result = Encoding.GetEncoding(encoding);
          }
          catch (System.ArgumentException)
          { // ignored
            // continue skips the yield, so an unresolved name leaves no null in the sequence.
            continue;
          } // catch
          yield return result;
        } // foreach
      } // get
    } // Items

    #endregion

    #region Suported

    /// <summary>
    /// Encoding name lookup is case-insensitive, so these upper-case names also match forms such as
    /// the "Windows-1252" default in CsvImportDefaults.
    /// </summary>
    private static readonly string[] Suported = new string[]
                                                  {
                                                    "WINDOWS-1250",
                                                    "WINDOWS-1251",
                                                    "WINDOWS-1252",
                                                    "WINDOWS-1253",
                                                    "WINDOWS-1254",
                                                    "WINDOWS-1255",
                                                    "WINDOWS-1256",
                                                    "WINDOWS-1257",
                                                    "WINDOWS-1258",
                                                    "ISO-8859-1",
                                                    "ISO-8859-2",
                                                    "ISO-8859-3",
                                                    "ISO-8859-4",
                                                    "ISO-8859-5",
                                                    "ISO-8859-6",
                                                    "ISO-8859-7",
                                                    "ISO-8859-8",
                                                    "ISO-8859-8-I",
                                                    "ISO-8859-9",
                                                    "ISO-8859-10",
                                                    "ISO-8859-13",
                                                    "ISO-8859-14",
                                                    "ISO-8859-15",
                                                    "ISO-8859-16",
                                                    "UTF-7",
                                                    "UTF-8",
                                                    "UTF-16"
                                                  };

    #endregion
  } // Encodings

} // TeachMe
