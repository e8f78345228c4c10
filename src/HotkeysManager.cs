/*
 * Mirrors the hotkeys stored in the user settings into system-wide Windows hotkeys and maps a
 * received hotkey id back to its type. Each registration gets its own global atom, made from a
 * fresh GUID string, and that atom is the id passed to RegisterHotKey. The atom is kept in
 * _registered under the hotkey type. GetHotkey, SetHotkey and RemoveHotkey only read or edit the
 * settings list. Their changes reach the operating system only through a later RegisterAll or
 * UnregisterAll.
 */
using TeachMe.Application.Win32;
using TeachMe.Application.Configuration;
using System;
using System.Linq;
using System.Windows.Forms;
using System.Collections.Generic;

namespace TeachMe.Application
{
    public class HotkeysManager
    {
        private readonly UserSettings _userSettings;
        /// <summary>
        /// Maps each hotkey type to the atom used as its OS hotkey id. An entry is added only after
        /// RegisterHotKey has succeeded.
        /// </summary>
        private readonly Dictionary<HotkeyType, ushort> _registered = new Dictionary<HotkeyType, ushort>();

        public HotkeysManager(UserSettings userSettings)
        {
            _userSettings = userSettings;
            // Registration happens at construction, so hotkeys are live as soon as the manager
            // exists.
            Initialize();
        }

        /// <summary>
        /// Reverse lookup by a linear scan. It throws ArgumentException when the id belongs to no
        /// current registration, for example an id from a hotkey that was already unregistered.
        /// </summary>
        public HotkeyType GetHotkeyType(ushort id)
        {
            foreach (KeyValuePair<HotkeyType, ushort> pair in _registered)
            {
                if (pair.Value == id)
                {
                    return pair.Key;
                }
            }

            throw new ArgumentException();
        }

        public void UnregisterAll()
        {
            foreach (KeyValuePair<HotkeyType, ushort> pair in _registered)
            {
                Unregister(pair.Key);
            }

            // Clearing happens after the loop because removing entries while the foreach runs
            // would throw InvalidOperationException. Unregister itself never removes entries.
            _registered.Clear();
        }

        /// <summary>
        /// Types that are already registered are replaced through Register. Settings whose Get
        /// returns false are skipped and leave any existing registration untouched.
        /// </summary>
        public void RegisterAll()
        {
            Keys modifiers;
            Keys key;

            foreach (var hotkey in _userSettings.Hotkeys)
            {
                if (hotkey.Get(out modifiers, out key))
                {
                    Register(hotkey.Type, modifiers, key);
                }
            }
        }

        private void Initialize()
        {
            Keys modifiers;
            Keys key;

            foreach (var hotkey in _userSettings.Hotkeys)
            {
                if (hotkey.Get(out modifiers, out key))
                {
                    Register(hotkey.Type, modifiers, key);
                }
            }
        }

        private void Register(HotkeyType hotkeyType, Keys modifiers, Keys key)
        {
            Logging.Debug(GetType(), "Registering hotkey '{0}' to '{1}' + '{2}'.", hotkeyType, modifiers, key);
            // Before a type is registered again, its old registration is released. If that release
            // fails, the method returns and keeps the old key combination.
            if (_registered.ContainsKey(hotkeyType))
            {
                if (!Unregister(hotkeyType))
                {
                    return;
                }
                _registered.Remove(hotkeyType);
            }

            // The GUID name makes every atom, and so every hotkey id, unique. GlobalAddAtom
            // returns zero on failure.
            ushort atom = NativeMethods.GlobalAddAtom(Guid.NewGuid().ToString());
            if (atom == 0)
            {
                Logging.Error(GetType(), "Global atom could not be created.");
                return;
            }

            // Only Control, Alt, Shift and LWin are turned into MOD_ bits. Any other modifier flag
            // is ignored.
            int nativeModifiers = 0;
            if ((modifiers & Keys.Control) == Keys.Control)
            {
                nativeModifiers |= Constants.MOD_CONTROL;
            }
            if ((modifiers & Keys.Alt) == Keys.Alt)
            {
                nativeModifiers |= Constants.MOD_ALT;
            }
            if ((modifiers & Keys.Shift) == Keys.Shift)
            {
                nativeModifiers |= Constants.MOD_SHIFT;
            }
            if ((modifiers & Keys.LWin) == Keys.LWin)
            {
                nativeModifiers |= Constants.MOD_WIN;
            }

            // IntPtr.Zero binds the hotkey to the calling thread, so WM_HOTKEY goes to that
            // thread's message queue. If registration fails, the atom is deleted so it does not
            // stay allocated.
            if (!NativeMethods.RegisterHotKey(IntPtr.Zero, atom, (uint)nativeModifiers, (uint)key))
            {
                Logging.Error(GetType(), "Hotkey could not be registered.");
                NativeMethods.GlobalDeleteAtom(atom);
                return;
            }

            _registered.Add(hotkeyType, atom);
        }

        /// <summary>
        /// Requires an entry for hotkeyType, because the indexer throws KeyNotFoundException
        /// otherwise. The entry is left in place for the caller to remove.
        /// </summary>
        private bool Unregister(HotkeyType hotkeyType)
        {
            Logging.Debug(GetType(), "Unregistering hotkey '{0}'.", hotkeyType);
            if (!NativeMethods.UnregisterHotKey(IntPtr.Zero, _registered[hotkeyType]))
            {
                Logging.Error(GetType(), "Hotkey could not be unregistered.");
                return false;
            }
            NativeMethods.GlobalDeleteAtom(_registered[hotkeyType]);
            return true;
        }

        /// <summary>
        /// Checks the settings only, not whether OS registration succeeded.
        /// </summary>
        public bool HasHotkey(HotkeyType type)
        {
            return _userSettings.Hotkeys.Any(hotkey => hotkey.Type == type);
        }

        /// <summary>
        /// With no setting of that type, both outputs stay Keys.None and the result is false.
        /// Otherwise it returns what the first matching setting's Get reports.
        /// </summary>
        public bool GetHotkey(HotkeyType type, out Keys modifiers, out Keys key)
        {
            modifiers = Keys.None;
            key = Keys.None;
            foreach (Hotkey hotkey in _userSettings.Hotkeys)
            {
                if (hotkey.Type == type)
                {
                    return hotkey.Get(out modifiers, out key);
                }
            }

            return false;
        }

        /// <summary>
        /// Updates the first matching setting, or appends a new one when none matches.
        /// </summary>
        public void SetHotkey(HotkeyType type, Keys modifiers, Keys key)
        {
            foreach (Hotkey hotkey in _userSettings.Hotkeys)
            {
                if (hotkey.Type == type)
                {
                    hotkey.Set(modifiers, key);
                    return;
                }
            }

            //not found
            Hotkey newHotkey = new Hotkey();
            newHotkey.Type = type;
            newHotkey.Set(modifiers, key);
            _userSettings.Hotkeys.Add(newHotkey);
        }

        /// <summary>
        /// Removes only the first match. The break is needed because continuing the foreach after
        /// Remove would throw. The OS registration is not released here.
        /// </summary>
        public void RemoveHotkey(HotkeyType type)
        {
            foreach (Hotkey hotkey in _userSettings.Hotkeys)
            {
                if (hotkey.Type == type)
                {
                    _userSettings.Hotkeys.Remove(hotkey);
                    break;
                }
            }
        }
    }
}
