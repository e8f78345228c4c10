/*
 * Text box that records a keyboard shortcut instead of accepting typed text. On each key down,
 * ProcessCmdKey first rebuilds the held modifiers from the key data plus a separately tracked
 * Windows-key flag. OnKeyDown then stores the key if it is in the allowed list and at least one
 * modifier is held, and shows the combination as text such as "Control, Shift + A". Backspace or
 * Delete without modifiers clears it. Set loads a stored shortcut, Get reads it back, and Modified
 * tells whether the user changed it since the last Set.
 */
using System.Windows.Forms;
using System.Collections.Generic;

namespace TeachMe.Application.Controls
{
    public class HotkeyEdit : ErrorEdit
    {
		/// <summary>
		/// Modifier state captured by ProcessCmdKey at the most recent key down; key up does not
		/// clear it, so it can still hold a released modifier until the next key down.
		/// </summary>
		private Keys _modifiers;
        private Keys _key;
        /// <summary>
        /// True after the user records or clears a shortcut; Set resets it to false.
        /// </summary>
        private bool _modified;
        /// <summary>
        /// Set while a Windows key is held, because those keys are key codes rather than modifier
        /// flags and never appear in the Keys.Modifiers bits of keyData.
        /// </summary>
        private bool _winIsDown;

        /// <summary>
        /// Each pair maps a key to the caption shown for it; the order of AllowedModifiers also
        /// fixes the order in which Translate lists modifiers, and both Windows keys share the
        /// caption "Windows".
        /// </summary>
        private readonly static List<Pair<Keys, string>> AllowedKeys;
        private readonly static List<Pair<Keys, string>> AllowedModifiers;

