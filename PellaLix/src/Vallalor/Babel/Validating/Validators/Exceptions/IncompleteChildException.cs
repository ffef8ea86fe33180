/*
 * Exception that carries the cylinder validators still holding errors. BundleValidator and
 * PalletValidator add to its list and throw it only when the list is non-empty.
 */
using System;
using System.Collections.Generic;

namespace Vallalor.Babel.Validating.Validators.Exceptions
{
    public class IncompleteChildException : Exception
    {
        List<CylinderValidator> validators;
        public IncompleteChildException()
            : base()
        {
            validators = new List<CylinderValidator>();
        }

        /// <summary>
        /// Returns the same list instance on each call, so callers add to it directly.
        /// </summary>
        public List<CylinderValidator> Validators
        {
            get
            {
                return validators;
            }
        }
    }
}
