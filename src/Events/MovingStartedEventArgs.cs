/*
 * Event data naming the entry whose moving has started.
 */
using System;

namespace TeachMe.Application.Events {
    public class MovingStartedEventArgs : EventArgs {
        public EntryDescriptor EntryDescriptor { get; set; }
    }
}
