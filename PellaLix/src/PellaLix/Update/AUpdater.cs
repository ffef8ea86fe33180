/*
 * Downloads an update package over HTTPS, passes it to a platform-specific installer and then
 * removes the local database folder. Subclasses supply the install step and the file-system hooks.
 * RunUpdate is the entry point: it checks for a not-install flag and calls
 * DownloadAndProcessUpdateFileAsync to stream the package to the update file path. Only if that
 * returns true and the file exists does it run InstallUpdate, reset the force-update setting and
 * call DeleteDatabaseAfterUpdate. Failures that reach RunUpdate are logged, shown in a blocking
 * error dialog and rethrown wrapped by one of the Handle methods. CleanUp deletes the downloaded
 * file separately, and ExitApplication delegates to the navigator.
 */
using System;
using System.IO;
using System.Net;
using System.Net.Security;
using System.Net.Sockets;
using System.Security.Cryptography.X509Certificates;
using System.Threading.Tasks;
using Vallalor.Babel.Util;
using Vallalor.Babel.Exceptions;
using Vallalor.Babel.Session;
using Vallalor.Babel.Update;
using Vallalor.Babel.BO.Persistence;
using BabelGlobalInterface.Interface;
using BabelGlobalInterface;
using System.Threading;

namespace PellaLix.Update
{
    public abstract class AUpdater : IUpdater
    {
        // Fields injected via the constructor
        protected readonly Vallalor.Babel.Config.IBabelConfig config;
        protected readonly Vallalor.Babel.ILoggingService log;
        protected readonly IPersistenceConnection connection;
        protected readonly Vallalor.Babel.Interface.IBabelResourceManager manager;
        protected readonly BabelGlobalInterface.Interface.IDialogService dialog;
        protected readonly IPathUtil pathUtil;
        protected readonly BabelGlobalInterface.Interface.INavigator navigator;

        /// <summary>
        /// Produces the request object for the download; it must expose settable Method, redirect,
        /// content type, credentials and certificate callback, plus an awaitable GetResponseAsync.
        /// </summary>
        private readonly IWebRequestFactory requestFactory;


        // Constants
        private const int ProgressUpdateIntervalPercent = 5;
        private const int MOVEFILE_DELAY_UNTIL_REBOOT = 4;
        /// <summary>
        /// Version value sent to the server instead of the configured one when an update is forced.
        /// </summary>
        protected const string version0 = "V0";


        // --- Platform Hooks (to keep platform-specific logic in subclasses) ---
        protected abstract void PlatformClearAttributesRecursive(string root);
        /// <summary>
        /// Only adds a debug note in DeleteDatabaseAfterUpdate; its result does not change how
        /// deletion proceeds.
        /// </summary>
        protected abstract bool PlatformIsUnderOneDrive(string path);
        protected abstract void PlatformTryMoveToPendingDelete(string path);
        /// <summary>
        /// Receives the package only after RunUpdate has confirmed the file exists. If it throws,
        /// the force-update flag stays set, the database folder is kept, and the exception goes to
        /// RunUpdate's handlers.
        /// </summary>
        protected abstract void InstallUpdate(FileInfo updateFile);



        // --- Constructor ---
        protected AUpdater(
            Vallalor.Babel.Config.IBabelConfig config,
            Vallalor.Babel.ILoggingService log,
            IPersistenceConnection connection,
            Vallalor.Babel.Interface.IBabelResourceManager manager,
            BabelGlobalInterface.Interface.IDialogService dialog,
            IPathUtil pathUtil,
            INavigator navigator,
            IWebRequestFactory requestFactory)
        {
            this.config = config;
            this.log = log;
            this.connection = connection;
            this.manager = manager;
            this.dialog = dialog;
            this.pathUtil = pathUtil;
            this.navigator = navigator;
            this.requestFactory = requestFactory;
        }



