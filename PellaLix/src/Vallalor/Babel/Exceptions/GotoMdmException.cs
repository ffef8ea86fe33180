/*
 * Marker exception with no message or data; handlers react to its type.
 */
using System;


namespace Vallalor.Babel.Exceptions
{
    public class GotoMdmException : Exception
    {
        public GotoMdmException()
        { }
    }
}
