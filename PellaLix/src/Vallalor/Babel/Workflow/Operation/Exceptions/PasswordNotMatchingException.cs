/*
 * Marker exception with no message or payload, caught by type alone.
 */
using System;

namespace Vallalor.Babel.Workflow.Operation.Exceptions
{
    public class PasswordNotMatchingException : Exception
    {
        public PasswordNotMatchingException()
        {
        }
    }
}
