/*
 * Event data for a click on an entry button: which button, its entry, and the mouse buttons
 * involved.
 */
using System;
using System.Windows.Forms;
using TeachMe.Application.Configuration;

namespace TeachMe.Application.Events
{
    public class EntryButtonClickedEventArgs : EventArgs
    {
        public EntryButtonType ButtonType { get; set; }
        public EntryDescriptor EntryDescriptor { get; set; }
        public MouseButtons MouseButtons { get; set; }
    }
}
