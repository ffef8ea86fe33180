/*
 * Exception that forwards only its message string to the base Exception.
 */
using System;

namespace Vallalor.Babel.Workflow.Operation.Exceptions
{
    public class InvalidCustomerNumberException : Exception
    {
        public InvalidCustomerNumberException(String message) : base(message)
        {
        }
    }
}
