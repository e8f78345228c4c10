/*
 * Turns raw mouse messages from a global hook into entry-level events: hover enter and leave for
 * entries and their buttons, button presses, clicks, the wheel and window dragging. The
 * constructor points the MouseHook singleton at a hidden MessageHandler window, and OnMessage
 * decodes each message and dispatches it to the down, up, move and wheel handlers. These handlers
 * share state: the entry and button under the cursor, a per-mouse-button record of presses, a held
 * entry button, and a drag flag. Each Fire method reads the current entry and button when it is
 * called, so state must be updated before an Enter and after a Leave.
 */
using System;
using System.Collections.Generic;
using System.Drawing;
using System.Windows.Forms;
using TeachMe.Application.Events;
using TeachMe.Application.Win32;

namespace TeachMe.Application
{
	public class MouseManager : EasyDispose
	{
		/// <summary>
		/// Holds one record per mouse button that went down over an entry, with the press point and
		/// what was under it, and it is removed on release. A Left record with no entry button
		/// under it is what lets mouse moves become a drag.
		/// </summary>
		readonly Dictionary<MouseButtons, PressedMouseDescriptor> _pressedMice;
		readonly DisplayManager _displayManager;
		EntryDescriptor _currentEntry;
		EntryButtonType _currentButton;
		bool _moving;
		/// <summary>
		/// Set only when the left button goes down on an entry button, and cleared by any release.
		/// While it is set, FireButtonEvent lets through only events for this button on this entry.
		/// </summary>
		EntryButtonType _pressedButton;
		EntryDescriptor _entryOfPressedByutton;
		MessageHandler _messageHandler;

		class PressedMouseDescriptor
		{
			public EntryDescriptor EntryDescriptor { get; set; }
			public EntryButtonType EntryButtonType { get; set; }
			public Point AbsoluteLocation { get; set; }
		}

		public event EventHandler<EntryEventArgs> EntryEvent;
		public event EventHandler<EntryClickedEventArgs> EntryClicked;
		public event EventHandler<EntryEventArgs> EntryMouseWheel;
		public event EventHandler<EntryButtonEventArgs> EntryButtonEvent;
		public event EventHandler<EntryButtonPressedEventArgs> EntryButtonPressed;
		public event EventHandler<EntryButtonClickedEventArgs> EntryButtonClicked;
		public event EventHandler<MovingEventArgs> Moving;
		public event EventHandler<MovingStartedEventArgs> MovingStarted;
		public event EventHandler<EventArgs> MovingStopped;
		
		/// <summary>
		/// Ends a drag from outside, doing the same as a left release during a drag. Dropping the
		/// Left record keeps the next move from restarting the drag.
		/// </summary>
		public void StopMoving()
		{
			FireMovingStopped();
			_moving = false;
			_pressedMice.Remove(MouseButtons.Left);
		}

		public MouseManager(DisplayManager displayManager, bool respawnHooks)
		{
			_displayManager = displayManager;
			_pressedMice = new Dictionary<MouseButtons, PressedMouseDescriptor>();
			_messageHandler = new MessageHandler();
			_messageHandler.OnMessage += OnMessage;

			// The hook posts its messages to this window's handle, so the receiver must be set
			// before Start.
			MouseHook.Instance.ReceiverHandle = _messageHandler.Handle;
			MouseHook.Instance.RespawnHooks = respawnHooks;
			MouseHook.Instance.Start();
		}

