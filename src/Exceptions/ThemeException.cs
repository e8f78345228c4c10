/*
 * Theme error type, built from a message alone or from a message and the exception that caused it.
 */
using System;

namespace TeachMe.Application.Exceptions
{
    public class ThemeException : Exception
    {
        public ThemeException(string message) : base(message)
        {
        }

        public ThemeException(string message, Exception innerException) : base(message, innerException)
        {
        }
    }
}