        static HotkeyEdit()
        {
            AllowedKeys = new List<Pair<Keys, string>>();
            AllowedModifiers = new List<Pair<Keys, string>>();

            AllowedModifiers.Add(new Pair<Keys, string>(Keys.Control, "Control"));
            AllowedModifiers.Add(new Pair<Keys, string>(Keys.Alt, "Alt"));
            AllowedModifiers.Add(new Pair<Keys, string>(Keys.Shift, "Shift"));
            AllowedModifiers.Add(new Pair<Keys, string>(Keys.LWin, "Windows"));
            AllowedModifiers.Add(new Pair<Keys, string>(Keys.RWin, "Windows"));

            // Only these keys can complete a shortcut; the modifier keys themselves are absent, so
            // pressing Control, Shift, Alt or Windows alone records nothing.
            AllowedKeys.Add(new Pair<Keys, string>(Keys.Space, "Space"));
            AllowedKeys.Add(new Pair<Keys, string>(Keys.Prior, "Prior"));
            AllowedKeys.Add(new Pair<Keys, string>(Keys.Next, "Next"));
            AllowedKeys.Add(new Pair<Keys, string>(Keys.End, "End"));
            AllowedKeys.Add(new Pair<Keys, string>(Keys.Home, "Home"));
            AllowedKeys.Add(new Pair<Keys, string>(Keys.Left, "Left"));
            AllowedKeys.Add(new Pair<Keys, string>(Keys.Up, "Up"));
            AllowedKeys.Add(new Pair<Keys, string>(Keys.Right, "Right"));
            AllowedKeys.Add(new Pair<Keys, string>(Keys.Down, "Down"));
            AllowedKeys.Add(new Pair<Keys, string>(Keys.Insert, "Insert"));
            AllowedKeys.Add(new Pair<Keys, string>(Keys.Delete, "Delete"));
            AllowedKeys.Add(new Pair<Keys, string>(Keys.D0, "0"));
            AllowedKeys.Add(new Pair<Keys, string>(Keys.D1, "1"));
            AllowedKeys.Add(new Pair<Keys, string>(Keys.D2, "2"));
            AllowedKeys.Add(new Pair<Keys, string>(Keys.D3, "3"));
            AllowedKeys.Add(new Pair<Keys, string>(Keys.D4, "4"));
            AllowedKeys.Add(new Pair<Keys, string>(Keys.D5, "5"));
            AllowedKeys.Add(new Pair<Keys, string>(Keys.D6, "6"));
            AllowedKeys.Add(new Pair<Keys, string>(Keys.D7, "7"));
            AllowedKeys.Add(new Pair<Keys, string>(Keys.D8, "8"));
            AllowedKeys.Add(new Pair<Keys, string>(Keys.D9, "9"));
            AllowedKeys.Add(new Pair<Keys, string>(Keys.A, "A"));
            AllowedKeys.Add(new Pair<Keys, string>(Keys.B, "B"));
            AllowedKeys.Add(new Pair<Keys, string>(Keys.C, "C"));
            AllowedKeys.Add(new Pair<Keys, string>(Keys.D, "D"));
            AllowedKeys.Add(new Pair<Keys, string>(Keys.E, "E"));
            AllowedKeys.Add(new Pair<Keys, string>(Keys.F, "F"));
            AllowedKeys.Add(new Pair<Keys, string>(Keys.G, "G"));
            AllowedKeys.Add(new Pair<Keys, string>(Keys.H, "H"));
            AllowedKeys.Add(new Pair<Keys, string>(Keys.I, "I"));
            AllowedKeys.Add(new Pair<Keys, string>(Keys.J, "J"));
            AllowedKeys.Add(new Pair<Keys, string>(Keys.K, "K"));
            AllowedKeys.Add(new Pair<Keys, string>(Keys.L, "L"));
            AllowedKeys.Add(new Pair<Keys, string>(Keys.M, "M"));
            AllowedKeys.Add(new Pair<Keys, string>(Keys.N, "N"));
            AllowedKeys.Add(new Pair<Keys, string>(Keys.O, "O"));
            AllowedKeys.Add(new Pair<Keys, string>(Keys.P, "P"));
            AllowedKeys.Add(new Pair<Keys, string>(Keys.Q, "Q"));
            AllowedKeys.Add(new Pair<Keys, string>(Keys.R, "R"));
            AllowedKeys.Add(new Pair<Keys, string>(Keys.S, "S"));
            AllowedKeys.Add(new Pair<Keys, string>(Keys.T, "T"));
            AllowedKeys.Add(new Pair<Keys, string>(Keys.U, "U"));
            AllowedKeys.Add(new Pair<Keys, string>(Keys.V, "V"));
            AllowedKeys.Add(new Pair<Keys, string>(Keys.W, "W"));
            AllowedKeys.Add(new Pair<Keys, string>(Keys.X, "X"));
            AllowedKeys.Add(new Pair<Keys, string>(Keys.Y, "Y"));
            AllowedKeys.Add(new Pair<Keys, string>(Keys.Z, "Z"));
            AllowedKeys.Add(new Pair<Keys, string>(Keys.NumPad0, "Numeric 0"));
            AllowedKeys.Add(new Pair<Keys, string>(Keys.NumPad1, "Numeric 1"));
            AllowedKeys.Add(new Pair<Keys, string>(Keys.NumPad2, "Numeric 2"));
            AllowedKeys.Add(new Pair<Keys, string>(Keys.NumPad3, "Numeric 3"));
            AllowedKeys.Add(new Pair<Keys, string>(Keys.NumPad4, "Numeric 4"));
            AllowedKeys.Add(new Pair<Keys, string>(Keys.NumPad5, "Numeric 5"));
            AllowedKeys.Add(new Pair<Keys, string>(Keys.NumPad6, "Numeric 6"));
            AllowedKeys.Add(new Pair<Keys, string>(Keys.NumPad7, "Numeric 7"));
            AllowedKeys.Add(new Pair<Keys, string>(Keys.NumPad8, "Numeric 8"));
            AllowedKeys.Add(new Pair<Keys, string>(Keys.NumPad9, "Numeric 9"));
            AllowedKeys.Add(new Pair<Keys, string>(Keys.Multiply, "Multiply"));
            AllowedKeys.Add(new Pair<Keys, string>(Keys.Add, "Add"));
            AllowedKeys.Add(new Pair<Keys, string>(Keys.Separator, "Separator"));
            AllowedKeys.Add(new Pair<Keys, string>(Keys.Subtract, "Substract"));
            AllowedKeys.Add(new Pair<Keys, string>(Keys.Decimal, "Decimal"));
            AllowedKeys.Add(new Pair<Keys, string>(Keys.Divide, "Divide"));
            AllowedKeys.Add(new Pair<Keys, string>(Keys.F1, "F1"));
            AllowedKeys.Add(new Pair<Keys, string>(Keys.F2, "F2"));
            AllowedKeys.Add(new Pair<Keys, string>(Keys.F3, "F3"));
            AllowedKeys.Add(new Pair<Keys, string>(Keys.F4, "F4"));
            AllowedKeys.Add(new Pair<Keys, string>(Keys.F5, "F5"));
            AllowedKeys.Add(new Pair<Keys, string>(Keys.F6, "F6"));
            AllowedKeys.Add(new Pair<Keys, string>(Keys.F7, "F7"));
            AllowedKeys.Add(new Pair<Keys, string>(Keys.F8, "F8"));
            AllowedKeys.Add(new Pair<Keys, string>(Keys.F9, "F9"));
            AllowedKeys.Add(new Pair<Keys, string>(Keys.F10, "F10"));
            AllowedKeys.Add(new Pair<Keys, string>(Keys.F11, "F11"));
            AllowedKeys.Add(new Pair<Keys, string>(Keys.F12, "F12"));
            AllowedKeys.Add(new Pair<Keys, string>(Keys.F13, "F13"));
            AllowedKeys.Add(new Pair<Keys, string>(Keys.F14, "F14"));
            AllowedKeys.Add(new Pair<Keys, string>(Keys.F15, "F15"));
            AllowedKeys.Add(new Pair<Keys, string>(Keys.F16, "F16"));
            AllowedKeys.Add(new Pair<Keys, string>(Keys.F17, "F17"));
            AllowedKeys.Add(new Pair<Keys, string>(Keys.F18, "F18"));
            AllowedKeys.Add(new Pair<Keys, string>(Keys.F19, "F19"));
            AllowedKeys.Add(new Pair<Keys, string>(Keys.F20, "F20"));
            AllowedKeys.Add(new Pair<Keys, string>(Keys.F21, "F21"));
            AllowedKeys.Add(new Pair<Keys, string>(Keys.F22, "F22"));
            AllowedKeys.Add(new Pair<Keys, string>(Keys.F23, "F23"));
            AllowedKeys.Add(new Pair<Keys, string>(Keys.F24, "F24"));
            AllowedKeys.Add(new Pair<Keys, string>(Keys.BrowserBack, "Browser Back"));
            AllowedKeys.Add(new Pair<Keys, string>(Keys.BrowserForward, "Browser Forward"));
            AllowedKeys.Add(new Pair<Keys, string>(Keys.BrowserRefresh, "Browser Refresh"));
            AllowedKeys.Add(new Pair<Keys, string>(Keys.BrowserStop, "Browser Stop"));
            AllowedKeys.Add(new Pair<Keys, string>(Keys.BrowserSearch, "Browser Search"));
            AllowedKeys.Add(new Pair<Keys, string>(Keys.BrowserFavorites, "Browser Favorites"));
            AllowedKeys.Add(new Pair<Keys, string>(Keys.BrowserHome, "Browser Home"));
            AllowedKeys.Add(new Pair<Keys, string>(Keys.VolumeMute, "Mute"));
            AllowedKeys.Add(new Pair<Keys, string>(Keys.VolumeDown, "Volume Down"));
            AllowedKeys.Add(new Pair<Keys, string>(Keys.VolumeUp, "Volume Up"));
            AllowedKeys.Add(new Pair<Keys, string>(Keys.MediaNextTrack, "Media Next"));
            AllowedKeys.Add(new Pair<Keys, string>(Keys.MediaPreviousTrack, "Media Previous"));
            AllowedKeys.Add(new Pair<Keys, string>(Keys.MediaStop, "Media Stop"));
            AllowedKeys.Add(new Pair<Keys, string>(Keys.MediaPlayPause, "Media Play/Pause"));
            AllowedKeys.Add(new Pair<Keys, string>(Keys.LaunchMail, "Mail"));
            AllowedKeys.Add(new Pair<Keys, string>(Keys.SelectMedia, "Select Media"));
            AllowedKeys.Add(new Pair<Keys, string>(Keys.OemSemicolon, "OEM Semicolon"));
            AllowedKeys.Add(new Pair<Keys, string>(Keys.Oemplus, "OEM Plus"));
            AllowedKeys.Add(new Pair<Keys, string>(Keys.Oemcomma, "OEM Comma"));
            AllowedKeys.Add(new Pair<Keys, string>(Keys.OemMinus, "OEM Minus"));
            AllowedKeys.Add(new Pair<Keys, string>(Keys.OemPeriod, "OEM Period"));
            AllowedKeys.Add(new Pair<Keys, string>(Keys.OemQuestion, "OEM Question Mark"));
            AllowedKeys.Add(new Pair<Keys, string>(Keys.Oemtilde, "OEM Tilde"));
            AllowedKeys.Add(new Pair<Keys, string>(Keys.OemOpenBrackets, "OEM Open Brackets"));
            AllowedKeys.Add(new Pair<Keys, string>(Keys.OemPipe, "OEM Pipe"));
            AllowedKeys.Add(new Pair<Keys, string>(Keys.OemCloseBrackets, "OEM Close Brackets"));
            AllowedKeys.Add(new Pair<Keys, string>(Keys.OemQuotes, "OEM Quotes"));
            AllowedKeys.Add(new Pair<Keys, string>(Keys.OemBackslash, "OEM Backslash"));
            AllowedKeys.Add(new Pair<Keys, string>(Keys.Play, "Play"));
            AllowedKeys.Add(new Pair<Keys, string>(Keys.Zoom, "Zoom"));
            AllowedKeys.Add(new Pair<Keys, string>(Keys.Back, "Backspace"));
            AllowedKeys.Add(new Pair<Keys, string>(Keys.Delete, "Delete"));
        }

