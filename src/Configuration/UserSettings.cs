/*
 * Holds the user's preferences, stores them as XML with XmlSerializer, and reads them back. Each
 * setting is created the first time its getter runs, bound to this instance as its parent and
 * given a default value; the deserializer replaces it through the setter when the element is in
 * the file. Load reads the file or falls back to defaults, remembers the path, and then walks
 * every public property so each IProperty gets this instance as its parent. Save overrides
 * Checkable's hook and writes the whole object back to the path that Load recorded.
 */
using System;
using System.Collections.Generic;
using System.Drawing.Text;
using System.IO;
using System.Reflection;
using System.Xml.Serialization;
using TeachMe.Application.Enums;

namespace TeachMe.Application.Configuration
{
	public class UserSettings : Checkable
	{
		/// <summary>
		/// Upper bound used by the MaxEntriesNumber getter. It is a public static field, so it is
		/// not serialized and every instance shares it.
		/// </summary>
		public static int MaxEntriesCount = 5;

		/// <summary>
		/// Assigned only in Load. Save writes to this path, so an instance that did not come from
		/// Load has nowhere to save.
		/// </summary>
		private string _path;
		private List<Hotkey> _hotkeys;
		private List<DictionaryUserData> _dictionariesUserData;		
		private Property<string> _id;
		private Property<string> _language;
		private Property<int> _entryOpacity;
		private Property<int> _newEntryInterval;
		private Property<string> _currentThemePath;
		private Property<string> _themesDirectory;
		private Property<int> _entriesHorizontalDistance;
		private Property<int> _entriesVerticalDistance;
		private Property<int> _maxEntriesNumber;
		private Property<int> _hintInterval;
		private Property<int> _veryLowPriorityRate;
		private Property<int> _lowPriorityRate;
		private Property<int> _normalPriorityRate;
		private Property<int> _highPriorityRate;
		private Property<NewEntryMode> _newEntryMode;
		private Property<EntryRevealReason> _entryRevealReason;
		private Property<string> _suspendIntervals;
		private Property<string> _maxEntriesNumbers;
		private Property<int> _turboModeInterval;
		private Property<int> _hotkeySuspendInterval;
		private BooleanProperty _topMostEntries;
		private Property<string> _importCodePage;
		private Property<int> _minImportedWordLen;
		private BooleanProperty _translateAutomatically;
		private BooleanProperty _useRegExForExcludedWords;
		private Property<Interval> _newVersionCheckInterval;
		private BooleanProperty _highlightFromInExample;
		private BooleanProperty _editEntriesDirectly;
		private Property<string> _symbols;
		private BooleanProperty _showSymbols;
		private Property<string> _googleUserName;
		private Property<string> _googlePassword;
		private Property<FontSize> _entryFontSize;
		private CsvImportDefaults _csvImportDefaults;
		private Property<TextRenderingHint> _textRenderingHint;
		private BooleanProperty _respawnMouseHooks;

		/// <summary>
		/// The serialized form of the theme path. CurrentThemePath converts to and from it through
		/// PathsProvider, so the XML holds the MakePersistent form and callers get the
		/// MakeTransient form.
		/// </summary>
		[XmlElement(ElementName = "CurrentThemePath")]
		public Property<string> XmlCurrentThemePath
		{
			get { return _currentThemePath ?? (_currentThemePath = new Property<string>(this)); }
			set { _currentThemePath = value; }
		}

		/// <summary>
		/// Excluded from XML so the path is stored once, in the persistent form held by
		/// XmlCurrentThemePath.
		/// </summary>
		[XmlIgnore]
		public string CurrentThemePath
		{
			get { return PathsProvider.MakeTransient(XmlCurrentThemePath.Value); }
			set { XmlCurrentThemePath.Value = PathsProvider.MakePersistent(value); }
		}

		/// <summary>
		/// Follows the same persistent and transient split as XmlCurrentThemePath, with the same
		/// lazy creation.
		/// </summary>
		[XmlElement(ElementName = "ThemesDirectory")]
		public Property<string> XmlThemesDirectory
		{
			get
			{
				if (_themesDirectory == null)
				{
					_themesDirectory = new Property<string>(this);
				}
				return _themesDirectory;
			}
			set { _themesDirectory = value; }
		}

