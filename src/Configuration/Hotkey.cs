/*
 * Stores a key combination as a comma-separated string of Keys names, serialized as a Value
 * element with a type attribute. Set writes the string, Get parses it back into modifiers and key,
 * and Translate turns a parsed hotkey into display text through HotkeyEdit.
 */
using System;
using System.Text;
using System.Windows.Forms;
using System.Xml.Serialization;
using TeachMe.Application.Controls;

namespace TeachMe.Application.Configuration {

	public class Hotkey {
		[XmlElement("Value")]
		public string XmlValue {
			get {
				return _value;
			}
			set {
				_value = value;
			}
		}

		[XmlAttribute(AttributeName = "type")]
		public HotkeyType Type { get; set; }

		private string _value;

		/// <summary>
		/// Returns null when the stored string doesn't parse.
		/// </summary>
		public Keys? Get() {
			Keys modifiers, code;
			if (Get(out modifiers, out code)) {
				return modifiers | code;
			} // if
			return null;
		} // Get

		public bool Get(out Keys modifiers, out Keys key) {
			return TryParseHotkey(_value, out modifiers, out key);
		} // Get

		public void Set(Keys modifiers, Keys key) {
			_value = TransformHotkey(modifiers, key);
		} // Set

		public void Clear() {
			_value = string.Empty;
		} // Clear

		/// <summary>
		/// The last token is the key and every earlier token is a modifier; fewer than two tokens,
		/// or any name Enum.Parse rejects, returns false, with the outputs left at None or only
		/// partly set.
		/// </summary>
		private static bool TryParseHotkey(string value, out Keys modifiers, out Keys key) {
			modifiers = Keys.None;
			key = Keys.None;

			if (string.IsNullOrEmpty(value)) {
				return false;
			}

			string[] tokens = value.Split(new char[]{','}, System.StringSplitOptions.RemoveEmptyEntries);
			if (tokens.Length < 2) {
				return false;
			}
			
			string keyString = tokens[tokens.Length - 1].Trim();
			try {
				key = (Keys)Enum.Parse(typeof(Keys), keyString);
			} catch (ArgumentException) { // unknown key
				return false;
			}

			try {
				for (int i = 0; i < tokens.Length - 1; i++) {
					modifiers = modifiers | (Keys)Enum.Parse(typeof(Keys), tokens[i].Trim());
				}
			} catch (ArgumentException) { // unknown modifiers
				return false;
			}
			return true;
		} // TryParseHotkey

		/// <summary>
		/// Writes the modifiers in the fixed order Control, Alt, Shift, Win, saving either Windows
		/// key as LWin, then the key; Control|Shift with A becomes "Control, Shift, A", which the
		/// parser reads back the same way.
		/// </summary>
		private static string TransformHotkey(Keys modifiers, Keys key) {
			StringBuilder b = new StringBuilder();
			if ((modifiers & Keys.Control) == Keys.Control) {
				b.Append(Keys.Control);
			}
			if ((modifiers & Keys.Alt) == Keys.Alt) {
				if (b.Length > 0) {
					b.Append(", ");
				}
				b.Append(Keys.Alt);
			}
			if ((modifiers & Keys.Shift) == Keys.Shift) {
				if (b.Length > 0) {
					b.Append(", ");
				}
				b.Append(Keys.Shift);
			}
			if ((modifiers & Keys.LWin) == Keys.LWin || (modifiers & Keys.RWin) == Keys.RWin) {
				if (b.Length > 0) {
					b.Append(", ");
				}
				b.Append(Keys.LWin);
			}

			b.Append(", ");
			b.Append(key);
			return b.ToString();
		} // TransformHotkey

		public string Translate() {
			Keys modifiers, key;
			if (Get(out modifiers, out key)) {
				return HotkeyEdit.Translate(modifiers, key);
			} // if
			return string.Empty;
		} // Translate
	}
}
