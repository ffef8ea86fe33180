/*
 * Installs a downloaded APK by handing it to the system package installer, and supplies the
 * Android versions of the base updater's file-system hooks. InstallUpdate first queues an
 * information dialog, then starts an install intent whose data URI form depends on the API level.
 * The other overrides open permissions across a directory tree, report that no path is under
 * OneDrive, and rename a directory aside so it can be removed later, swallowing per-item failures
 * instead of throwing.
 */
using Android.Content;
using Android.OS;
using Vallalor.Babel.BO.Model;
using Vallalor.Babel.BO.Persistence;
using Vallalor.Babel.Config;
using Vallalor.Babel.Dialog;
using Vallalor.Babel.Interface;
using Vallalor.Babel.Navigation;
using Vallalor.Babel.Update;
using Vallalor.Babel.Util;
using Java.IO;
using Environment = Android.OS.Environment;
using AndroidUri = Android.Net.Uri;
using BabelGlobalInterface;
using BabelGlobalInterface.Interface;
using BabelGlobalInterface.Resource;
using PellaLix.Update;
using Vallalor.Babel.Util.Attribute;
using AndroidX.Core.Content;

namespace Vallalor.Babel.Platforms.Android.Update
{
    /// <summary>
    /// Handles updating the Android application by processing and installing the update file.
    /// </summary>
    public class AndroidUpdater : AUpdater
    {
        /// <summary>
        /// FileProvider.GetUriForFile looks this authority up among the app's registered providers;
        /// it is the package name plus ".fileprovider", so a package p gives "p.fileprovider".
        /// </summary>
        private string authority = $"{global::Android.App.Application.Context.PackageName}.fileprovider";

        /// <summary>
        /// Initializes a new instance of the <see cref="AndroidUpdater"/> class.
        /// </summary>
        /// <param name="config">Configuration settings for the updater.</param>
        /// <param name="log">Logging service for diagnostics.</param>
        /// <param name="connection">Database connection for persistent storage operations.</param>
        /// <param name="manager">Resource manager for localized messages.</param>
        /// <param name="dialog">Dialog service for displaying UI messages.</param>
        /// <param name="pathUtil">Utility for handling file paths.</param>
        /// <param name="navigator">Service for app navigation operations.</param>
        /// <param name="requestFactory">Factory for creating web requests.</param>
        [Inject]
        public AndroidUpdater(IBabelConfig config, ILoggingService log, IPersistenceConnection connection,
                              IBabelResourceManager manager, IDialogService dialog, IPathUtil pathUtil,
                              INavigator navigator, IWebRequestFactory requestFactory)
            : base(config, log, connection, manager, dialog, pathUtil, navigator, requestFactory)
        {
        }

        /// <summary>
        /// The dialog is awaited before the intent is built, so the message is queued first; any
        /// exception from the dialog, URI creation or activity start is logged and not rethrown.
        /// </summary>
        protected override async void InstallUpdate(FileInfo file)
        {
            try
            {
                if (file == null || !file.Exists)
                {
                    log.Debug(this, "The update file does not exist or is null.");
                    return;
                }
                var message = manager.GetString("APP_INSTALLATION");
                await dialog.QueueDialog(IDialogService.DialogType.Message,
                                         message: message,
                                         image: "icon_pda_update.png");

                var contentType = "application/vnd.android.package-archive";
                var installIntent = new Intent(Intent.ActionInstallPackage);

                if (OperatingSystem.IsAndroid())
                {
                    var javaFile = new Java.IO.File(file.FullName);
                    if (OperatingSystem.IsAndroidVersionAtLeast(24))
                    {
                        var contentUri = FileProvider.GetUriForFile(global::Android.App.Application.Context, authority, javaFile);
                        installIntent.SetDataAndType(contentUri, contentType);
                        installIntent.SetFlags(ActivityFlags.GrantReadUriPermission | ActivityFlags.GrantWriteUriPermission | ActivityFlags.NewTask);
                    }
                    else
                    {
                        installIntent.SetDataAndType(AndroidUri.Parse($"file://{javaFile.AbsolutePath}"), contentType);
                        installIntent.SetFlags(ActivityFlags.NewTask);
                    }

                    // NewTask is set in both branches because the activity is started from the
                    // application context, which has no task of its own.
                    global::Android.App.Application.Context.StartActivity(installIntent);
                }
                else
                {
                    log.Debug(this, "InstallUpdate is only supported on Android.");
                }
            }
            catch (Exception ex)
            {
                log.Error(this, "An error occurred while installing the update.", ex);
            }
        }

        /// <summary>
        /// Android-specific recursive hook.
        /// Makes the root directory and all files and directories below it
        /// readable, writable and executable for everyone.
        /// </summary>
        protected override void PlatformClearAttributesRecursive(string root)
        {
            // Null, blank or missing roots are ignored. An explicit stack replaces recursion, so
            // deep trees cannot exhaust the call stack; the last subdirectory pushed is visited
            // first.
            if (string.IsNullOrWhiteSpace(root) || !Directory.Exists(root))
                return;

            var stack = new Stack<string>();
            stack.Push(root);

            while (stack.Count > 0)
            {
                var current = stack.Pop();

                // Open up the directory permissions
                try
                {
                    var jfile = new Java.IO.File(current);
                    // The false argument turns off owner-only, so read, write and execute go to
                    // all users; the directory is opened before its entries are listed.
                    jfile.SetReadable(true, false);
                    jfile.SetWritable(true, false);
                    jfile.SetExecutable(true, false);
                }
                catch
                {
                    /* ignore */
                }

                // Files
                var files = Array.Empty<string>();
                // A directory that cannot be listed adds no files or subdirectories, and the walk
                // continues with the next stacked entry.
                try { files = Directory.GetFiles(current); } catch { /* ignore */ }
                foreach (var f in files)
                {
                    try
                    {
                        var jFile = new Java.IO.File(f);
                        jFile.SetReadable(true, false);
                        jFile.SetWritable(true, false);
                        jFile.SetExecutable(true, false);
                    }
                    catch
                    { /* ignore locked files */ }
                }

                // Subdirectories
                var subDirs = Array.Empty<string>();
                try { subDirs = Directory.GetDirectories(current); } catch { }
                foreach (var d in subDirs)
                    stack.Push(d);
            }
        }

        /// <summary>
        /// Android does not support OneDrive placeholders.
        /// Always returns false.
        /// </summary>
        protected override bool PlatformIsUnderOneDrive(string path)
        {
            return false;
        }

        protected override void PlatformTryMoveToPendingDelete(string path)
        {
            try
            {
                // Trimming a trailing separator puts the suffix on the directory name itself: a
                // path ending in "cache/" becomes "cache.pending_delete_" plus 14 digits of UTC
                // time to the second. Two calls within one second target the same name, and that
                // Move failure is ignored like any other.
                var moveTarget = path.TrimEnd(Path.DirectorySeparatorChar) + $".pending_delete_{DateTime.UtcNow:yyyyMMddHHmmss}";
                System.IO.Directory.Move(path, moveTarget);
            }
            catch (Exception)
            {
            }
        }
    }
}
