/*
 * Event data for an entry button event: the event type, the button, its entry and whether it is
 * pressed.
 */
using System;
using TeachMe.Application.Configuration;

namespace TeachMe.Application.Events
{
    public class EntryButtonEventArgs : EventArgs
    {
        public EntryButtonEventType EventType { get; set; }
        public EntryButtonType ButtonType { get; set; }
        public EntryDescriptor EntryDescriptor { get; set; }
        public bool Pressed { get; set; }
    }
}
