/*
 * Marker exception with no data or message; callers react to its type.
 */
namespace Vallalor.Babel.Exceptions
{
    public class ContainerAlreadyPickedException : System.Exception
    {
        public ContainerAlreadyPickedException() { }
    }
}
