/*
 * Logging contract that takes the calling object with each message.
 */
namespace Vallalor.Babel
{
    using System.Runtime.CompilerServices;

    public interface ILoggingService
    {
        /// <summary>
        /// The compiler fills memberName and line at each call site unless the caller passes them.
        /// </summary>
        void Debug(object callerInstance, string message, Exception? exception = null, [CallerMemberName] string memberName = "", [CallerLineNumber] int line = 0);

        void Error(object callerInstance, string message, Exception exception, [CallerMemberName] string memberName = "", [CallerLineNumber] int line = 0);

        void LogFallbackError(string message);
    }
}
