/*
 * Tests the Windows-facing parts of Root one at a time: hotkey parsing and the hotkey edit
 * control, HotkeysManager registering hotkeys and mapping ids back to types, the Program message
 * filter handling WM_HOTKEY, and MouseHook moving a card through its phases from mouse messages.
 * Tests that need a Root build one with CreateRoot, which points XDG_CONFIG_HOME at a new temp
 * folder; the folder is deleted after the Root is disposed. Registered hotkey ids are found by
 * probing every string-atom value with GetHotkeyType. Points on a card's buttons are found by
 * scanning its rectangle pixel by pixel with GetButton. Mouse messages are built with
 * Message.Create and handed to MouseHook.Instance after the real cursor has been moved to the
 * point.
 */
using System;
using System.Collections.Generic;
using System.Drawing;
using System.IO;
using System.Linq;
using System.Windows.Forms;
using TeachMe.Application;
using TeachMe.Application.Configuration;
using TeachMe.Application.Data;
using TeachMe.Application.Win32;
using Xunit;
using ButtonState = TeachMe.Application.Drawing.ButtonState;

namespace TeachMe.Tests
{
    /// <summary>
    /// Sharing the "Root" collection with MenusAndOnlineTests keeps xUnit from running these tests
    /// in parallel with those. That matters because XDG_CONFIG_HOME, the default proxy and
    /// MouseHook.Instance are shared by the whole process.
    /// </summary>
    [Collection("Root")]
    public class MouseAndHotkeyTests
    {
        /// <summary>
        /// The Windows message a registered hotkey sends; the filter test builds one with the
        /// hotkey's id as WParam.
        /// </summary>
        private const int WM_HOTKEY = 0x0312;

        /// <summary>
        /// A Root whose settings live in a folder of its own (XDG_CONFIG_HOME).
        /// </summary>
        private static Root CreateRoot(out string folder)
        {
            // A GUID-named folder per call keeps each test's settings apart. The variable is set
            // before new Root() so the Root takes its settings from there.
            folder = Path.Combine(Path.GetTempPath(), "teachme-mouse-" + Guid.NewGuid().ToString("N"));
            Directory.CreateDirectory(folder);
            Environment.SetEnvironmentVariable("XDG_CONFIG_HOME", folder);
            return new Root();
        }

        private static Dictionary<HotkeyType, ushort> RegisteredIds(HotkeysManager manager)
        {
            // String atoms, which the hotkeys are registered under, are 0xC000 to 0xFFFF.
            var ids = new Dictionary<HotkeyType, ushort>();
            // Tries all 16384 ids from 0xC000 to 0xFFFF. GetHotkeyType throws ArgumentException
            // for an id it doesn't know, and those ids are skipped. Dictionary.Add also throws
            // ArgumentException when a second id maps to a type already found, so only the first
            // id for each type is kept.
            for (var id = 0xC000; id <= 0xFFFF; id++)
            {
                try
                {
                    ids.Add(manager.GetHotkeyType((ushort)id), (ushort)id);
                }
                catch (ArgumentException)
                {
                }
            }
            return ids;
        }

        private static Hotkey NewHotkey(HotkeyType type, string value)
        {
            return new Hotkey { Type = type, XmlValue = value };
        }

        [Fact]
        public void HotkeyParsesAndWritesModifiersAndKey()
        {
            Keys modifiers, key;
            // Get succeeds only for at least one modifier followed by a known key. "F5" alone and
            // "Control, Nonsense" both give false.
            Assert.True(NewHotkey(HotkeyType.Exit, "Control, Shift, F5").Get(out modifiers, out key));
            Assert.Equal(Keys.Control | Keys.Shift, modifiers);
            Assert.Equal(Keys.F5, key);
            Assert.False(NewHotkey(HotkeyType.Exit, "F5").Get(out modifiers, out key));
            Assert.False(NewHotkey(HotkeyType.Exit, "Control, Nonsense").Get(out modifiers, out key));

            var hotkey = new Hotkey();
            hotkey.Set(Keys.Control | Keys.Shift, Keys.F5);
            // Set writes the modifiers first and the key last, in the same comma-separated form
            // that Get reads.
            Assert.Equal("Control, Shift, F5", hotkey.XmlValue);

            // The hotkey field takes a key with the modifiers held at that moment; key codes that
            // share bits with Tab or the Windows keys are plain keys.
            var edit = new PressedHotkeyEdit();
            edit.Press(Keys.Control | Keys.B);
            Assert.Equal("Control + B", edit.Text);
            // Y pressed with no modifier is ignored, so the text stays as it was.
            edit.Press(Keys.Y);
            Assert.Equal("Control + B", edit.Text);
            edit.Press(Keys.Control | Keys.F12);
            Assert.Equal("Control + F12", edit.Text);
        }