        // --- The Main Public Method ---
        public async Task<bool> RunUpdate(bool forceUpdate)
        {
            // Returns true when the not-install flag exists or after a completed install. Returns
            // false when the download helper reports failure or the file is missing. Each
            // exception caught below is rethrown by a Handle method, so none of them ends as
            // false.
            try
            {
                string updateFilePath = this.pathUtil.GetUpdateFilePath();
                var notInstallFlagPath = this.pathUtil.GetUpdateFileNotInstallFlagPath();
                // The mere presence of the flag file skips download and install and still reports
                // success.
                if (new FileInfo(notInstallFlagPath).Exists == true)
                {
                    this.log.Debug(this, "Skipping installation because a not-install flag was found.");
                    return true;
                }
                // With forceUpdate true the server is asked with "V0" instead of config.Version.
                string version = forceUpdate == false ? this.config.Version : version0;
                // The helper catches every exception itself and returns false, so download and
                // network errors arrive here as a false result rather than in the handlers below.
                if (await this.DownloadAndProcessUpdateFileAsync(this.config.UpdateUrl, this.config.UpdateComponent, version, updateFilePath))
                {
                    FileInfo updateFile = new FileInfo(updateFilePath);
                    if (updateFile.Exists == true)
                    {
                        // Install comes first; the force flag is reset and the database removed
                        // only after InstallUpdate returns without throwing.
                        this.InstallUpdate(updateFile);
                        this.config.SetForceUpdate(false);
                        this.DeleteDatabaseAfterUpdate();
                        return true;
                    }
                }
            }
            catch (IOException ex)
            {
                // Each handler logs, shows a dialog and throws, so the wrapped exception leaves
                // RunUpdate and the final return false is not reached.
                HandleUpdateException(ex, "ERROR_UPDATE_IO", "Not enough free disk space.");
            }
            catch (UpdateException ex)
            {
                HandleUpdateException(ex, "ERROR_UPDATE_IO", "An update error occurred.");
            }
            catch (SocketException ex)
            {
                // Socket and web errors are both rethrown as WebException by
                // HandleConnectionException.
                HandleConnectionException(ex, "ERROR_UPDATE_SOCKET", "Connection interrupted.");
            }
            catch (WebException ex)
            {
                HandleConnectionException(ex, "ERROR_UPDATE_WEB", "Connection error (e.g., hostname cannot be resolved).");
            }
            catch (Exception ex)
            {
                HandleGeneralException(ex, "ERROR_UPDATE", "An unexpected error occurred.");
            }

            // Reached when the download helper returned false or the update file is missing after
            // a successful download.
            return false;
        }

        /// <summary>
        /// Removes the whole database folder after an install. Every failure is logged and
        /// swallowed, so the update still counts as done.
        /// </summary>
        private void DeleteDatabaseAfterUpdate()
        {
            try
            {
                var dbPath = this.pathUtil.GetDbFolderPath();
                if (!Directory.Exists(dbPath)) { this.log.Debug(this, "No database directory found to delete."); return; }
                if (PlatformIsUnderOneDrive(dbPath)) { log.Debug(this, "DB folder is under OneDrive: " + dbPath + ". Sync locks may block deletion."); }


                this.log.Debug(this, "Delete database after update: Deleting database directory..");
                // The persistence connection is shut down first so it releases the database files;
                // a shutdown failure is only logged and deletion is still attempted.
                try { this.connection.ShutDown(); } catch (Exception ex) { log.Debug(this, "connection.ShutDown() failed: " + ex.Message); }
                // Clearing attributes first matters because Directory.Delete fails on read-only
                // entries.
                PlatformClearAttributesRecursive(dbPath);
                // Retry deletion up to 5 times
                for (int attempt = 1; attempt <= 5; attempt++)
                {
                    try
                    {
                        Directory.Delete(dbPath, recursive: true);
                        log.Debug(this, "Database directory deleted.");
                        return;
                    }
                    catch (UnauthorizedAccessException ex) when (attempt < 5)
                    {
                        // Errors on attempts 1 to 4 are logged and retried after the backoff
                        // sleep. The when filter lets an error on attempt 5 escape to the outer
                        // catch, where it is logged as an error.
                        log.Debug(this, $"Delete retry {attempt}/{MOVEFILE_DELAY_UNTIL_REBOOT} (Unauthorized): {ex.Message}");
                    }
                    catch (IOException ex) when (attempt < 5)
                    {
                        log.Debug(this, $"Delete retry {attempt}/{MOVEFILE_DELAY_UNTIL_REBOOT} (IO): {ex.Message}");
                    }
                    Thread.Sleep(200 * (int)Math.Pow(2, attempt - 1)); // 200,400,800,1600ms
                    PlatformClearAttributesRecursive(dbPath);          // re-clear before next try
                }
                PlatformTryMoveToPendingDelete(dbPath);
            }
            catch (Exception ex)
            {
                log.Error(this, "An error occurred during deleting of database directory.", ex);
                // Don't let a failed cleanup prevent the application from closing. Log and move on.
            }
        }

