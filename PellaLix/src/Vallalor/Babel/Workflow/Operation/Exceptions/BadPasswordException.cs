/*
 * Exception type with no message; it offers only a parameterless constructor.
 */
using System;

namespace Vallalor.Babel.Workflow.Operation.Exceptions
{
    public class BadPasswordException : Exception
    {
        public BadPasswordException() {}
    }
}