		void OnMessage(object sender, MessageEventArgs e)
		{
			// The hook hands on the cursor's X in wParam and its Y in lParam.
			var lParam = e.Message.LParam.ToInt32();
			var wParam = e.Message.WParam.ToInt32();

			var kind = (Messages)e.Message.Msg;

			switch (kind)
			{
				case Messages.WM_MBUTTONDOWN:
					OnMouseDown(this, new MouseEventArgs(MouseButtons.Middle, 1, wParam, lParam, 0));
					break;

				case Messages.WM_LBUTTONDOWN:
					OnMouseDown(this, new MouseEventArgs(MouseButtons.Left, 1, wParam, lParam, 0));
					break;

				case Messages.WM_RBUTTONDOWN:
					OnMouseDown(this, new MouseEventArgs(MouseButtons.Right, 1, wParam, lParam, 0));
					break;

				case Messages.WM_MOUSEMOVE:
					OnMouseMove(this, new MouseEventArgs(MouseButtons.None, 1, wParam, lParam, 0));
					break;

				case Messages.WM_MBUTTONUP:
					OnMouseUp(this, new MouseEventArgs(MouseButtons.Middle, 1, wParam, lParam, 0));
					break;

				case Messages.WM_LBUTTONUP:
					OnMouseUp(this, new MouseEventArgs(MouseButtons.Left, 1, wParam, lParam, 0));
					break;

				case Messages.WM_RBUTTONUP:
					OnMouseUp(this, new MouseEventArgs(MouseButtons.Right, 1, wParam, lParam, 0));
					break;

				// No wheel delta is taken from the message.
				case Messages.WM_MOUSEWHEEL:
					OnMouseWheel(this, new MouseEventArgs(MouseButtons.None, 1, wParam, lParam, 0));
					break;

				// Double-click messages are swallowed and produce no down, up or click handling.
				case Messages.WM_LBUTTONDBLCLK:
				case Messages.WM_RBUTTONDBLCLK:
				case Messages.WM_MBUTTONDBLCLK:
					break;
			}
		}

		/// <summary>
		/// Refreshes the current entry state and talks to all its events who are interested.
		/// </summary>
		public void Refresh()
		{
			// Nofity about current entry leaving (it will change is location).
			if (_currentEntry != null)
			{
				// The Leave events go out while the old entry and button are still current,
				// because the Fire methods read those fields for their arguments.
				if (_currentButton != EntryButtonType.Unknown) 
				{
					FireButtonEvent(EntryButtonEventType.Leave);
				}

				FireEntryEvent(EntryEventType.Leave);
			}

			_currentButton = EntryButtonType.Unknown;
			// The position comes from Control.MousePosition rather than a hook message, so Refresh
			// works without any message pending.
			_currentEntry = _displayManager.GetEntryDescriptorOnLocation(Control.MousePosition);

			// Notify about new entry entering (it is different).
			if (_currentEntry != null)
			{
				FireEntryEvent(EntryEventType.Enter);

				_currentEntry.GetButton(Control.MousePosition, out _currentButton);

				if (_currentButton != EntryButtonType.Unknown)
				{
					FireButtonEvent(EntryButtonEventType.Enter);
				}
			}
		}

		protected override void Disposing()
		{
			MouseHook.Instance.Dispose();
		}

		void OnMouseDown(object sender, MouseEventArgs e)
		{
			if (_currentEntry != null)
			{
				if (_currentButton != EntryButtonType.Unknown && e.Button == MouseButtons.Left)
				{
					_pressedButton = _currentButton;
					_entryOfPressedByutton = _currentEntry;
					FireButtonPressedEvent(e.Button);
				}

				// A second down for the same mouse button before its up is logged and ignored,
				// which keeps the first press record.
				if (_pressedMice.ContainsKey(e.Button))
				{
					Logging.Error(GetType(), "'{0}' is already pressed.", e.Button);
					return;
				}

				// Presses outside every entry are never recorded, so releasing them raises no
				// click.
				_pressedMice.Add(e.Button, new PressedMouseDescriptor
				{
					AbsoluteLocation = e.Location,
					EntryButtonType = _currentButton,
					EntryDescriptor = _currentEntry
				});
			}
		}

