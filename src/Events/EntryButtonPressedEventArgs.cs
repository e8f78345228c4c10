/*
 * Event data for a press on an entry's button: which button, which entry, which mouse buttons.
 */
using System;
using System.Windows.Forms;

namespace TeachMe.Application.Events {
    public class EntryButtonPressedEventArgs : EventArgs {
        public EntryButtonType ButtonType { get; set; }
        public EntryDescriptor EntryDescriptor { get; set; }
        public MouseButtons MouseButtons { get; set; }
    }
}
