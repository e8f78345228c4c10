/*
 * Carries the title and body text for a requested balloon tooltip.
 */
using System;

namespace TeachMe.Application.Events
{
    public class BaloonTooltipRequestEventArgs : EventArgs
    {
        public string Title { get; set; }
        public string Text { get; set; }
    }
}
