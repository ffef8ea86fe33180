/*
 * Exception whose message is passed unchanged to the base Exception.
 */
namespace Vallalor.Babel.Exceptions
{
    public class NoDeliveryCreatedException : System.Exception
    {
        public NoDeliveryCreatedException(string message) : base(message) { }
    }
}
