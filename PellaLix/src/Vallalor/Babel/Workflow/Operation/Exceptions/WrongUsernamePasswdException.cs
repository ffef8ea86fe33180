/*
 * Marker exception with neither message nor data, identified by type.
 */
using System;

namespace Vallalor.Babel.Workflow.Operation.Exceptions
{
    public class WrongUsernamePasswdException : Exception
    {
        public WrongUsernamePasswdException()
        {
        }
    }
}
