/*
 * Carries status text for display.
 */
using System;

namespace TeachMe.Application.Events
{
    public class StatusUpdateEventArgs : EventArgs
    {
        public string StatusText { get; set; }
    }
}
