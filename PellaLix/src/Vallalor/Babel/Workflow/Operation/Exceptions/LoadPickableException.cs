/*
 * Marker exception carrying no message or data, recognised by type.
 */
using System;

namespace Vallalor.Babel.Workflow.Operation.Exceptions
{
    public class LoadPickableException : Exception
    {
        public LoadPickableException()
        {
        }
    }
}
