/*
 * The message joins both texts in the form "message - Language: type".
 */
namespace Vallalor.Babel.Exceptions
{
    public class NotSupportedPrinterException : System.Exception
    {
        public NotSupportedPrinterException(string message, string type) : base(message + " - Language: " + type) { }
    }
}
