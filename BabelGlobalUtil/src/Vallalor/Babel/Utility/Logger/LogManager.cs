/*
 * Holds process-wide logger state behind one lock. CreateLogger records the mode and fallback
 * path, starts MessageWriter with the file settings, then queues a startup banner through the
 * shared Logger. Every level check in Logger reads the static mode set here. Shutdown stops
 * MessageWriter and waits on its Complete handle before clearing the flag, so CreateLogger must
 * run first and Shutdown last. Errors that cannot be queued are appended to the fallback file, or
 * written to stderr if that also fails.
 */
using System;
using System.IO;
using Vallalor.Babel.Interface;
using System.Collections.Generic;

namespace Vallalor.Babel.Utility.Logger
{
    /// <summary>
    /// Static process-wide logger state guarded by syncRoot.
    /// </summary>
    public class LogManager
    {
        /// <summary>
        /// One lock shared by CreateLogger, the lazy creation in Instance and GetLogger.
        /// </summary>
        internal static readonly object syncRoot = new object();
        static LogManager instance;

        private static bool isInitialized = false;

        public static bool IsInitialized => isInitialized;

        /// <summary>
        /// fileInfo, logFileSize and logFileCount go unchanged to MessageWriter.Start. After a
        /// successful call, later calls do nothing, even with other settings, until Shutdown clears
        /// the flag.
        /// </summary>
        public static void CreateLogger(string fileInfo, string logFallbackFilePath, LogMode mode, long logFileSize, int logFileCount)
        {
            lock (syncRoot)
            {
                try
                {
                    // Guards against double start when several services race to initialize.
                    if (!LogManager.isInitialized)
                    {
                        LogManager.mode = mode;
                        fallbackLogFilePath = logFallbackFilePath;
                        MessageWriter.Start(fileInfo, mode, logFileSize, logFileCount);

                        var logger = LogManager.GetLogger();
                        logger.Info("");
                        logger.Info("");
                        logger.Info("#############################################################");
                        logger.Info($"Starting logger at: {DateTime.Now}");
                        logger.Info($"Log mode: {mode}");
                        logger.Info("#############################################################");
                        logger.Info("");
                        logger.Info("");

                        // Set only after the banner is queued; a failure leaves it false so the
                        // next call retries.
                        isInitialized = true;
                    }
                }
                catch (Exception ex)
                {
                    // Only the stack trace is recorded, not the exception message, and the
                    // exception does not reach the caller.
                    LogFallbackError("Failed to create logger: " + ex.StackTrace);
                }
            }
        }

        public static LogManager Instance
        {
            get
            {
                // Double-checked creation: the outer test skips the lock once the instance exists,
                // and the inner one stops two threads that both saw null from each creating one.
                if (instance == null)
                {
                    lock (syncRoot)
                    {
                        if (instance == null)
                        {
                            instance = new LogManager();
                        }
                    }
                }
                return instance;
            }
        }

        internal static LogMode mode;
        private ILogger log;
        private static string fallbackLogFilePath;

        public LogManager()
        {
        }

        /// <summary>
        /// The Logger is built once and cached on the singleton, so all callers share one object.
        /// </summary>
        public static ILogger GetLogger()
        {
            lock (syncRoot)
            {
                if (Instance.log == null)
                {
                    Instance.log = new Logger(Instance);
                }
                return instance.log;
            }
        }

        /// <summary>
        /// Blocks until the writer signals completion, so queued lines are flushed before
        /// returning.
        /// </summary>
        public static void Shutdown()
        {
            // WaitOne has no timeout, so this returns only after MessageWriter sets Complete.
            if (IsInitialized)
            {
                MessageWriter.Shutdown();
                MessageWriter.Complete.WaitOne();
                isInitialized = false;
            }
        }

        public static void LogError(string message)
        {
            // Before CreateLogger succeeds, or after Shutdown, the message goes straight to the
            // fallback file instead of the queue.
            if (LogManager.isInitialized)
            {
                try
                {
                    GetLogger().Error(message);
                }
                catch (Exception ex)
                {
                    LogFallbackError("Failed to log error: " + ex.StackTrace);
                }
            }
            else
            {
                LogFallbackError(message);
            }
        }

        /// <summary>
        /// Appends directly with a timestamp, bypassing the queue; if even this fails the message
        /// goes to stderr.
        /// </summary>
        public static void LogFallbackError(string message)
        {
            try
            {
                // The file is opened in append mode and disposed for each message. Until
                // CreateLogger sets fallbackLogFilePath it is null, so the constructor throws and
                // the message lands on stderr.
                using (StreamWriter sw = new StreamWriter(fallbackLogFilePath, true))
                {
                    sw.WriteLine($"{DateTime.Now}: {message}");
                }
            }
            catch (Exception ex)
            {
                Console.Error.WriteLine($"{DateTime.Now}: {message}");
                Console.Error.WriteLine("Failed to write to fallback log file: " + ex.StackTrace);
            }
        }

        /// <summary>
        /// Each message goes through the single-message overload, so each one gets its own
        /// timestamp and its own file open.
        /// </summary>
        public static void LogFallbackError(List<string> missedMessages)
        {
            foreach (var message in missedMessages)
            {
                LogFallbackError(message);
            }
        }
    }
}
