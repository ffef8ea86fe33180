/*
 * Payload-free exception; catchers recognise it by its type alone.
 */
using System;

namespace Vallalor.Babel.Workflow.Operation.Exceptions
{
    public class IncompleteCylinderScannedException : Exception
    {
        public IncompleteCylinderScannedException()
        {
        }
    }
}
