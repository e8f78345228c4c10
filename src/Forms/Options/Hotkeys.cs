/*
 * Lets the user edit the application's global hotkeys and marks duplicates. The constructor pairs
 * each HotkeyEdit with the HotkeyType it binds. LoadOptions copies the current bindings from
 * Root.HotkeysManager into the editors, and SaveOptions writes back only editors marked Modified.
 * Every text change in an editor reruns CheckHotkeys, which puts an ErrorProvider mark on each
 * editor whose text equals another editor's.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Windows.Forms;

using TeachMe.Application.Properties;

namespace TeachMe.Application.Forms.Options
{
	public partial class Hotkeys : OptionsControl
	{
		/// <summary>
		/// Fixed mapping from each editor (First) to its hotkey type (Second). LoadOptions and
		/// SaveOptions walk only this array, while CheckHotkeys scans grHotkeys.Controls instead.
		/// </summary>
		private readonly Item<Controls.HotkeyEdit, HotkeyType>[] _hotkeys;

		public Hotkeys()
		{
			InitializeComponent();

			_hotkeys = new[]
			           	{
			           		new Item<Controls.HotkeyEdit, HotkeyType>(heCreateEntryHotkey, HotkeyType.CreateEntry),
			           		new Item<Controls.HotkeyEdit, HotkeyType>(heDisplayEntryHotkey, HotkeyType.DisplayEntry),
			           		new Item<Controls.HotkeyEdit, HotkeyType>(heSuspendHotkey, HotkeyType.Suspend),
			           		new Item<Controls.HotkeyEdit, HotkeyType>(heTurboMode, HotkeyType.TurboMode),
			           		new Item<Controls.HotkeyEdit, HotkeyType>(heCloseHotkey, HotkeyType.Exit),
			           	};
		}

		private void HotkeyChanged(object sender, EventArgs e)
		{
			CheckHotkeys();
		}

		#region Overrides of OptionsControl

		internal override void LoadOptions()
		{
			// Editors whose hotkey type has no binding in the manager are not touched and keep
			// whatever they already show.
			IEnumerable<Item<Controls.HotkeyEdit, HotkeyType>> hotkeys = _hotkeys.Where(item => Root.HotkeysManager.HasHotkey(item.Second));
			foreach (var hotkey in hotkeys)
			{
				Keys modifiers, key;
				Root.HotkeysManager.GetHotkey(hotkey.Second, out modifiers, out key);

				hotkey.First.Set(modifiers, key);
			}

			// Runs the duplicate check once, after all loaded values are in place.
			CheckHotkeys();
		}

		internal override void SaveOptions()
		{
			IEnumerable<Item<Controls.HotkeyEdit, HotkeyType>> hotkeys = _hotkeys.Where(item => item.First.Modified);
			foreach (var hotkey in hotkeys)
			{
				Keys modifiers, key;
				// A false return means the editor holds no usable hotkey, so the binding is
				// removed rather than kept at its old value.
				if (hotkey.First.Get(out modifiers, out key))
				{
					Root.HotkeysManager.SetHotkey(hotkey.Second, modifiers, key);
				}
				else
				{
					Root.HotkeysManager.RemoveHotkey(hotkey.Second);
				}
			}
		}

		#endregion

		/// <summary>
		/// Pool of error providers, each paired with an in-use flag. One provider is taken per
		/// flagged editor, so the pool grows to the largest number of editors flagged in a single
		/// pass and is reused afterwards.
		/// </summary>
		private readonly List<Pair<ErrorProvider, bool>> _providers = new List<Pair<ErrorProvider, bool>>();
		private void CheckHotkeys()
		{
			// Every provider is cleared and released first, so an editor that is no longer a
			// duplicate loses its mark.
			foreach (var error in _providers)
			{
				error.Value = false;
				error.Key.Clear();
			}

			foreach (Controls.HotkeyEdit hotkeyEdit in grHotkeys.Controls.Cast<Control>().Where(x => x is Controls.HotkeyEdit))
			{
				// Case-sensitive comparison against every other editor, ignoring empty ones. With
				// two editors showing the same hotkey, both are flagged and two providers are
				// used.
				if (grHotkeys.Controls.Cast<Control>().Where(x => x is Controls.HotkeyEdit && x != hotkeyEdit).Any(x => !String.IsNullOrEmpty(x.Text) && string.Compare(x.Text, hotkeyEdit.Text) == 0))
				{
					// A provider is added only when all existing ones are already in use in this
					// pass.
					if (!_providers.Any(x => !x.Value))
					{
						_providers.Add(new Pair<ErrorProvider, bool>(new ErrorProvider(this), false));
					}
					
					// The first free provider gets the error and is then marked in use, so the
					// next flagged editor takes a different one.
					_providers.Find(x => !x.Value).Key.SetError(hotkeyEdit, Resources.DuplicateHotkey);
					_providers.Find(x => !x.Value).Value = true;
				}
			}

		}
	}
}
