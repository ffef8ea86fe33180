/*
 * Exception that only passes its message to the base Exception class.
 */
using System;

namespace Vallalor.Babel.Workflow.Operation.Exceptions
{
    public class ContainerLockedException : Exception
    {
        public ContainerLockedException(string message) : base(message)
        {
        }
    }
}
