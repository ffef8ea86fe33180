/*
 * Marker exception with no message or payload; callers catch it by type.
 */
using System;

namespace Vallalor.Babel.Workflow.Operation.Exceptions
{
    public class BarcodeChangeFailedException : Exception
    {
        public BarcodeChangeFailedException()
        {
        }
    }
}
