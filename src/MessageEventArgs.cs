/*
 * Carries a Windows Forms message as the payload of an event.
 */
using System;
using System.Windows.Forms;

namespace TeachMe.Application {
    internal class MessageEventArgs : EventArgs  {
        public Message Message { get; set; }
    }
}