		/// <summary>
		/// Called before OnKeyDown for each key down; Tab is passed straight on without touching
		/// _modifiers so focus can still move out of the control.
		/// </summary>
		protected override bool ProcessCmdKey(ref Message msg, Keys keyData)
		{
			if ((keyData & Keys.KeyCode) == Keys.Tab)
			{
				return base.ProcessCmdKey(ref msg, keyData);
			}

            _modifiers = Keys.None;
            // Keys.Modifiers masks only the Shift, Control and Alt flags, so the two Windows
            // entries never pass this test; the flag below supplies them.
            foreach (var m in AllowedModifiers)
            {
                if ((keyData & Keys.Modifiers & m.Key) == m.Key)
                {
                    _modifiers |= m.Key;
                }
            }

            // Trace: pressing Windows runs this with the flag still false, then OnKeyDown sets it;
            // pressing A next adds LWin here, and OnKeyDown shows "Windows + A".
            if (_winIsDown)
            {
                _modifiers |= Keys.LWin;
            }            
            
			return base.ProcessCmdKey(ref msg, keyData);
		}

        /// <summary>
        /// Only clears the Windows flag; base.OnKeyUp is not called, so KeyUp handlers attached to
        /// this control are not raised.
        /// </summary>
        protected override void OnKeyUp(KeyEventArgs e)
        {
            if (e.KeyCode == Keys.LWin || e.KeyCode == Keys.RWin)
            {
                _winIsDown = false;
            }
        }