        /// <summary>
        /// Deletes the downloaded package if present and otherwise only logs; it is independent of
        /// RunUpdate, and errors never propagate.
        /// </summary>
        public void CleanUp()
        {
            try
            {

                string updateFilePath = this.pathUtil.GetUpdateFilePath();

                // Check if the file exists before trying to delete it.
                if (System.IO.File.Exists(updateFilePath))
                {
                    this.log.Debug(this, "Cleaning up: Deleting downloaded update file.");

                    // Delete the downloaded file.
                    System.IO.File.Delete(updateFilePath);
                }
                else
                {
                    this.log.Debug(this, "No update file found to clean up.");
                }
            }
            catch (Exception ex)
            {
                // Log the exception, but don't let a failed cleanup prevent the application from closing.
                log.Error(this, "An error occurred during cleanup.", ex);
            }
        }


        // --- Common Helper Methods (Implemented in the base class) ---
        private async Task<bool> DownloadAndProcessUpdateFileAsync(string url, string component, string version, string fileName)
        {
            // Returns true only after the whole body has been written to fileName. A non-OK
            // status, a text/plain response or any exception yields false; exceptions are logged
            // here rather than thrown.
            try
            {
                // For a forced update this builds url?COMPONENT=<component>&VERSION=V0.
                string fullUrl = $"{url}?COMPONENT={component}&VERSION={version}";
                this.log.Debug(this, "Starting update file download from: " + fullUrl);
                // Format string for progress messages; placeholder 0 receives the integer percent.
                string messageStringDowloadProgress = this.manager.GetString("DOWNLOAD_PROGRESS");

                var httpWebRequest = this.requestFactory.Create(fullUrl);
                httpWebRequest.Method = "GET";
                httpWebRequest.AllowAutoRedirect = true;
                httpWebRequest.ContentType = "application/octet-stream";

                // Accepts the server certificate only when validation reported no policy error at
                // all.
                httpWebRequest.ServerCertificateValidationCallback = new RemoteCertificateValidationCallback(
                    (object sender, X509Certificate cert, X509Chain chain, SslPolicyErrors sslPolicyErrors) =>
                    {
                        return sslPolicyErrors == SslPolicyErrors.None;
                    });

                // Add Basic authentication
                var applconfig = new ApplConfig();
                httpWebRequest.Credentials = applconfig.Credentials;
                using (HttpWebResponse response = await httpWebRequest.GetResponseAsync())
                {

                    this.log.Debug(this, $"Received response with status code: {response.StatusCode}");

                    // Any status other than 200 that reaches this point ends the download before a
                    // file is created.
                    if (response.StatusCode != HttpStatusCode.OK)
                    {
                        this.log.Debug(this, $"Failed to fetch the update file. HTTP Status Code: {response.StatusCode}");
                        return false;
                    }

                    // A text/plain body is treated as failure and nothing is written; a response
                    // without a content type is accepted.
                    if (response.ContentType != null && response.ContentType.StartsWith("text/plain", StringComparison.OrdinalIgnoreCase))
                    {
                        this.log.Debug(this, "Unexpected content type: " + response.ContentType);
                        return false;
                    }

                    long totalBytes = 0;
                    // A missing or unparsable Content-Length leaves totalBytes at 0, and the check
                    // inside the loop then disables progress reports.
                    if (!long.TryParse(response.Headers.Get("Content-Length"), out totalBytes))
                    {
                        this.log.Debug(this, "Could not determine content length. Progress will not be logged.");
                    }

                    using (Stream responseStream = response.GetResponseStream())
                    {
                        if (!Directory.Exists(config.UpdateDirectory))
                        {
                            Directory.CreateDirectory(config.UpdateDirectory);
                        }

                        this.log.Debug(this, "Writing update file...");
                        byte[] buffer = new byte[81920]; // 80 KB
                        long totalReadBytes = 0;
                        int lastLoggedPercent = 0;

                        // FileMode.Create truncates an existing file at this path, and
                        // FileShare.None keeps other openers out while writing.
                        using (FileStream fileStream = new FileStream(fileName, FileMode.Create, FileAccess.Write, FileShare.None))
                        {
                            int bytesRead;
                            while ((bytesRead = await responseStream.ReadAsync(buffer, 0, buffer.Length)) > 0)
                            {
                                await fileStream.WriteAsync(buffer, 0, bytesRead);
                                totalReadBytes += bytesRead;

                                if (totalBytes > 0)
                                {
                                    // The multiplication is done in long, e.g. 409600 of 1000000
                                    // bytes gives 40.
                                    int progressPercent = (int)((totalReadBytes * 100) / totalBytes);
                                    

                                    // Log only if significant increment occurred
                                    if (progressPercent / ProgressUpdateIntervalPercent > lastLoggedPercent / ProgressUpdateIntervalPercent)
                                    {
                                        // A report happens only when the percent enters a new 5%
                                        // band. If 7% was reported, 9% is skipped (both band 1)
                                        // and 10% (band 2) is reported. A single read that jumps
                                        // several bands still reports once.
                                        lastLoggedPercent = progressPercent;
                                        this.dialog.UpdateSpinnerMessage(string.Format(messageStringDowloadProgress, progressPercent));

                                    }
                                }
                            }
                        }

                        this.log.Debug(this, "Download complete. Total bytes written: " + totalReadBytes);
                        this.connection.DeleteBackup();  // Delete backup after successful download to avoid issues with database restore
                        
                        this.log.Debug(this, "Executing update file");
                        return true;
                    }
                }
            }
            catch (WebException ex)
            {
                this.log.Error(this, "A web error occurred while downloading the update file.", ex);
                // Error statuses come with an HttpWebResponse whose status code is logged as well.
                var response = ex.Response as HttpWebResponse;
                if (response != null)
                {
                    this.log.Debug(this, $"HTTP Status Code: {response.StatusCode}");
                }
            }
            catch (Exception ex)
            {
                this.log.Error(this, "An error occurred while downloading and processing the update file.", ex);
            }
            return false;
        }


