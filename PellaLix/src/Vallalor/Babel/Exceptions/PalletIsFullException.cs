/*
 * Internal marker exception, since the class has no access modifier, carrying no data.
 */
namespace Vallalor.Babel.Exceptions
{
    class PalletIsFullException : System.Exception
    {
        public PalletIsFullException()
        {

        }
    }
}
