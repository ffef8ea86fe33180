/*
 * Marker exception carrying no message or data; only its type matters.
 */
using System;

namespace Vallalor.Babel.Workflow.Operation.Exceptions
{
    public class DeliveryNumberNotFoundException : Exception
    {
        public DeliveryNumberNotFoundException()
        {
        }
    }
}
