/*
 * Exception that is either empty or wraps an inner exception together with a message.
 */
using System;

namespace Vallalor.Babel.Exceptions
{
    public class UpdateException : Exception
    {
        public UpdateException() : base() { }
        public UpdateException(string message, Exception innerException) : base(message, innerException) { }
    }
}
