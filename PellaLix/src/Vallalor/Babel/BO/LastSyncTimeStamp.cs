/*
 * Holds a timestamp string and a BuKrs value as plain read-write properties with no checks or
 * conversion.
 */
using SapWas;

namespace Vallalor.Babel.BO
{
    public class LastSyncTimeStamp
    {
	    private string timeStamp;
        private string bukrs;

        public string BuKrs
        {
            get { return bukrs; }
            set { bukrs = value; }
        }

        public string TimeStamp
        {
            get { return timeStamp; }
            set { timeStamp = value; }
        }
    }
}
