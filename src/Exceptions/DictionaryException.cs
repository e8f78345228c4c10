/*
 * Dictionary error type; EntriesEditorForm catches it to report a failed create or save and keep
 * the form open.
 */
using System;

namespace TeachMe.Application.Exceptions
{
    public class DictionaryException : Exception
    {
        public DictionaryException(string message) : base(message)
        {
        }

        public DictionaryException(string message, Exception innerException) : base(message, innerException)
        {
        }
    }
}
