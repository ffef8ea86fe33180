/*
 * Message-only exception that CylinderValidator throws when the container it validates is not a
 * Cylinder.
 */
using System;

namespace Vallalor.Babel.Validating.Validators.Exceptions
{
    public class ValidatorException : Exception
    {
        public ValidatorException(string message)
            : base(message)
        {
        }
    }
}
