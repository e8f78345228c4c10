/*
 * Carries the single character chosen in the symbol picker.
 */
using System;

namespace TeachMe.Application.Events
{
    public class SymbolEventArgs : EventArgs
    {
        public char Symbol { get; set; }
    }
}
