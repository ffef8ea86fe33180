/*
 * Exception without message or payload; callers react to its type only.
 */
using System;

namespace Vallalor.Babel.Workflow.Operation.Exceptions
{
    public class EmptyDeliveryReasonException : Exception
    {
        public EmptyDeliveryReasonException()
        {
        }
    }
}
