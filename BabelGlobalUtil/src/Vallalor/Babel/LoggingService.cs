/*
 * Writes debug and error entries through the static LogManager, prefixing each message with the
 * managed thread id, the caller's type name, and the calling member and line, each padded or cut
 * to a fixed width so the columns line up. The constructor and every log call create the logger
 * from the two IPathUtil paths, but only while LogManager reports it is not initialized, so all
 * instances share one logger.
 */
using System;
using System.Runtime.CompilerServices;
using Vallalor.Babel.Util;
using Vallalor.Babel.Utility.Logger;

namespace Vallalor.Babel
{
    public class LoggingService : ILoggingService
    {
        private readonly string filePathLog;
        private readonly string logFallbackFilePath;

        private readonly LogMode mode = LogMode.Debug;
        /// <summary>
        /// Equals 20 × 1024 × 1024 bytes. It is passed with logFileCount to
        /// LogManager.CreateLogger, and only takes effect for the instance that creates the logger.
        /// </summary>
        private readonly long logFileSize = 20971520;
        private readonly int logFileCount = 3;

        private const int ThreadIdWidth = 5;
        private const int ClassNameWidth = 30;
        private const int MethodWidth = 28;

        [Inject]
        public LoggingService(IPathUtil pathUtil)
        {
            filePathLog = pathUtil.GetLogFilePath();
            logFallbackFilePath = pathUtil.GetLogFallbackFilePath();
            EnsureLoggerInitialized();
        }

        /// <summary>
        /// Method that make sure that the logger is initialized.
        /// </summary>
        private void EnsureLoggerInitialized()
        {
            if (!LogManager.IsInitialized)
            {
                LogManager.CreateLogger(filePathLog, logFallbackFilePath, mode, logFileSize, logFileCount);
            }
        }

        /// <summary>
        /// The compiler fills in memberName and line at the call site, so callers pass only the
        /// instance and the text. For a constructor, memberName arrives as ".ctor".
        /// </summary>
        public void Debug(object callerInstance, string message, Exception? exception = null, [CallerMemberName] string memberName = "", [CallerLineNumber] int line = default)
        {
            EnsureLoggerInitialized();

            var formattedMessage = FormatLogMessage(callerInstance, memberName, line, message);
            LogManager.GetLogger().Debug(formattedMessage, exception);
        }

        public void Error(object callerInstance, string message, Exception exception, [CallerMemberName] string memberName = "", [CallerLineNumber] int line = default)
        {
            EnsureLoggerInitialized();

            var formattedMessage = FormatLogMessage(callerInstance, memberName, line, message);
            LogManager.GetLogger().Error(formattedMessage, exception);
        }

        private static string FormatLogMessage(object callerInstance, string memberName, int line, string message)
        {
            var threadId = Environment.CurrentManagedThreadId;
            var className = TruncateOrPad(callerInstance?.GetType()?.Name ?? "Unknown", ClassNameWidth);
            var method = NormalizeMethodName(memberName);
            var methodAndLine = TruncateOrPad($"{method}:{line}", MethodWidth);

            return $"[{threadId.ToString().PadLeft(ThreadIdWidth)}] {className} | {methodAndLine} | {NormalizeMessage(message)}";        }

        private static string TruncateOrPad(string value, int width)
        {
            // A value longer than width keeps width - 1 characters plus an ellipsis, so the result
            // is always exactly width characters long. A 35-character class name therefore becomes
            // its first 29 characters and "…".
            if (value.Length > width)
            {
                return value.Substring(0, width - 1) + "…"; // Ellipsis for readability
            }
            return value.PadRight(width);
        }

        private static string NormalizeMethodName(string memberName)
        {
            if (string.IsNullOrEmpty(memberName))
            {
                return "Unknown";
            }

            // Strips leading dots, so ".ctor" is logged as "ctor".
            return memberName.TrimStart('.');
        }

        private static string NormalizeMessage(string message)
        {
            // Null or blank text logs as empty. Otherwise, outer whitespace and every trailing
            // period are removed, so "Done... " becomes "Done".
            if (string.IsNullOrWhiteSpace(message))
            {
                return string.Empty;
            }

            // Trim whitespace and remove any trailing period
            return message.Trim().TrimEnd('.');
        }

        public void LogFallbackError(string message)
        {
            LogManager.LogFallbackError(message);
        }

        public static void Shutdown()
        {
            LogManager.Shutdown();
        }
    }
}
