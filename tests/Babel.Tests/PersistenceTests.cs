/*
 * Opens the app's SQLite persistence in a throw-away folder, writes a last sync time stamp in a
 * transaction, shuts the connection down and opens a second connection on the same file to read
 * the row back. Both connections are built as the app's DI builds them, with a session manager, a
 * path util that roots every path in the temp folder, and a backup manager. A fresh database must
 * report no offline ticket and an online session, and the session must still be online after the
 * reopen. The folder is deleted in a finally block whether or not the assertions hold.
 */
using System.IO.Abstractions;
using PellaLix.Session.Util;
using Vallalor.Babel;
using Vallalor.Babel.BO;
using Vallalor.Babel.BO.Persistence;
using Vallalor.Babel.Persistence;
using Vallalor.Babel.Persistence.Persistence.Backup.Database;
using Vallalor.Babel.Util;
using Xunit;

namespace Babel.Tests
{
    public class PersistenceTests
    {
        /// <summary>
        /// Discards every log call, so the test writes no log output.
        /// </summary>
        private sealed class NoLog : ILoggingService
        {
            public void Debug(object callerInstance, string message, Exception exception = null, string memberName = "", int line = 0) { }
            public void Error(object callerInstance, string message, Exception exception, string memberName = "", int line = 0) { }
            public void LogFallbackError(string message) { }
        }

        /// <summary>
        /// Puts the database in a temp folder, laid out like the desktop path util (Data/Babel.db).
        /// </summary>
        private sealed class TempPathUtil : IPathUtil
        {
            /// <summary>
            /// Every path below is combined with this folder; the class itself creates nothing.
            /// </summary>
            private readonly string root;

            public TempPathUtil(string root)
            {
                this.root = root;
            }

            public string GetDbFolderPath() => Path.Combine(root, IPathUtil.DbFileFolder);
            public string GetDbFilePath() => Path.Combine(GetDbFolderPath(), IPathUtil.DbFileName);
            public string GetLogFilePath() => Path.Combine(root, IPathUtil.LogFileName);
            public string GetLogFallbackFilePath() => Path.Combine(root, IPathUtil.FallbackLogFileName);
            public string GetImageCylinderDirectory() => Path.Combine(root, IPathUtil.ImageCylinderFolder);
            public string GetUpdateDirectory() => Path.Combine(root, IPathUtil.UpdateFolder);
            public string GetESignFilePath(string eSignFolder) => Path.Combine(root, eSignFolder);
            /// <summary>
            /// Does nothing, so no file is moved during the test.
            /// </summary>
            public void FileMoveTo(FileInfo fileInfo, string target) { }
            public string GetUpdateFilePath() => Path.Combine(GetUpdateDirectory(), "update");
            public string GetUpdateFileNotInstallFlagPath() => Path.Combine(GetUpdateDirectory(), "_.txt");
            /// <summary>
            /// The device profile paths and the download directory are returned as null.
            /// </summary>
            public Task<string> GetUpdateZebraProfileDirectory() => Task.FromResult<string>(null);
            public Task<string> GetUpdateHoneywellProfilePath() => Task.FromResult<string>(null);
            public string GetDownloadDirectory() => null;
        }

        /// <summary>
        /// Opens the database the way the app's DI does: PersistenceConnection with a session manager,
        /// the path util and the database backup manager.
        /// </summary>
        private static PersistenceConnection Open(IPathUtil pathUtil, out ISessionManager sessionManager)
        {
            ILoggingService log = new NoLog();
            PersistenceConnection connection = null;
            // The session manager and the connection need each other. The Lazy wrappers defer the
            // lookup, and the lambda reads the local variable when it is first evaluated, so a
            // later evaluation sees the connection assigned on the next line.
            sessionManager = new SessionManager(new Lazy<ILoggingService>(() => log), new Lazy<IPersistenceConnection>(() => connection));
            connection = new PersistenceConnection(log, sessionManager, pathUtil, new DatabaseBackupManager(pathUtil, new FileSystem(), log));
            return connection;
        }

        [Fact]
        public void NewDatabaseIsOnlineAndKeepsLastSyncTimeStamp()
        {
            string root = Path.Combine(Path.GetTempPath(), "babel-db-" + Guid.NewGuid().ToString("N"));
            var pathUtil = new TempPathUtil(root);
            try
            {
                PersistenceConnection first = Open(pathUtil, out ISessionManager firstSessions);
                // Constructing the connection by itself creates the database file at the path
                // util's database path.
                Assert.True(File.Exists(pathUtil.GetDbFilePath()));
                Assert.False(first.CheckOfflineTicket());
                Assert.True(firstSessions.GetSession().BabelIsOnline);

                // StartUp comes first, and the update sits between StartTransaction and
                // CommitTransaction.
                first.StartUp();
                first.StartTransaction();
                first.UpdateLastSyncTimeStamp(new LastSyncTimeStamp { BuKrs = "0001", TimeStamp = "20240131081500" });
                first.CommitTransaction();
                // ShutDown waits until the queued statements are written, then closes the file.
                first.ShutDown();

                PersistenceConnection second = Open(pathUtil, out ISessionManager secondSessions);
                Assert.True(secondSessions.GetSession().BabelIsOnline);
                // The ? placeholder binds "0001", so only rows for that BuKrs are read.
                List<LastSyncTimeStamp> rows = second.SQLiteConnection.Query<LastSyncTimeStamp>("select * from LastSyncTimeStamp where BuKrs = ?", "0001");
                // The rows are read before the shutdown, so the file is closed before the finally
                // block deletes the folder.
                second.ShutDown();

                // Assert.Single fails on zero or several rows, so a duplicate write for the same
                // BuKrs would also fail the test.
                LastSyncTimeStamp row = Assert.Single(rows);
                Assert.Equal("20240131081500", row.TimeStamp);
            }
            finally
            {
                // The recursive delete removes the database and everything else under the root.
                if (Directory.Exists(root))
                {
                    Directory.Delete(root, true);
                }
            }
        }
    }
}