		[XmlIgnore]
		public string ThemesDirectory
		{
			get { return PathsProvider.MakeTransient(XmlThemesDirectory.Value); }
			set { XmlThemesDirectory.Value = PathsProvider.MakePersistent(value); }
		}

		#region Properties

		/// <summary>
		/// Every getter in this region creates its value on first access with this instance as
		/// parent and the default shown. A default applies only when the element was missing from
		/// the loaded XML, because the serializer assigns present elements through the setter.
		/// </summary>
		public Property<int> EntriesHorizontalDistance
		{
			get { return _entriesHorizontalDistance ?? (_entriesHorizontalDistance = new Property<int>(this, 10)); }
			set { _entriesHorizontalDistance = value; }
		}

		public Property<int> EntriesVerticalDistance
		{
			get { return _entriesVerticalDistance ?? (_entriesVerticalDistance = new Property<int>(this, 10)); }
			set { _entriesVerticalDistance = value; }
		}

		public Property<int> EntryOpacity
		{
			get { return _entryOpacity ?? (_entryOpacity = new Property<int>(this, 220)); }
			set { _entryOpacity = value; }
		}

		public Property<int> NewEntryInterval
		{
			get { return _newEntryInterval ?? (_newEntryInterval = new Property<int>(this, 1)); }
			set { _newEntryInterval = value; }
		}

		public List<DictionaryUserData> DictionariesUserData
		{
			get { return _dictionariesUserData ?? (_dictionariesUserData = new List<DictionaryUserData>()); }
			set { _dictionariesUserData = value; }
		}

		/// <summary>
		/// Unlike the other getters, this one corrects the stored value on every read. With
		/// MaxEntriesCount at 5, a stored 7 becomes 5, and a stored 0 or -2 also becomes 5 rather
		/// than the default 3. The correction goes through Value, so it changes the setting itself
		/// and not just the value returned.
		/// </summary>
		public Property<int> MaxEntriesNumber
		{
			get
			{
				if (_maxEntriesNumber == null)
				{
					_maxEntriesNumber = new Property<int>(this, 3);
				}

				if (_maxEntriesNumber.Value > MaxEntriesCount || _maxEntriesNumber.Value <= 0)
				{
					_maxEntriesNumber.Value = MaxEntriesCount;
				}

				return _maxEntriesNumber;
			}
			set { _maxEntriesNumber = value; }
		}

		public Property<int> HintInterval
		{
			get { return _hintInterval ?? (_hintInterval = new Property<int>(this, 5)); }
			set { _hintInterval = value; }
		}

		public Property<NewEntryMode> NewEntryMode
		{
			get { return _newEntryMode ?? (_newEntryMode = new Property<NewEntryMode>(this, TeachMe.Application.NewEntryMode.Persistent)); }
			set { _newEntryMode = value; }
		}

		public Property<int> LowPriorityRate
		{
			get { return _lowPriorityRate ?? (_lowPriorityRate = new Property<int>(this, 15)); }
			set { _lowPriorityRate = value; }
		}

		public Property<int> NormalPriorityRate
		{
			get { return _normalPriorityRate ?? (_normalPriorityRate = new Property<int>(this, 30)); }
			set { _normalPriorityRate = value; }
		}

		public Property<int> HighPriorityRate
		{
			get { return _highPriorityRate ?? (_highPriorityRate = new Property<int>(this, 50)); }
			set { _highPriorityRate = value; }
		}

		public Property<int> VeryLowPriorityRate
		{
			get { return _veryLowPriorityRate ?? (_veryLowPriorityRate = new Property<int>(this, 5)); }
			set { _veryLowPriorityRate = value; }
		}

		public Property<EntryRevealReason> EntryRevealReason
		{
			get { return _entryRevealReason ?? (_entryRevealReason = new Property<EntryRevealReason>(this, TeachMe.Application.EntryRevealReason.Interval)); }
			set { _entryRevealReason = value; }
		}

