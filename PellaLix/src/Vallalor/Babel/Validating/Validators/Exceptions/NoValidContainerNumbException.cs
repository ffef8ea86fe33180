/*
 * Exception type that carries only the message passed to its constructor.
 */
using System;

namespace Vallalor.Babel.Validating.Validators.Exceptions
{
    public class NoValidContainerNumbException : Exception
    {
        public NoValidContainerNumbException(string message)
            : base(message)
        {
        }
    }
}
