using BabelGlobalInterface.Interface;
using BabelGlobalUtil.Util;
#if WINDOWS
using Windows.ApplicationModel.ExtendedExecution.Foreground;
#endif

namespace Vallalor.Babel.Platforms.Windows.Util
{
    /// <summary>
    /// Runs the queue on a worker while holding an unconstrained extended-execution session, so the
    /// app keeps working when not in front.
    /// </summary>
    public class WindowsQueueRunner : IQueueRunner
    {
#if WINDOWS
        ExtendedExecutionForegroundSession session;
#endif
        bool running;

        public async void EnsureRunning(IBackgroundTaskQueue queue)
        {
            // Makes repeat calls no-ops while a loop is running; the flag is not locked, so calls
            // should come from one thread.
            if (running) return;

            running = true;

#if WINDOWS
            session ??= new ExtendedExecutionForegroundSession()
            {
                Reason = ExtendedExecutionForegroundReason.Unconstrained
            };

            // The request result is not checked; the queue runs whether or not the extension is
            // granted.
            var request = await session.RequestExtensionAsync();
#endif

            _ = Task.Run(async () =>
            {
                while (await queue.DequeueAndRunAsync(CancellationToken.None))
                {
                    // A 50 ms pause between items keeps the loop from spinning without rest.
                    await Task.Delay(50);
                }
                
                // When the queue reports no more work, the session is released and the flag
                // cleared, so the next call starts a fresh session.
#if WINDOWS
                session.Dispose();
                session = null;
#endif
                running = false;
            });
        }
    }
}
