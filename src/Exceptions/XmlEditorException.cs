/*
 * Internal exception type that carries a message and, optionally, the exception that caused it.
 */
#region Using Directives
using System;
#endregion
namespace TeachMe.Application.Exceptions {
    class XmlEditorException : Exception{
        /// <summary>
        /// Keeps the causing exception as InnerException.
        /// </summary>
        public XmlEditorException(string message, Exception innerException) : base(message, innerException) {
        }
        public XmlEditorException(string message) : base(message) {
        }
    }
}
