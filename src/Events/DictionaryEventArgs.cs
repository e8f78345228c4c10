/*
 * Event data carrying one dictionary from the Data namespace to handlers.
 */
using System;
using TeachMe.Application.Data;

namespace TeachMe.Application.Events
{
    public class DictionaryEventArgs : EventArgs
    {
        public Dictionary Dictionary { get; set; }
    }
}
