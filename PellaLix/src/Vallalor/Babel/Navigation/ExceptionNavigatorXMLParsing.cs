/*
 * Exception that wraps an inner exception with a message, passing both unchanged to Exception.
 */
using System;

namespace Vallalor.Babel.Navigation
{
    public class ExceptionNavigatorXMLParsing : Exception
    {
        public ExceptionNavigatorXMLParsing(string message, Exception innerException)
            : base(message, innerException)
        {
            
        }
    }
}
