/*
 * Exception keeping the date string it was given, readable through Date for reporting.
 */
namespace Vallalor.Babel.Exceptions
{
    public class WrongDateFormatException : System.Exception
    {
        private string date;

        public WrongDateFormatException(string date)
        {
            this.date = date;
        }

        public string Date
        {
            get { return this.date; }
        }
    }
}
