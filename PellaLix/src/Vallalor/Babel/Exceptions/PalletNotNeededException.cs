/*
 * Marker exception with no message or data; its type is the signal.
 */
namespace Vallalor.Babel.Exceptions
{
    public class PalletNotNeededException : System.Exception
    {
        public PalletNotNeededException() { }
    }
}
