using System;

namespace Vallalor.Babel.Workflow.Operation.Exceptions
{
    /// <summary>
    /// If no container entity in Babel
    /// </summary>
    public class NoContainerFoundException : Exception
    {
        /// <summary>
        /// Carries no message or data; handlers rely on the exception type alone.
        /// </summary>
        public NoContainerFoundException()
        {
        }
    }
}
