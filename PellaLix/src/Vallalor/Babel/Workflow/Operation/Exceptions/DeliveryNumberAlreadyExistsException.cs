/*
 * Marker exception without message or payload, caught by its type alone.
 */
using System;

namespace Vallalor.Babel.Workflow.Operation.Exceptions
{
    public class DeliveryNumberAlreadyExistsException : Exception
    {
        public DeliveryNumberAlreadyExistsException()
        {
        }
    }
}
