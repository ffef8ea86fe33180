namespace Vallalor.Babel.Interface
{
    /// <summary>
    /// Persistence entries bypass the normal level filter; the others follow their named level.
    /// </summary>
    public interface ILogger
    {
        #region Persistence

        /// <summary>
        /// Always writes to the log, unless loggin to file is disabled or LogLevel is 'NONE'
        /// (used to log critical events)
        /// </summary>
        void Persistence(string message);

        /// <summary>
        /// Always writes to the log, unless loggin to file is disabled or LogLevel is 'NONE'
        /// (used to log critical events)
        /// </summary>
        void Persistence(string message, Exception ex);

        /// <summary>
        /// Always writes to the log, unless loggin to file is disabled or LogLevel is 'NONE'
        /// (used to log critical events)
        /// </summary>
        void PersistenceFormat(string format, params object[] list);

        #endregion Persistence

        #region Debug

        /// <summary>
        /// Debug through Error rise in severity; keep entries at the level whose filtering they
        /// should obey.
        /// </summary>
        void Debug(string message);

        void Debug(string message, Exception ex);

        /// <summary>
        /// The Format variants take a composite format string with its arguments, so a mismatched
        /// placeholder count fails when formatting.
        /// </summary>
        void DebugFormat(string format, params object[] list);

        #endregion Debug

        #region Info

        void Info(string message);

        /// <summary>
        /// Info and Error accept an exception alone, for entries where the exception is the whole
        /// message.
        /// </summary>
        void Info(Exception ex);

        void Info(string message, Exception ex);

        void InfoFormat(string format, params object[] list);

        #endregion Info

        #region Warn

        void Warn(string message);

        void Warn(string message, Exception ex);

        void WarnFormat(string format, params object[] list);

        #endregion Warn

        #region Error

        void Error(string message);

        void Error(Exception ex);

        void Error(string message, Exception ex);

        void ErrorFormat(string format, params object[] list);

        #endregion Error
    }
}
