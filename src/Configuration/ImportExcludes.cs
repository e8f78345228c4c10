/*
 * Keeps the words to leave out on import as one string separated by semicolons and spaces, loaded
 * from and saved to an XML file. As a Checkable, its Save runs when an outermost check-in
 * completes and overwrites the file at the path given to Load.
 */
using System;
using System.IO;
using System.Xml.Serialization;

namespace TeachMe.Application.Configuration
{
	public class ImportExcludes : Checkable
	{

		#region Fields

		private string _path;
		
		private Property<string> _words;
		public Property<string> Words {
			get {
				// Created lazily with the default list and this object as its parent, so the
				// getter never returns null.
				return _words ?? (_words = new Property<string>(this, "a; the; an; and; to; from; with; or; me; you"));
			} // get
			set {
				_words = value;
			} // set
		} // Words

		#endregion

		public string[] GetParsedWords()
		{
			// Splits on both ';' and space and drops empty pieces, so "a; the" gives ["a", "the"];
			// a null or empty value gives an empty array.
			if (!string.IsNullOrEmpty(Words.Value))
			{
				char[] separator = new char[] { ';', ' ' };
				return Words.Value.Split(separator, StringSplitOptions.RemoveEmptyEntries);
			}
			return new string[0];
		} // GetParsedWords

		#region Load/Save

		public static ImportExcludes Load(string path)
		{
			ImportExcludes result = null;
			if (File.Exists(path))
			{
				Logging.Debug(typeof(ImportExcludes), "Loading import excludes from '{0}'.", path);
				try
				{

					XmlSerializer serializer = new XmlSerializer(typeof(ImportExcludes));
					using (FileStream stream = new FileStream(path, FileMode.Open, FileAccess.Read))
					{
						result = serializer.Deserialize(stream) as ImportExcludes;
				} // using

				}
				catch (Exception exception)
				{
					Logging.Error(typeof(ImportExcludes), exception, "Import excludes could not be read.", path);
				} // catch
			} // if

			// A missing file, a read failure or a null result all fall back to defaults; failures
			// are only logged.
			if (result == null)
			{
				Logging.Debug(typeof(ImportExcludes), "Default import excludes will be created.", path);
				result = new ImportExcludes();
			} // if
			result._path = path;
			// Attached before any check-out, so that a revert has the loaded or default words to restore.
			result.Words.SetParent(result);
			return result;
		} // Load

		protected override void Save()
		{
			try
			{
				Logging.Debug(GetType(), "Saving import excludes to '{0}'.", _path);
				XmlSerializer serializer = new XmlSerializer(typeof(ImportExcludes));
				using (FileStream stream = new FileStream(_path, FileMode.Create, FileAccess.Write))
				{
					serializer.Serialize(stream, this);
				} // using
			}
			catch (Exception exception)
			{
				Logging.Error(GetType(), exception, "Import excludes could not be saved to '{0}'.", _path);
			} // catch

		} // Save

		#endregion

	} // ImportExcludes
}