        private class PressedHotkeyEdit : TeachMe.Application.Controls.HotkeyEdit
        {
            /// <summary>
            /// The subclass reaches the protected ProcessCmdKey and OnKeyDown and feeds the key to
            /// both. An empty Message is passed because no window message exists here.
            /// </summary>
            public void Press(Keys keyData)
            {
                var message = new Message();
                ProcessCmdKey(ref message, keyData);
                OnKeyDown(new KeyEventArgs(keyData));
            }
        }

        [Fact]
        public void HotkeysManagerRegistersSettingsHotkeysAndMapsIdsBack()
        {
            var settings = UserSettings.Load(Path.Combine(Path.GetTempPath(), Guid.NewGuid() + ".xml"));
            // Of the three hotkeys, the Exit one, "F11" with no modifier, does not parse. So only
            // CreateEntry and Suspend get ids, two different ones.
            settings.Hotkeys.Add(NewHotkey(HotkeyType.CreateEntry, "Control, Alt, Shift, F9"));
            settings.Hotkeys.Add(NewHotkey(HotkeyType.Suspend, "Control, Alt, Shift, F10"));
            settings.Hotkeys.Add(NewHotkey(HotkeyType.Exit, "F11"));

            var manager = new HotkeysManager(settings);
            var ids = RegisteredIds(manager);
            Assert.Equal(new[] { HotkeyType.CreateEntry, HotkeyType.Suspend }, ids.Keys.ToArray());
            Assert.NotEqual(ids[HotkeyType.CreateEntry], ids[HotkeyType.Suspend]);

            // The same keys cannot be registered twice, so a second manager holds none of them.
            Assert.Empty(RegisteredIds(new HotkeysManager(settings)));

            // After UnregisterAll the old ids no longer map to a type, and a new manager can take
            // the same two keys. That manager is unregistered too, so the keys are free for later
            // tests.
            manager.UnregisterAll();
            Assert.Throws<ArgumentException>(() => manager.GetHotkeyType(ids[HotkeyType.Suspend]));
            var again = new HotkeysManager(settings);
            Assert.Equal(2, RegisteredIds(again).Count);
            again.UnregisterAll();
        }

        [Fact]
        public void HotkeyMessageThroughProgramFilterReachesRoot()
        {
            string folder;
            using (var root = CreateRoot(out folder))
            {
                root.HotkeysManager.SetHotkey(HotkeyType.TurboMode, Keys.Control | Keys.Alt | Keys.Shift, Keys.F7);
                root.HotkeysManager.RegisterAll();
                var id = RegisteredIds(root.HotkeysManager)[HotkeyType.TurboMode];
                // The nested Program.MessageFilter type is found by its name through reflection
                // and built with the Root as its constructor argument.
                var filter = (IMessageFilter)Activator.CreateInstance(typeof(Root).Assembly.GetType("TeachMe.Application.Program+MessageFilter"), root);

                var message = Message.Create(IntPtr.Zero, WM_HOTKEY, (IntPtr)id, IntPtr.Zero);
                // True marks the message as handled. The same WM_HOTKEY turns TurboMode on, and
                // sent again turns it off.
                Assert.True(filter.PreFilterMessage(ref message));
                Assert.True(root.TurboMode);
                Assert.True(filter.PreFilterMessage(ref message));
                Assert.False(root.TurboMode);
            }
            // Runs after the using block, so the Root is already disposed when its folder goes.
            Directory.Delete(folder, true);
        }

        private static void Send(Messages kind, Point position)
        {
            Cursor.Position = position;
            var message = Message.Create(IntPtr.Zero, (int)kind, IntPtr.Zero, IntPtr.Zero);
            // Each message must be handed on (false), so the hook only reacts to mouse messages
            // and never consumes them.
            Assert.False(MouseHook.Instance.PreFilterMessage(ref message));
        }

