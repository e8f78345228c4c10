/*
 * Event data for a mouse click on an entry, with the mouse buttons involved.
 */
using System;
using System.Windows.Forms;

namespace TeachMe.Application.Events {
    public class EntryClickedEventArgs : EventArgs {
        public EntryDescriptor EntryDescriptor { get; set; }
        public MouseButtons MouseButtons { get; set; }
    }
}
