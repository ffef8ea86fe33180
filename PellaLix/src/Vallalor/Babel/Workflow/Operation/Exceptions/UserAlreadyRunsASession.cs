/*
 * Internal exception that passes only its message to the base Exception class.
 */
using System;

namespace Vallalor.Babel.Workflow.Operation.Exceptions
{
    class UserAlreadyRunsASession : Exception
    {

        public UserAlreadyRunsASession(String message) : base(message)
        {
        }
    }
}