        private static void Click(Point position)
        {
            // A move over the cards' window switches the hook on (a card's leave switches it off).
            MouseHook.Instance.Enabled = true;
            Send(Messages.WM_MOUSEMOVE, position);
            Send(Messages.WM_LBUTTONDOWN, position);
            Send(Messages.WM_LBUTTONUP, position);
        }

        private static Point FindPoint(EntryDescriptor card, EntryButtonType wanted)
        {
            // Scans row by row from the top-left corner and returns the first point whose button
            // matches.
            for (var y = card.Rectangle.Top; y < card.Rectangle.Bottom; y++)
            {
                for (var x = card.Rectangle.Left; x < card.Rectangle.Right; x++)
                {
                    EntryButtonType button;
                    card.GetButton(new Point(x, y), out button);
                    if (button == wanted)
                        return new Point(x, y);
                }
            }
            // Thrown when no pixel of the rectangle maps to that button, naming the button in the
            // failure.
            throw new InvalidOperationException("No point of " + wanted + " on the card.");
        }

        [Fact]
        public void MouseMessagesRevealCardStorePriorityAndCloseCard()
        {
            string folder;
            using (var root = CreateRoot(out folder))
            {
                using (root.UserSettings.Edit())
                {
                    // With Click as the reveal reason and at most one card, the card checked below
                    // is the only one, and it stays hidden until clicked.
                    root.UserSettings.EntryRevealReason.Value = EntryRevealReason.Click;
                    root.UserSettings.MaxEntriesNumber.Value = 1;
                }
                var dictionary = root.CreateNewDictionary(Path.Combine(folder, "words.xml"), "Words", "", "en", "cz");
                var entries = new List<EditedEntryDescriptor>();
                foreach (var word in new[] { "dog", "cat", "house", "tree", "water" })
                {
                    var entry = EditedEntryDescriptor.CreateNew();
                    entry.From = word;
                    entry.To = word.ToUpper();
                    entries.Add(entry);
                }
                dictionary.UpdateEntries(entries);

                Assert.Equal(1, root.DisplayManager.EntriesCount);
                var card = root.DisplayManager.GetEntryDescriptorOnLocation(root.MachineSettings.FirstEntryLocation);
                // A new card starts in the Zombie phase; the first click on its body moves it to
                // Revelead.
                Assert.Equal(DisplayedEntryPhase.Zombie, card.DisplayedEntryState.EntryPhase);
                var body = FindPoint(card, EntryButtonType.Unknown);

                Click(body);
                Assert.Equal(DisplayedEntryPhase.Revelead, card.DisplayedEntryState.EntryPhase);

                Click(FindPoint(card, EntryButtonType.Low));
                Assert.Equal(Priority.Low, dictionary.GetEntryPriority(card.EntryId));
                // The priority is saved: a fresh Dictionary with a new PrioritiesStore reads Low
                // too. The Low button is left Down, and Normal is left Normal.
                Assert.Equal(Priority.Low, new Dictionary(dictionary.UserData, new PrioritiesStore(new PathsProvider().Priorities)).GetEntryPriority(card.EntryId));
                Assert.Equal(ButtonState.Down, card.DisplayedEntryState.ButtonsStates[EntryButtonType.Low]);
                Assert.Equal(ButtonState.Normal, card.DisplayedEntryState.ButtonsStates[EntryButtonType.Normal]);

                // The second click on the card closes it, and a new card takes its place.
                Click(body);
                Assert.Equal(1, root.DisplayManager.EntriesCount);
                // The count stays 1, but the card at that point is a different descriptor.
                Assert.NotSame(card, root.DisplayManager.GetEntryDescriptorOnLocation(body));

                // The pointer leaves the cards' window: the move handed on makes the card left,
                // which switches the hook off until the pointer comes back.
                MouseHook.Instance.Enabled = true;
                Send(Messages.WM_MOUSEMOVE, body);
                Assert.True(MouseHook.Instance.Enabled);
                // The leave is sent with the cursor 200 px right of and below the old card, well
                // outside it.
                Send(Messages.WM_MOUSELEAVE, new Point(card.Rectangle.Right + 200, card.Rectangle.Bottom + 200));
                Assert.False(MouseHook.Instance.Enabled);
            }
            Directory.Delete(folder, true);
        }
    }
}
