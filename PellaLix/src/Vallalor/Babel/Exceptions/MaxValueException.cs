/*
 * Exception that keeps the decimal value it was given, readable through Value by the handler.
 */
using System;

namespace Vallalor.Babel.Exceptions
{
    public class MaxValueException : Exception
    {
        private decimal value;

        public MaxValueException(decimal value)
        {
            this.value = value;
        }

        public decimal Value
        {
            get { return this.value; }
        }
    }
}
