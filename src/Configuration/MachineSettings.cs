/*
 * Per-machine settings, such as window, list view and grid proportions, the last browse directory
 * and the last edited dictionary, loaded from and saved to an XML file with XmlSerializer. Paths
 * are stored in the form that PathsProvider.MakePersistent returns and handed out through
 * MakeTransient, while the Xml-prefixed properties carry the stored form to and from the file. As
 * a Checkable, the object is saved when an outermost check-in completes.
 */
using System;
using System.Collections.Generic;
using System.Drawing;
using System.IO;
using System.Windows.Forms;
using System.Xml.Serialization;

namespace TeachMe.Application.Configuration {

	public class MachineSettings : Checkable
	{

		#region properties

		private string _path;

		private List<WindowProportions> _windowsProportions;

		private List<ListViewColumnsProportions> _columnsProportions;
		
		private List<GridProportions> _gridsProportions;
		
		private string _lastBrowseDirectory;

		private string _lastEditedDictionaryPath;

		/// <summary>
		/// Serialized under the name LastBrowseDirectory, it reads and writes the stored form
		/// without conversion, unlike the XmlIgnore property below.
		/// </summary>
		[XmlElement(ElementName = "LastBrowseDirectory")]
		public string XmlLastBrowseDirectory {
			get {
				return _lastBrowseDirectory;
			} // get
			set {
				_lastBrowseDirectory = value;
			} // set
		} // XmlLastBrowseDirectory

		/// <summary>
		/// Not serialized itself; it converts on every get and set, so callers see the transient
		/// form while the field keeps the persistent one.
		/// </summary>
		[XmlIgnore]
		public string LastBrowseDirectory {
			get {
				return PathsProvider.MakeTransient(_lastBrowseDirectory);
			} // get
			set {
				_lastBrowseDirectory = PathsProvider.MakePersistent(value);
			} // set
		} // LastBrowseDirectory

		[System.Xml.Serialization.XmlElement(ElementName = "LastEditedDictionaryPath")]
		public string XmlLastEditedDictionaryPath {
			get {
				return _lastEditedDictionaryPath;
			} // get
			set {
				_lastEditedDictionaryPath = value;
			} // set
		} // XmlLastEditedDictionaryPath

		[XmlIgnore]
		public string LastEditedDictionaryPath {
			get {
				return PathsProvider.MakeTransient(_lastEditedDictionaryPath);
			} // get
			set {
				_lastEditedDictionaryPath = PathsProvider.MakePersistent(value);
			} // set
		} // LastEditedDictionaryPath

		/// <summary>
		/// Created on first read, so the getter never returns null and callers can add entries
		/// directly.
		/// </summary>
		public List<ListViewColumnsProportions> ColumnsProportions
		{
			get {
				return _columnsProportions ?? (_columnsProportions = new List<ListViewColumnsProportions>());
			} // get
			set {
				_columnsProportions = value;
			} // set
		} // ColumnsProportions

		public List<GridProportions> GridsProportions
		{
			get
			{
				return _gridsProportions ?? (_gridsProportions = new List<GridProportions>());
			} // get
			set
			{
				_gridsProportions = value;
			} // set
		} // GridsProportions

		public int LastSettingsPageIndex
		{
			get;
			set;
		} // LastSettingsPageIndex
		
		public List<WindowProportions> WindowsProportions {
			get
			{
				return _windowsProportions ?? (_windowsProportions = new List<WindowProportions>());
			} // get
			set
			{
				_windowsProportions = value;
			} // set
		} // WindowsProportions

		public Point FirstEntryLocation
		{
			get;
			set;
		} // FirstEntryLocation
		
		/// <summary>
		/// Stays at DateTime.MinValue in newly created settings.
		/// </summary>
		public DateTime LastNewVersionCheck
		{
			get;
			set;
		} // LastNewVersionCheck

		public string LastOptionsNode {
			get;
			set;
		} // LastOptionsNode

		#endregion

		#region Load/Save

		public static MachineSettings Load(string path, out bool created)
		{
			// created is true only when no file exists; a file that exists but can't be read still
			// yields defaults, with created left false.
			created = !File.Exists(path);
			MachineSettings result = null;
			if (File.Exists(path))
			{
				Logging.Debug(typeof(MachineSettings), "Loading machine settings from '{0}'.", path);
				try
				{

					XmlSerializer serializer = new XmlSerializer(typeof(MachineSettings));
					using (FileStream stream = new FileStream(path, FileMode.Open, FileAccess.Read))
					{
						result = serializer.Deserialize(stream) as MachineSettings;
				} // using

				}
				catch (Exception exception)
				{
					Logging.Error(typeof(MachineSettings), exception, "Machine settings could not be read.", path);
				} // catch
			} // if

			if (result == null)
			{
				Logging.Debug(typeof(MachineSettings), "Default machine settings will be created.", path);
				result = new MachineSettings();
			} // if
			// The path is a private field, which XmlSerializer skips, so it is set after loading
			// or creating.
			result._path = path;
			return result;
		} // Load

		/// <summary>
		/// FileMode.Create truncates or creates the file; any exception is logged and swallowed, so
		/// callers are not told that the save failed.
		/// </summary>
		protected override void Save()
		{
			try
			{
				Logging.Debug(GetType(), "Saving machine settings to '{0}'.", _path);
				XmlSerializer serializer = new XmlSerializer(typeof(MachineSettings));
				using (FileStream stream = new FileStream(_path, FileMode.Create, FileAccess.Write))
				{
					serializer.Serialize(stream, this);
				} // using
			}
			catch (Exception exception)
			{
				Logging.Error(GetType(), exception, "Machine settings could not be saved to '{0}'.", _path);
			} // catch

		} // Save

		#endregion

	} // MachineSettings

} // TeachMe
