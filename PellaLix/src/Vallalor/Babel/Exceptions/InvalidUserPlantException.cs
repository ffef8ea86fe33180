/*
 * Internal marker exception, visible only inside this assembly, with no data.
 */
namespace Vallalor.Babel.Exceptions
{
    internal class InvalidUserPlantException : System.Exception
    {
        public InvalidUserPlantException() { }
    }
}
