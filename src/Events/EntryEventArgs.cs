/*
 * Event data pairing an entry with the kind of event that occurred.
 */
using System;

namespace TeachMe.Application.Events {
    public class EntryEventArgs : EventArgs {
        public EntryDescriptor EntryDescriptor { get; set; }

        public EntryEventType EventType { get; set; }
    }
}