		/// <summary>
		/// The default is a new GUID on first access. Load reads every property, so a settings file
		/// without an Id gets one during loading, and the same value is kept as long as it is
		/// saved.
		/// </summary>
		public Property<string> Id
		{
			get { return _id ?? (_id = new Property<string>(this, Guid.NewGuid().ToString())); }
			set { _id = value; }
		}

		/// <summary>
		/// Kept as one semicolon-separated string; the individual numbers are parsed elsewhere.
		/// </summary>
		public Property<string> SuspendIntervals
		{
			get { return _suspendIntervals ?? (_suspendIntervals = new Property<string>(this, "10; 30; 60; 120; 240")); }
			set { _suspendIntervals = value; }
		}

		/// <summary>
		/// The listed choices stop at 5, the same as the MaxEntriesCount default; any larger choice
		/// would be cut back by the MaxEntriesNumber getter.
		/// </summary>
		public Property<string> MaxEntriesNumbers
		{
			get { return _maxEntriesNumbers ?? (_maxEntriesNumbers = new Property<string>(this, "1; 2; 3; 4; 5")); }
			set { _maxEntriesNumbers = value; }
		}

		public Property<int> TurboModeInterval
		{
			get { return _turboModeInterval ?? (_turboModeInterval = new Property<int>(this, 2)); }
			set { _turboModeInterval = value; }
		}

		public Property<int> HotkeySuspendInterval
		{
			get { return _hotkeySuspendInterval ?? (_hotkeySuspendInterval = new Property<int>(this, 30)); }
			set { _hotkeySuspendInterval = value; }
		}

		public BooleanProperty TopMostEntries
		{
			get { return _topMostEntries ?? (_topMostEntries = new BooleanProperty(this, true)); }
			set { _topMostEntries = value; }
		}

		public List<Hotkey> Hotkeys
		{
			get { return _hotkeys ?? (_hotkeys = new List<Hotkey>()); }
			set { _hotkeys = value; }
		}

		public Property<string> Language
		{
			get { return _language ?? (_language = new Property<string>(this)); }
			set { _language = value; }
		}

		/// <summary>
		/// Backed by _importCodePage but serialized under the property name ImportEncoding. The
		/// value is an encoding name held as a string.
		/// </summary>
		public Property<string> ImportEncoding
		{
			get { return _importCodePage ?? (_importCodePage = new Property<string>(this, "Windows-1252")); }
			set { _importCodePage = value; }
		}

		public Property<int> MinImportedWordLen
		{
			get { return _minImportedWordLen ?? (_minImportedWordLen = new Property<int>(this, 3)); }
			set { _minImportedWordLen = value; }
		}

		public BooleanProperty RespawnMouseHooks
		{
			get { return _respawnMouseHooks ?? (_respawnMouseHooks = new BooleanProperty(this, true)); }
			set { _respawnMouseHooks = value; }
		}

		public BooleanProperty TranslateAutomatically
		{
			get { return _translateAutomatically ?? (_translateAutomatically = new BooleanProperty(this, true)); }
			set { _translateAutomatically = value; }
		}

		public BooleanProperty UseRegExForExcludedWords
		{
			get { return _useRegExForExcludedWords ?? (_useRegExForExcludedWords = new BooleanProperty(this, true)); }
			set { _useRegExForExcludedWords = value; }
		}

		public BooleanProperty HighlightFromInExample
		{
			get { return _highlightFromInExample ?? (_highlightFromInExample = new BooleanProperty(this, true)); }
			set { _highlightFromInExample = value; }
		}

		public Property<Interval> NewVersionCheckInterval
		{
			get { return _newVersionCheckInterval ?? (_newVersionCheckInterval = new Property<Interval>(this, Interval.Daily)); }
			set { _newVersionCheckInterval = value; }
		}

		public Property<string> Symbols
		{
			get
			{
				return _symbols ??
					   (_symbols =
						   new Property<string>(this, "ɑɐɒæɓʙßɔɕçɗɖðʤəɘɚɛɜɝɞɟʄgɠɢʛɦɧħɥʜɨɪʝɭɬɫɮʟɱɯɰŋɳɲɴøɵɸθœɶʘɹɺɾɻʀʁɽʂʃʈʧʉʋʊʌɣɤʍχʎʏʑʐʒʔʡʕʢ|"));
			}
			set { _symbols = value; }
		}

