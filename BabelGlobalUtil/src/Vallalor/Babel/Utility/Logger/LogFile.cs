using System;
using System.IO;

namespace Vallalor.Babel.Utility.Logger
{
    /// <summary>
    /// Writes to a rotating set of files named log, log.1, log.2 and so on, up to CountLogFiles
    /// files.
    /// </summary>
    public class LogFile
    {
        private string logFileName;
        private StreamWriter streamWriter;
        private int countLogFiles = 1;
        /// <summary>
        /// Default 1048576 bytes is 1 MiB, overridden by the setter.
        /// </summary>
        private long logFileSize = 1048576; /*optional 1024kB */

        public static LogFile instance = new LogFile();

        public LogFile()
        {
        }

        internal string LogFileName
        {
            set { logFileName = value; }
        }

        internal int CountLogFiles
        {
            set { countLogFiles = value; }
        }

        internal long LogFileSize
        {
            set { logFileSize = value; }
        }

        /// <summary>
        /// Returns the current writer while its file is under the size limit, otherwise opens or
        /// rotates a file. Returns null on any failure after reporting to the fallback file.
        /// </summary>
        public virtual StreamWriter GetLogFileStreamWriter()
        {
            try
            {
                FileStream fileStream = null;

                if (streamWriter != null && streamWriter.BaseStream.Length < logFileSize)
                {
                    //Just use existing StreamWriter while the file is below the size limit
                    return streamWriter;
                }

                if (streamWriter != null)
                {
                    // Need to create new StreamWriter
                    streamWriter.Flush();
                    streamWriter.Close(); //This also closes FileStream
                    streamWriter = null;
                }

                // Scans from the highest index down so the newest existing file is continued.
                for (int idx = countLogFiles - 1; idx >= 0; idx--) // iterate over log files in reverse - log is log, log.1, log.2 etc
                {
                    string idxString = idx == 0 ? string.Empty : "." + idx.ToString();

                    if (File.Exists(logFileName + idxString))
                    {
                        fileStream = File.Open(logFileName + idxString, System.IO.FileMode.Append, System.IO.FileAccess.Write);
                        if (fileStream.Length >= logFileSize) // then file is too large
                        {
                            fileStream.Close(); // close and apply rotation
                            // All files full: drop the plain log file, shift each .N down to .N-1,
                            // and reopen the highest index fresh.
                            if (idx == countLogFiles - 1) // then we've reached the most historic log. Delete it.
                            {
                                File.Delete(logFileName);
                                for (int jdx = 1; jdx < countLogFiles; jdx++)
                                {
                                    File.Move(logFileName + "." + jdx.ToString(), logFileName + (jdx == 1 ? string.Empty : "." + (jdx - 1).ToString()));
                                }
                                fileStream = File.Open(logFileName + idxString, System.IO.FileMode.Append, System.IO.FileAccess.Write);
                                streamWriter = new StreamWriter(fileStream);
                                return streamWriter;
                            }
                            else
                            {
                                // Otherwise the next higher index is opened as a new empty file.
                                idx++;
                                fileStream = File.Open(logFileName + "." + idx.ToString(), System.IO.FileMode.Append, System.IO.FileAccess.Write);
                                streamWriter = new StreamWriter(fileStream); // and return open log that is empty
                                return streamWriter;
                            }
                        }
                        else
                        {
                            streamWriter = new StreamWriter(fileStream); // log is under x kB so return index.
                            return streamWriter;
                        }
                    }
                }
                // Reached here so no file exists, create new and return it.
                fileStream = File.Open(logFileName, System.IO.FileMode.Append, System.IO.FileAccess.Write);
                streamWriter = new StreamWriter(fileStream);
                return streamWriter;
            }
            catch (Exception ex)
            {
                LogManager.LogFallbackError("Failed to get StreamWriter: " + ex.StackTrace);
                return null;
            }
        }

        internal void Close()
        {
            if (streamWriter != null)
            {
                streamWriter.Flush();
                streamWriter.Close(); //This also closes FileStream
                streamWriter = null;
            }
        }
    }
}