		/// <summary>
		/// Records the shortcut from the _modifiers that ProcessCmdKey set for this same keystroke.
		/// base.OnKeyDown is not called, so KeyDown handlers attached to this control are not
		/// raised.
		/// </summary>
		protected override void OnKeyDown(KeyEventArgs e)
		{
            if (e.KeyCode == Keys.LWin || e.KeyCode == Keys.RWin)
            {
                _winIsDown = true;
            }

            // With a modifier held, Backspace and Delete are ordinary allowed keys, so Control +
            // Delete is recorded rather than clearing the field.
            if (_modifiers != Keys.None && IsKeyAllowed(e.KeyCode))
			{
                _key = e.KeyCode;
                _modified = true;
                UpdateText();
            }

			// Without modifiers only Backspace and Delete do anything; they empty both key and
			// modifiers, so Get then returns false. Other unmodified keys are ignored.
			if (_modifiers == Keys.None)
            {
                if (e.KeyCode == Keys.Back || e.KeyCode == Keys.Delete)
                {
                    _key = Keys.None;
                    _modifiers = Keys.None;
                    _modified = true;
                    ClearText();
                }
            }

            // Every key press is suppressed, so no typed character ever reaches the text; Text
            // changes only through UpdateText and ClearText.
            e.SuppressKeyPress = true;
            e.Handled = true;
		}

