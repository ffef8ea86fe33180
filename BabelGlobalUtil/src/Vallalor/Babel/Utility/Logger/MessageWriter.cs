using Vallalor.Babel.Utility.Logger;

namespace Vallalor.Babel.Utility.Logger;

/// <summary>
/// Singleton to write log messages from a dedicated thread.
/// </summary>
public class MessageWriter 
{
    /// <summary>
    /// static MessageWriter instance
    /// </summary>
    private static MessageWriter? instance;

    /// <summary>
    /// Object to use for thread synchronization
    /// </summary>
    private readonly object syncRoot;

    /// <summary>
    /// Flag to stop MessageWriter thread
    /// </summary>
    private volatile bool active;

    /// <summary>
    /// MessageWriter completed signal
    /// </summary>
    private readonly ManualResetEvent complete;

    /// <summary>
    /// Throws if read before Start has created the instance; Run sets this only after the final
    /// drain, so waiting on it blocks until queued messages are written.
    /// </summary>
    internal static ManualResetEvent Complete => instance!.complete;

    /// <summary>
    /// Messages that could not be logged
    /// </summary>
    private readonly List<string> missedMessages = [];

    /// <summary>
    /// Limit for unwritten log entries
    /// </summary>
    public const int MaxQueueSize = 20;

    /// <summary>
    /// MessageWriter constructor
    /// </summary>
    private MessageWriter()
    {
        syncRoot = new();
        active = true;
        complete = new(false);
        // The thread starts inside the constructor, so Run may already be writing before Start
        // returns and before the instance field is assigned.
        new Thread(Run) { Priority = ThreadPriority.Highest }.Start();
    }

    /// <summary>
    /// Create instance of MessageWriter
    /// </summary>
    /// <param name="fileInfo">File path and logfile name</param>
    /// <param name="mode">Severity threshold</param>
    /// <param name="logFileSize">Max size of log file</param>
    /// <param name="logFileCount">Maximum number of log files</param>
    public static void Start(string fileInfo, LogMode mode, long logFileSize, int logFileCount)
    {
        // Holding instanceLock makes concurrent Start calls create at most one instance and one
        // writer thread; later calls are ignored whatever arguments they pass.
        lock (instanceLock)
        {
            try
            {
                if (instance is null)
                {
                    var pathName = string.Empty;
                        try
                        {
                            // A path without a backslash makes LastIndexOf return -1 and Substring
                            // throw, which drops through to the forward-slash form.
                            pathName = fileInfo.Substring(0, fileInfo.LastIndexOf(@"\"));
                        }
                        catch
                        {
                            // If neither separator is present this also throws, and the outer
                            // catch reports the failure without creating an instance.
                            pathName = fileInfo[..fileInfo.LastIndexOf(@"/")];
                        }
                        if (!System.IO.Directory.Exists(pathName))
                        {
                            System.IO.Directory.CreateDirectory(pathName);
                        }
                    // LogFile must be configured before the instance is created, because the new
                    // thread writes its start message immediately.
                    LogFile.instance.LogFileName = fileInfo;
                    LogFile.instance.CountLogFiles = logFileCount;
                    LogFile.instance.LogFileSize = logFileSize;
                    instance = new();
                }
            }
            catch (Exception ex)
            {
                LogManager.LogFallbackError("Failed to start MessageWriter: " + ex.Message);
            }
        }
    }

    /// <summary>
    /// Lock object for creating and stopping the instance
    /// </summary>
    private static readonly object instanceLock = new();

    /// <summary>
    /// Stop the MessageWriter object
    /// </summary>
    public static void Shutdown()
    {
        lock (instanceLock)
        {
            // The active check makes repeated Shutdown calls enqueue the shutdown message only
            // once.
            if (instance is not null && instance.active)
            {
                instance.active = false;
                // Enqueuing after clearing the flag wakes the waiting thread so it can leave its
                // loop and drain the rest.
                MessageQueue.Enqueue($"{DateTime.Now}:     Shutdown logger");
            }
        }
    }

    /// <summary>
    /// Main function called by Thread
    /// </summary>
    protected void Run()
    {
        try
        {
            Write($"{DateTime.Now}:     Starting MessageWriter thread");
            // The constructor starts the thread at highest priority; it drops to lowest for
            // routine logging and returns to highest for the final drain.
            Thread.CurrentThread.Priority = ThreadPriority.Lowest;
            while (active)
            {
                // Blocks until a message arrives, so the active flag is only checked again after
                // some enqueue.
                MessageQueue.MessageInQueue.WaitOne();
                while (MessageQueue.ContainsMessage)
                {
                    string? message = MessageQueue.Dequeue();
                    if (message is not null)
                    {
                        Write(message);
                    }
                }
                // The file is closed after every batch rather than held open between waits.
                LogFile.instance.Close();
            }
            Thread.CurrentThread.Priority = ThreadPriority.Highest;
            // Drains messages enqueued after active was cleared so nothing queued before shutdown
            // is lost.
            while (MessageQueue.ContainsMessage)
            {
                string? message = MessageQueue.Dequeue();
                if (message is not null)
                {
                    Write(message);
                }
            }
            Write($"{DateTime.Now}:     Stopping MessageWriter thread");
            LogFile.instance.Close();
            complete.Set();
        }
        catch (Exception ex)
        {
            // An exception here skips complete.Set, so anything waiting on Complete is never
            // released.
            LogManager.LogFallbackError("Error in MessageWriter.Run: " + ex.StackTrace);
        }
    }

    /// <summary>
    /// Internal routine to write a log message
    /// </summary>
    /// <param name="message">Message to be logged</param>
    private void Write(string message)
    {
        lock (syncRoot)
        {
            try
            {
                // Once MaxQueueSize (20) messages are held back, this message and all held ones go
                // to the fallback log and the list is emptied; for example the 21st message
                // flushes 21 entries.
                if (missedMessages.Count >= MaxQueueSize)
                {
                    WriteLogFallbackMessage(message);
                    return;
                }
                StreamWriter? writer = LogFile.instance.GetLogFileStreamWriter();
                if (writer is null)
                {
                    // With no writer available the message is held back, to be written ahead of
                    // the next message that finds a file.
                    missedMessages.Add(message);
                    return;
                }
                
                if (missedMessages.Count > 0)
                {
                    // Held-back messages are written first so the file keeps chronological order.
                    WriteMissedMessages(writer);
                }
                writer.WriteLine(message);
                writer.Flush();
            }
            catch (Exception ex)
            {
                LogManager.LogFallbackError("Failed to write message: " + ex.StackTrace);
            }
        }
    }

    /// <summary>
    /// Passes a log message and the missed messages to the fallback error log.
    /// </summary>
    /// <param name="message">The message to be logged.</param>
    private void WriteLogFallbackMessage(string message)
    {
        missedMessages.Add(message);
        LogManager.LogFallbackError(missedMessages);
        missedMessages.Clear();                
    }

    /// <summary>
    /// Writes the missed messages to the specified stream writer.
    /// </summary>
    /// <param name="writer">The stream writer to write the missed messages to.</param>
    private void WriteMissedMessages(StreamWriter writer)
    {
        try
        {
            foreach (string missedMessage in missedMessages)
            {
                writer.WriteLine(missedMessage);
            }
            // Runs only if every line was written; after a failure the list is kept and retried on
            // the next write.
            missedMessages.Clear();
        }
        catch (Exception ex)
        {
            LogManager.LogFallbackError("Failed to write missed messages: " + ex.StackTrace);
        }
    }
}
