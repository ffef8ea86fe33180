/*
 * Exception that only passes its message to the base Exception class.
 */
using System;

namespace Vallalor.Babel.Workflow.Operation.Exceptions
{
    public class InvalidBarcodeException : Exception
    {
        public InvalidBarcodeException(string message) : base(message)
        {
        }
    }
}