        private void ClearText()
        {
            Text = string.Empty;
        }

        /// <summary>
        /// Shows the current combination and moves the caret to its end with nothing selected.
        /// Throws through GetKeyCaption when _key is not in AllowedKeys, including Keys.None.
        /// </summary>
        private void UpdateText()
        {
            Text = Translate(_modifiers, _key);
            SelectionStart = Text.Length;
            SelectionLength = 0;
        }

        private static bool IsKeyAllowed(Keys key) 
        {
            foreach (var k in AllowedKeys)
            {
                if (k.Key == key)
                {
                    return true;
                }
            }

            return false;
        }

        /// <summary>
        /// Returns the caption of the first matching entry and throws InvalidOperationException for
        /// any key outside AllowedKeys, so callers must pass an allowed key.
        /// </summary>
        private static string GetKeyCaption(Keys key)
        {
            foreach (var k in AllowedKeys)
            {
                if (k.Key == key)
                {
                    return k.Value;
                }
            }

            throw new System.InvalidOperationException();
        }

        /// <summary>
        /// Lists every AllowedModifiers entry whose bits are all present in modifiers, in list
        /// order and joined by ", ", then adds " + " and the key caption; Control|Shift with A
        /// gives "Control, Shift + A", and no modifiers give just "A".
        /// </summary>
        public static string Translate(Keys modifiers, Keys key)
        {
            var s = new System.Text.StringBuilder();
 
            foreach (var m in AllowedModifiers)
            {
                // Windows keys are tested as bit patterns: LWin and RWin share some bits, but
                // neither is fully contained in the other, so a value built with LWin prints
                // "Windows" only once.
                if ((modifiers & m.Key) == m.Key)
                {
                    if (s.Length > 0) 
                    {
                        s.Append(", ");
                    }
                    s.Append(m.Value);
                }
            }

            if (s.Length > 0)
            {
                s.Append(" + ");
            }           
        
            s.Append(GetKeyCaption(key));
        
            return s.ToString();
        }

        /// <summary>
        /// Loads a stored shortcut without marking it modified; key must be in AllowedKeys or
        /// UpdateText throws.
        /// </summary>
        public void Set(Keys modifiers, Keys key)
        {
            _modifiers = modifiers;
            _key = key;
            _modified = false;
            UpdateText();
        }

        /// <summary>
        /// Returns the stored values even when they are incomplete; the result is true only when
        /// both a modifier and a key are set.
        /// </summary>
        public bool Get(out Keys modifiers, out Keys key)
        {
            key = _key;
            modifiers = _modifiers;
            return modifiers != Keys.None && key != Keys.None;
        }

        /// <summary>
        /// Writable so callers can clear or set the changed flag themselves; Set also clears it.
        /// </summary>
        public bool Modified 
        {
            get { return _modified; }
            set { _modified = value; }
        }

        /// <summary>
        /// Any content counts as valid; whether a usable shortcut exists is reported by Get.
        /// </summary>
        protected override bool InternalIsValid()
        {
            return true;
        }
    }
}
