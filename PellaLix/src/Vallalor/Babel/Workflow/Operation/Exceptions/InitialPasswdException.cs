/*
 * Marker exception without message or data, caught by its type.
 */
using System;

namespace Vallalor.Babel.Workflow.Operation.Exceptions
{
    public class InitialPasswdException : Exception
    {
        public InitialPasswdException()
        {
        }
    }
}
