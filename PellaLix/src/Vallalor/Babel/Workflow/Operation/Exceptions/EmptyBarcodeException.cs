/*
 * Payload-free marker exception; handlers distinguish it solely by its type.
 */
using System;

namespace Vallalor.Babel.Workflow.Operation.Exceptions
{
    public class EmptyBarcodeException : Exception
    {
        public EmptyBarcodeException()
        {
        }
    }
}