		void OnMouseUp(object sender, MouseEventArgs e)
		{
			// Because we use click to move window, we will never receive the message about left (!) mouse click releasing.
			// So we have to detect it here.
			if (e.Button == MouseButtons.Left && _moving)
			{
				// The release ends the drag and raises no click.
				FireMovingStopped();
				_pressedMice.Remove(MouseButtons.Left);
				_moving = false;
				return;
			}

			// The release of any mouse button clears the held entry button, not just a left
			// release.
			if (_pressedButton != EntryButtonType.Unknown)
			{
				_pressedButton = EntryButtonType.Unknown;
				_entryOfPressedByutton = null;
			}

			if (_pressedMice.ContainsKey(e.Button))
			{
				// A click needs the release to happen over the same entry as the press. If the
				// press was on a button, EntryButtonClicked fires only when the cursor is still
				// over that button type. If the press was on the bare entry, EntryClicked fires.
				// If the press was on a button and the release lands elsewhere in the entry,
				// nothing fires.
				if (_pressedMice[e.Button].EntryDescriptor == _currentEntry)
				{
					// We do check the button as well. If user in real life pressed both mouse keys - we fire the entry event.
					if (_pressedMice[e.Button].EntryButtonType != EntryButtonType.Unknown)
					{
						if (_pressedMice[e.Button].EntryButtonType == _currentButton)
						{
							FireButtonClickedEvent(e.Button);
						}
					}
					else
					{
						FireEntryClickedEvent(e.Button);
					}
				}

				// The record is dropped whether or not a click fired.
				_pressedMice.Remove(e.Button);
			}
		}

		void OnMouseMove(object sender, MouseEventArgs e)
		{
			// Check if we are moving.
			if (_pressedMice.ContainsKey(MouseButtons.Left)
				&& _pressedMice[MouseButtons.Left].EntryButtonType == EntryButtonType.Unknown)
			{
				// A drag starts only once the cursor leaves a 2-pixel box around the press on
				// either axis. Pressed at (100,100), a move to (102,101) does nothing, while a
				// move to (103,100) fires MovingStarted and then Moving. Once moving, every move
				// fires Moving, even a move back inside the box.
				if (!_moving
					&& Math.Abs(_pressedMice[MouseButtons.Left].AbsoluteLocation.X - e.Location.X) <= 2
					&& Math.Abs(_pressedMice[MouseButtons.Left].AbsoluteLocation.Y - e.Location.Y) <= 2)
				{
					// Not moving yet.
				}
				else
				{
					if (!_moving)
					{
						FireMovingStarted();
						_moving = true;
					}

					// Returning here skips hover tracking, so no entry or button enter or leave
					// events fire during a drag.
					FireMovingEvent(_pressedMice[MouseButtons.Left].AbsoluteLocation, e.Location);
					return;
				}
			}

			// Obtain entry descriptor at a mouse location, wherever it is?
			var entryDescriptor = _displayManager.GetEntryDescriptorOnLocation(e.Location);

			// Nothing under the mouse.
			if (entryDescriptor == null)
			{
				// prev: mouse over a button
				if (_currentButton != EntryButtonType.Unknown)
				{
					FireButtonEvent(EntryButtonEventType.Leave);
				}

				// prev: mouse over a window
				if (_currentEntry != null)
				{
					FireEntryEvent(EntryEventType.Leave);
				}

				// These are reset only after the Leave events, since those events report the entry
				// and button being left.
				_currentButton = EntryButtonType.Unknown;
				_currentEntry = null;

				return;
			}

			// Mouse is over a different window or switched from nothing under a pointer to a window.
			if (entryDescriptor != _currentEntry)
			{
				if (_currentEntry != null)
				{
					if (_currentButton != EntryButtonType.Unknown)
					{
						FireButtonEvent(EntryButtonEventType.Leave);
					}

					FireEntryEvent(EntryEventType.Leave);
				}

				// The entry is switched before Enter so that the event reports the new entry.
				// GetButton then sets _currentButton through its out argument, and its return
				// value decides whether a button Enter fires.
				_currentEntry = entryDescriptor;
				FireEntryEvent(EntryEventType.Enter);

				if (entryDescriptor.GetButton(e.Location, out _currentButton))
				{
					// And maybe there is a new button in a new entry under mouse right now.
					FireButtonEvent(EntryButtonEventType.Enter);
				}
			}
			else
			{
				EntryButtonType currentButtonLocal;

				entryDescriptor.GetButton(e.Location, out currentButtonLocal);

				// Within the same entry, moving straight from one button to another fires Leave
				// for the old and then Enter for the new. Leaving a button for the bare entry
				// fires only Leave, reaching a button from the bare entry fires only Enter, and
				// staying on the same button fires nothing.
				if (_currentButton != EntryButtonType.Unknown
					&& _currentButton != currentButtonLocal
					&& currentButtonLocal != EntryButtonType.Unknown)
				{
					FireButtonEvent(EntryButtonEventType.Leave);
					_currentButton = currentButtonLocal;
					FireButtonEvent(EntryButtonEventType.Enter);
				}
				else if (_currentButton != EntryButtonType.Unknown && currentButtonLocal == EntryButtonType.Unknown)
				{
					FireButtonEvent(EntryButtonEventType.Leave);
					_currentButton = EntryButtonType.Unknown;
				}
				else if (_currentButton == EntryButtonType.Unknown && currentButtonLocal != EntryButtonType.Unknown)
				{
					_currentButton = currentButtonLocal;
					FireButtonEvent(EntryButtonEventType.Enter);
				}
			}
		}

