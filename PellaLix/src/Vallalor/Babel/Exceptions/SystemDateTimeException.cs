/*
 * Exception carrying the DateTime it was given; the value is set only by the constructor.
 */
using System;

namespace Vallalor.Babel.Exceptions
{
    public class SystemDateTimeException : System.Exception
    {
        public DateTime Date { get; private set; }

        public SystemDateTimeException(DateTime date)
        {
            this.Date = date;
        }
    }
}
