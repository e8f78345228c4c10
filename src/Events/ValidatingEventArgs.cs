/*
 * Event data carrying a settable Valid flag for validation events.
 */
using System;

namespace TeachMe.Application.Events
{
    public class ValidatingEventArgs : EventArgs
    {
        public bool Valid { get; set; }
    }
}
