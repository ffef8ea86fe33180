/*
 * Marker exception with no message or payload; only its type matters.
 */
using System;

namespace Vallalor.Babel.Workflow.Operation.Exceptions
{
    public class InvalidStorageLocationException : Exception
    {
        public InvalidStorageLocationException()
        {
        }
    }
}
