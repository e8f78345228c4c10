/*
 * Holds the CSV import defaults as properties bound to a Checkable parent, so each one snapshots
 * its value on the parent's check-out and gets it back on a revert.
 */
using LumenWorks.Framework.IO.Csv;

namespace TeachMe.Application.Configuration {
	public class CsvImportDefaults
	{

		#region Properties
		
		public Property<string> Encoding { get; set; }

		public Property<char> Delimeter { get; set; }

		public Property<char> Escape { get; set; }

		public Property<char> Quote { get; set; }

		public Property<char> Comment { get; set; }

		public Property<ValueTrimmingOptions> Trimming { get; set; }

		public Property<bool> ColumnNamesInFirstRow { get; set; }

		public Property<short> FromIndex { get; set; }

		public Property<short> ToIndex { get; set; }

		public Property<short> ExampleIndex { get; set; }
		
		/// <summary>
		/// Defaults are a comma delimiter, a double quote as both quote and escape, '#' for
		/// comments, no header row, trimming of unquoted values only, indexes 1, 2 and 3, and the
		/// Windows-1252 encoding name, which also appears in the Encodings list.
		/// </summary>
		public static CsvImportDefaults Create(Checkable parent)
		{
			CsvImportDefaults result = new CsvImportDefaults
				{
					ColumnNamesInFirstRow = new Property<bool>(parent, false),
					Comment = new Property<char>(parent, '#'),
					Delimeter = new Property<char>(parent, ','),
					Escape = new Property<char>(parent, '\"'),
					Quote = new Property<char>(parent, '\"'),
					Trimming = new Property<ValueTrimmingOptions>(parent, ValueTrimmingOptions.UnquotedOnly),
					FromIndex = new Property<short>(parent, 1),
					ToIndex = new Property<short>(parent, 2),
					ExampleIndex = new Property<short>(parent, 3), 
					Encoding = new Property<string>(parent, "Windows-1252")
				};
			return result;
		} // Create
		#endregion

	} // CsvImportDefaults

} // TeachMe
