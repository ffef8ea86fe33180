/*
 * Signals that an operation stopped its action; it may carry a message.
 */
using System;

namespace Vallalor.Babel.Workflow.Operation.Exceptions
{
    public class ActionAbortedException : Exception
    {
        public ActionAbortedException() {}
        public ActionAbortedException(String message) : base(message) {}
    }
}
