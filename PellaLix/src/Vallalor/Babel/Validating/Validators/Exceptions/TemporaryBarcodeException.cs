/*
 * Marker exception with no message or data; only its type sets it apart.
 */
using System;

namespace Vallalor.Babel.Validating.Validators.Exceptions
{
    public class TemporaryBarcodeException : Exception
    {
        public TemporaryBarcodeException()
            : base()
        {
        }
    }
}
