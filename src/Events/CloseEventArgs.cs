/*
 * Lets handlers decide whether a close may proceed; they must opt in.
 */
using System;

namespace TeachMe.Application.Events
{
    public class CloseEventArgs : EventArgs
    {
        public CloseEventArgs()
        {
            // Closing is refused unless a handler sets CanClose to true.
            CanClose = false;
        }

        public bool CanClose { get; set; }
    }
}
