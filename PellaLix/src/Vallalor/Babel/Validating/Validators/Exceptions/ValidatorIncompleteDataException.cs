/*
 * Exception type that carries only the message passed to its constructor, adding nothing else.
 */
using System;
using Vallalor.Babel.BO;

namespace Vallalor.Babel.Validating.Validators.Exceptions
{
    public class ValidatorIncompleteDataException : Exception
    {
        public ValidatorIncompleteDataException(String message)
            : base(message)
        {
        }
    }
}
