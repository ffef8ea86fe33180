/*
 * Marker exception with neither message nor data; only its type signals.
 */
using System;

namespace Vallalor.Babel.Workflow.Operation.Exceptions
{
    public class EmptyPasswdException : Exception
    {
        public EmptyPasswdException()
        {
        }
    }
}