        public void ExitApplication()
        {
            this.navigator.ExitApplication();
        }

        /// <summary>
        /// Logs the exception type and shows a localized dialog: ERROR_UPDATE text, blank lines,
        /// then the text for messageKey. It blocks until QueueDialog's task completes, then throws
        /// UpdateException with logMessage and the original as inner exception.
        /// </summary>
        protected void HandleUpdateException(Exception ex, string messageKey, string logMessage)
        {
            this.log.Error(this, $"UpdateUtil - {ex.GetType()}", ex);
            string msg = this.manager.GetString("ERROR_UPDATE") + "\n\n\n" + this.manager.GetString(messageKey);
            this.dialog.QueueDialog(IDialogService.DialogType.Error, null, msg).GetAwaiter().GetResult();
            throw new UpdateException(logMessage, ex);
        }

        /// <summary>
        /// Same flow as HandleUpdateException, but the thrown type is WebException, so callers see
        /// every connection failure as one.
        /// </summary>
        protected void HandleConnectionException(Exception ex, string messageKey, string logMessage)
        {
            this.log.Error(this, $"UpdateUtil - {ex.GetType()}", ex);
            string msg = this.manager.GetString("ERROR_UPDATE") + "\n\n\n" + this.manager.GetString(messageKey);
            this.dialog.QueueDialog(IDialogService.DialogType.Error, null, msg).GetAwaiter().GetResult();
            throw new WebException(logMessage, ex);
        }

        /// <summary>
        /// Same flow again, wrapping anything else in a plain Exception.
        /// </summary>
        protected void HandleGeneralException(Exception ex, string messageKey, string logMessage)
        {
            this.log.Error(this, $"UpdateUtil - {ex.GetType()}", ex);
            string msg = this.manager.GetString("ERROR_UPDATE") + "\n\n\n" + this.manager.GetString(messageKey);
            this.dialog.QueueDialog(IDialogService.DialogType.Error, null, msg).GetAwaiter().GetResult();
            throw new Exception(logMessage, ex);
        }
    }
}
