/*
 * Exception keeping the time string it was given, readable through Time for reporting.
 */
using System;

namespace Vallalor.Babel.Exceptions
{
    public class WrongTimeFormatException : Exception
    {
        private string time;

        public WrongTimeFormatException(string time)
        {
            this.time = time;
        }

        public string Time
        {
            get { return this.time; }
        }
    }
}
