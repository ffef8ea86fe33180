/*
 * Keeps a queue of background work processed, preferring the QueueService Android service and
 * falling back to an in-process task when the service cannot start. EnsureRunning does nothing
 * while QueueService reports itself running; otherwise it starts the service, and on any start
 * failure logs and launches one fallback loop that drains the queue.
 */
using System.Threading;
using Android.App;
using Android.Content;
using Autofac;
using BabelGlobalInterface.Interface;
using BabelGlobalUtil;
using BabelGlobalUtil.Util;
using Vallalor.Babel.Platforms.Android.Util;
using Application = Android.App.Application;

/// <summary>
/// Android implementation of the queue runner. Starts the foreground service or falls back to a background task.
/// </summary>
namespace Vallalor.Babel.Platforms.Android.Util
{
    public sealed class AndroidQueueRunner : IQueueRunner
    {
        private readonly Context ctx = Application.Context;
        private Task? fallbackTask;
        private ILoggingService? log;

        /// <summary>
        /// Ensures the foreground service is running, or falls back to background task if not allowed.
        /// </summary>
        public void EnsureRunning(IBackgroundTaskQueue queue)
        {
            if (QueueService.isRunning) return;

            var intent = new Intent(ctx, typeof(QueueService));
            try
            {
                // API 26 and later require StartForegroundService when the app may be in the
                // background; newer releases can still refuse with
                // ForegroundServiceStartNotAllowedException, handled below.
                if (OperatingSystem.IsAndroidVersionAtLeast(26))
                    ctx.StartForegroundService(intent);
                else
                    ctx.StartService(intent);
            }
            catch (global::Android.App.ForegroundServiceStartNotAllowedException)
            {
                // The logger is resolved from the container on the first failure and reused
                // afterwards.
                log ??= DIRegistration.Container.Resolve<ILoggingService>();
                log.Debug(this,
                          "Cannot start ForegroundService from background. Using fallback task.");
                StartFallbackQueueProcessor(queue);
            }
            catch (Exception ex)
            {
                log ??= DIRegistration.Container.Resolve<ILoggingService>();
                log.Error(this, "Failed to start QueueService", ex);
                StartFallbackQueueProcessor(queue);
            }
        }

        private void StartFallbackQueueProcessor(IBackgroundTaskQueue queue)
        {
            // While a fallback task is still running no second one starts, so two loops never
            // drain the same queue.
            if (fallbackTask != null && !fallbackTask.IsCompleted)
                return;

            fallbackTask = Task.Run(async () =>
            {
                var cts = new CancellationTokenSource();
                try
                {
                    // Only a false result from DequeueAndRunAsync or an exception ends the loop;
                    // this token source is never cancelled.
                    while (await queue.DequeueAndRunAsync(cts.Token).ConfigureAwait(false))
                    {
                        // Process all items in queue
                    }
                }
                catch (Exception ex)
                {
                    log?.Error(this, "Fallback queue processor error", ex);
                }
                finally
                {
                    cts.Dispose();
                }
            });
        }
    }
}