		void OnMouseWheel(object sender, MouseEventArgs e)
		{
			// The wheel is forwarded only over an entry and only when no mouse button is recorded
			// as pressed.
			if (_currentEntry != null && _pressedMice.Count == 0)
			{
				FireEntryMouseWheel();
			}
		}

		#region Event firing

		void FireEntryEvent(EntryEventType eventType)
		{
			if (EntryEvent != null)
			{
				EntryEvent(this, new EntryEventArgs
				{
					EntryDescriptor = _currentEntry,
					EventType = eventType
				});
			}
		}

		void FireEntryMouseWheel()
		{
			if (EntryMouseWheel != null)
			{
				EntryMouseWheel(this, new EntryEventArgs
				{
					EntryDescriptor = _currentEntry,
					EventType = EntryEventType.None
				});
			}
		}

		void FireEntryClickedEvent(MouseButtons mouseButtons)
		{
			if (EntryClicked != null)
			{
				EntryClicked(this, new EntryClickedEventArgs { EntryDescriptor = _currentEntry, MouseButtons = mouseButtons });
			}
		}

		void FireButtonEvent(EntryButtonEventType eventType)
		{
			// While an entry button is held, events for any other button or entry are dropped. For
			// example, after a press on button A, moving onto button B sends A's Leave but
			// suppresses B's Enter; moving back onto A sends A's Enter with Pressed set to true.
			if (_pressedButton != EntryButtonType.Unknown
				&& (_pressedButton != _currentButton || _entryOfPressedByutton != _currentEntry))
			{
				return;
			}

			if (EntryButtonEvent != null)
			{
				var args = new EntryButtonEventArgs
				{
					EntryDescriptor = _currentEntry,
					ButtonType = _currentButton,
					EventType = eventType,
					Pressed = _pressedButton != EntryButtonType.Unknown
				};

				EntryButtonEvent(this, args);
			}
		}

		void FireButtonClickedEvent(MouseButtons mouseButtons)
		{
			if (EntryButtonClicked != null)
			{
				EntryButtonClicked(this, new EntryButtonClickedEventArgs
				{
					EntryDescriptor = _currentEntry,
					ButtonType = _currentButton,
					MouseButtons = mouseButtons
				});
			}
		}

		void FireButtonPressedEvent(MouseButtons mouseButtons)
		{
			if (EntryButtonPressed != null)
			{
				EntryButtonPressed(this, new EntryButtonPressedEventArgs
				{
					EntryDescriptor = _currentEntry,
					ButtonType = _currentButton,
					MouseButtons = mouseButtons
				});
			}
		}

		void FireMovingEvent(Point originalLocation, Point currentLocation)
		{
			if (Moving != null)
			{
				// StartLocation stays the press point for the whole drag, so the distance between
				// the two points runs from the press, not from the previous move.
				Moving(this, new MovingEventArgs
				{
					CurrentLocation = currentLocation,
					StartLocation = originalLocation
				});
			}
		}

		void FireMovingStarted()
		{
			if (MovingStarted != null)
			{
				// Reports whichever entry is current when the threshold is crossed, since hover
				// tracking runs normally until then.
				MovingStarted(this, new MovingStartedEventArgs
				{
					EntryDescriptor = _currentEntry
				});
			}
		}

		void FireMovingStopped()
		{
			if (MovingStopped != null)
			{
				MovingStopped(this, EventArgs.Empty);
			}
		}

		#endregion
	}
}