		public BooleanProperty ShowSymbols
		{
			get { return _showSymbols ?? (_showSymbols = new BooleanProperty(this, false)); }
			set { _showSymbols = value; }
		}

		public BooleanProperty EditEntriesDirectly
		{
			get { return _editEntriesDirectly ?? (_editEntriesDirectly = new BooleanProperty(this, false)); }
			set { _editEntriesDirectly = value; }
		}

		public Property<string> GoogleUserName
		{
			get { return _googleUserName ?? (_googleUserName = new Property<string>(this, string.Empty)); }
			set { _googleUserName = value; }
		}

		public Property<string> GooglePassword
		{
			get { return _googlePassword ?? (_googlePassword = new Property<string>(this, string.Empty)); }
			set { _googlePassword = value; }
		}

		public Property<FontSize> EntryFontSize
		{
			get { return _entryFontSize ?? (_entryFontSize = new Property<FontSize>(this, FontSize.Default)); }
			set { _entryFontSize = value; }
		}

		public Property<TextRenderingHint> TextRenderingHint
		{
			get { return _textRenderingHint ?? (_textRenderingHint = new Property<TextRenderingHint>(this, System.Drawing.Text.TextRenderingHint.SystemDefault)); }
			set { _textRenderingHint = value; }
		}

		/// <summary>
		/// Built by the CsvImportDefaults.Create factory with this as owner, not as a Property.
		/// </summary>
		public CsvImportDefaults CsvImport
		{
			get { return _csvImportDefaults ?? (_csvImportDefaults = CsvImportDefaults.Create(this)); }
			set { _csvImportDefaults = value; }
		}
		#endregion

		/// <summary>
		/// Never returns null. A missing, unreadable or unparsable file yields a fresh default
		/// instance, and either way the result is tied to path and has its properties parented.
		/// </summary>
		public static UserSettings Load(string path)
		{
			UserSettings us = null;
			// A missing file is not an error here; it goes straight to the defaults below.
			if (File.Exists(path))
			{
				Logging.Debug(typeof(UserSettings), "Loading user settings from '{0}'.", path);
				// Any failure to open or parse is logged and swallowed, so a damaged file silently
				// becomes the default settings.
				try
				{
					var serializer = new XmlSerializer(typeof(UserSettings));
					using (var fs = new FileStream(path, FileMode.Open, FileAccess.Read))
					{
						// The as cast yields null if the root object is not a UserSettings, which
						// also leads to the defaults.
						us = serializer.Deserialize(fs) as UserSettings;						
					}
				}
				catch (Exception ex)
				{
					Logging.Error(typeof(UserSettings), ex, "User settings could not be read.", path);
				}
			}
			if (us == null)
			{
				Logging.Debug(typeof(UserSettings), "Default user settings will be created.", path);
				us = new UserSettings();
			}
			// Set on both the loaded and the default path so Save has a target.
			us._path = path;
			// GetValue runs each getter, so this loop also creates every setting left null by the
			// deserializer. Values that are not IProperty, such as the List properties, are
			// skipped by the cast.
			var properties = typeof(UserSettings).GetProperties();
			foreach (var pi in properties)
			{
				var property = pi.GetValue(us, null) as IProperty;
				if (property != null)
				{
					// Makes sure every setting, including any the deserializer created, refers to
					// this instance as its parent.
					property.SetParent(us);
				}
			}
			return us;
		}

		/// <summary>
		/// FileMode.Create truncates any existing file before serializing. Failures are logged and
		/// not rethrown, so the caller gets no signal that saving failed.
		/// </summary>
		protected override void Save()
		{
			try
			{
				Logging.Debug(GetType(), "Saving user settings to '{0}'.", _path);
				var serializer = new XmlSerializer(typeof(UserSettings));
				using (var fs = new FileStream(_path, FileMode.Create, FileAccess.Write))
				{
					serializer.Serialize(fs, this);
				}
			}
			catch (Exception ex)
			{
				Logging.Error(GetType(), ex, "User settings could not be saved to '{0}'.", _path);
			}
		}
	}
}
