/*
 * Marker exception with no message or extra fields, identified by type.
 */
using System;

namespace Vallalor.Babel.Workflow.Operation.Exceptions
{
    public class EmptyDeliveryNumberException : Exception
    {
        public EmptyDeliveryNumberException()
        {
        }
    }
}
