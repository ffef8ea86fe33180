/*
 * Turns each log call into one or more text lines and hands them to MessageQueue, filtering on the
 * static LogManager.mode at every call. Each public level method checks the mode and then calls
 * the private Write. Write stamps the time, pads the level and flattens newlines. For exceptions
 * it adds the type and message, plus one STACKTRACE line per frame. Because mode is read on each
 * call, the value set by CreateLogger applies to every call after it.
 */
using Vallalor.Babel.Interface;
using System;

namespace Vallalor.Babel.Utility.Logger
{
    /// <summary>
    /// Filters by the global log mode; Error is always written. Lines are only queued, the writer
    /// thread persists them.
    /// </summary>
    public class Logger : ILogger
    {
        private LogManager logManager;


        internal Logger(LogManager logManager)
        {
            this.logManager = logManager;
        }

        public void Persistence(string message)
        {
            // Persistence is the narrowest level: it is written only when the mode is exactly
            // Persistence.
            if (LogManager.mode == LogMode.Persistence)
            {
                Write("PERSISTENCE", message);
            }
        }

        public void Persistence(string message, Exception ex)
        {
            if (LogManager.mode == LogMode.Persistence)
            {
                Write("PERSISTENCE", message, ex);
            }
        }

        /// <summary>
        /// string.Format runs only after the mode check passes, so disabled levels skip formatting.
        /// A format string whose placeholders do not match the arguments throws FormatException to
        /// the caller.
        /// </summary>
        public void PersistenceFormat(string format, params object[] list)
        {
            if (LogManager.mode == LogMode.Persistence)
            {
                Write("PERSISTENCE", string.Format(format, list));
            }
        }

        public void Debug(string message)
        {
            // Debug passes in Persistence and Debug modes, so Persistence mode emits every level.
            if (LogManager.mode == LogMode.Persistence || LogManager.mode == LogMode.Debug)
            {
                Write("DEBUG", message);
            }
        }

        public void Debug(string message, Exception ex)
        {
            if (LogManager.mode == LogMode.Persistence || LogManager.mode == LogMode.Debug)
            {
                Write("DEBUG", message, ex);
            }
        }

        public void DebugFormat(string format, params object[] list)
        {
            if (LogManager.mode == LogMode.Persistence || LogManager.mode == LogMode.Debug)
            {
                Write("DEBUG", string.Format(format, list));
            }
        }

        public void Warn(string message)
        {
            // Warn accepts the same four modes as Info, so in Warn mode Info lines are written
            // too, and any other mode value drops both.
            if (LogManager.mode == LogMode.Persistence || LogManager.mode == LogMode.Debug || LogManager.mode == LogMode.Info || LogManager.mode == LogMode.Warn)
            {
                Write("WARN", message);
            }
        }

        public void Warn(string message, Exception ex)
        {
            if (LogManager.mode == LogMode.Persistence || LogManager.mode == LogMode.Debug || LogManager.mode == LogMode.Info || LogManager.mode == LogMode.Warn)
            {
                Write("WARN", message, ex);
            }
        }

        public void WarnFormat(string format, params object[] list)
        {
            if (LogManager.mode == LogMode.Persistence || LogManager.mode == LogMode.Debug || LogManager.mode == LogMode.Info || LogManager.mode == LogMode.Warn)
            {
                Write("WARN", string.Format(format, list));
            }
        }

        public void Info(string message)
        {
            // Info is written in every mode except a mode not listed here.
            if (LogManager.mode == LogMode.Persistence || LogManager.mode == LogMode.Debug || LogManager.mode == LogMode.Info || LogManager.mode == LogMode.Warn)
            {
                Write("INFO", message);
            }
        }

        /// <summary>
        /// The fixed text "Exception" stands in as the message, giving date | INFO | Exception |
        /// type | message.
        /// </summary>
        public void Info(Exception ex)
        {
            if (LogManager.mode == LogMode.Persistence || LogManager.mode == LogMode.Debug || LogManager.mode == LogMode.Info || LogManager.mode == LogMode.Warn)
            {
                Write("INFO", "Exception", ex);
            }
        }

        public void Info(string message, Exception ex)
        {
            if (LogManager.mode == LogMode.Persistence || LogManager.mode == LogMode.Debug || LogManager.mode == LogMode.Info || LogManager.mode == LogMode.Warn)
            {
                Write("INFO", message, ex);
            }
        }

        public void InfoFormat(string format, params object[] list)
        {
            if (LogManager.mode == LogMode.Persistence || LogManager.mode == LogMode.Debug || LogManager.mode == LogMode.Info || LogManager.mode == LogMode.Warn)
            {
                Write("INFO", string.Format(format, list));
            }
        }

        /// <summary>
        /// Error has no mode check and is queued in every mode, including modes that drop Info and
        /// Warn.
        /// </summary>
        public void Error(string message)
        {
            Write("ERROR", message);
        }

        public void Error(Exception ex)
        {
            Write("ERROR", "Exception", ex);
        }

        public void Error(string message, Exception ex)
        {
            Write("ERROR", message, ex);
        }

        public void ErrorFormat(string format, params object[] list)
        {
            Write("ERROR", string.Format(format, list));
        }

        /// <summary>
        /// Line layout: "date | LEVEL padded to 10 | message", with exception type and message
        /// appended when present.
        /// </summary>
        private void Write(string level, string message, System.Exception? ex = null)
        {
            // The time is taken once, so the header and all of its STACKTRACE lines carry the same
            // timestamp.
            var date = DateTime.Now.ToString("yyyy-MM-dd HH:mm:ss.fff");
            // A null message becomes empty so the Replace chain cannot throw. Environment.NewLine
            // is replaced first, so on Windows a \r\n pair becomes one space rather than two.
            message = message != null ? message : string.Empty;
            // Newlines are flattened so each entry stays one line; stack traces get one STACKTRACE
            // line per frame instead.
            message = message.Replace(Environment.NewLine, " ").Replace("\n", " ").Replace("\r", " ");
            if (ex == null)
            {
                // {1,-10} left-aligns the level in ten characters: WARN gets six trailing spaces
                // and STACKTRACE fills all ten, so the message column lines up.
                MessageQueue.Enqueue(string.Format("{0} | {1,-10} | {2}", date, level, message));
            }
            else
            {
                // GetType().ToString() gives the full type name, such as
                // System.InvalidOperationException.
                var exceptionName = ex.GetType().ToString();
                var exceptionMessage = ex.Message != null ? ex.Message : string.Empty;
                exceptionMessage = exceptionMessage.Replace(Environment.NewLine, " ").Replace("\n", " ").Replace("\r", " ");
                // A null stack trace, as on an exception that was never thrown, becomes empty and
                // skips the per-frame lines.
                var exceptionStackTrace = ex.StackTrace != null ? ex.StackTrace : string.Empty;
                MessageQueue.Enqueue(string.Format("{0} | {1,-10} | {2} | {3} | {4}", date, level, message, exceptionName, exceptionMessage));
                if (!string.IsNullOrWhiteSpace(exceptionStackTrace))
                {
                    // The trace is split on Environment.NewLine rather than flattened, so a
                    // three-frame trace adds three STACKTRACE lines after the header.
                    var stackTraceLines = exceptionStackTrace.Split(Environment.NewLine);
                    foreach (var stackTraceLine in stackTraceLines)
                    {
                        MessageQueue.Enqueue(string.Format("{0} | {1,-10} | {2}", date, "STACKTRACE", stackTraceLine));
                    }
                }
            }
        }
    }
}
