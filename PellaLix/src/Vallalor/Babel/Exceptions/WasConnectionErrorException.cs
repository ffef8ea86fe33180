/*
 * Exception with an optional message; without one, the base Exception supplies its default text.
 */
using System;

namespace Vallalor.Babel.Exceptions
{
    public class WasConnectionErrorException : Exception
    {
        public WasConnectionErrorException()
            : base()
        {

        }

        public WasConnectionErrorException(string message)
            : base(message)
        {
        }

    }
}
