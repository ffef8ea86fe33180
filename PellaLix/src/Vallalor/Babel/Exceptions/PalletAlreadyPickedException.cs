/*
 * Marker exception with no data; handlers react to its type alone.
 */
namespace Vallalor.Babel.Exceptions
{
    public class PalletAlreadyPickedException : System.Exception
    {
        public PalletAlreadyPickedException() { }
    }
}
