/*
 * Marker exception with no message or data; only its type sets it apart.
 */
using System;

namespace Vallalor.Babel.Validating.Validators.Exceptions
{
    public class BundledCylinderScannedException : Exception
    {
        public BundledCylinderScannedException()
            : base()
        {
        }
    }
}
