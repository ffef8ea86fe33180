using Android.App;
using Android.Content;
using Android.OS;
using Android.Runtime;
using AndroidX.Core.App;
using Autofac;
using BabelGlobalUtil;
using BabelGlobalUtil.Util;

namespace Vallalor.Babel.Platforms.Android.Util
{
    [Service(Name = "com.babel.QueueService", Exported = false,
             ForegroundServiceType = global::Android.Content.PM.ForegroundService.TypeDataSync)]
    public class QueueService : global::Android.App.Service
    {
        const int NOTIF_ID = 77;
        const string CHANNEL = "queue";
        public static volatile bool isRunning = false;
        CancellationTokenSource cts;

        IBackgroundTaskQueue queue;
        ILoggingService log;

        // 1. Create the service
        public override void OnCreate()
        {
            base.OnCreate();
            isRunning = true;

            EnsureChannel();
            StartForeground(NOTIF_ID, BuildNotif(""));     // unchanging text

            cts = new CancellationTokenSource();

            _ = Task.Run(async () =>
            {
                try
                {
                    queue = DIRegistration.Container.Resolve<IBackgroundTaskQueue>();
                    log = DIRegistration.Container.Resolve<ILoggingService>();

                    NotificationManagerCompat.From(this).Notify(NOTIF_ID, BuildNotif(""));

                    while (!cts.IsCancellationRequested)
                    {
                        var hadWork = await queue.DequeueAndRunAsync(cts.Token)
                                                 .ConfigureAwait(false);
                        if (!hadWork) break;                       // exit early when empty
                    }
                }
                catch (Exception ex)
                {
                    log.Error(this, nameof(QueueService), ex);
                }
                finally
                {
                    StopForeground(StopForegroundFlags.Remove);
                    StopSelf();                                    // let the OS clean up
                }
            });
        }

        // 2. Handle incoming start commands (native + MAUI)
        public override StartCommandResult OnStartCommand(Intent intent, StartCommandFlags flags, int startId)
        {
            // We don’t need per‑Intent data, so just tell the OS to
            // keep the process alive if it gets killed later:
            //   • Sticky → OS will recreate the service with a null Intent.
            return StartCommandResult.Sticky;
        }

        // 3. Destroy the service
        public override void OnDestroy()
        {
            isRunning = false;
            cts?.Cancel();
            base.OnDestroy();
        }

        // For a "pure Services" implementation, you usually won't be
        // returning an IBinder unless you need to bind from UI components.
        // If you don't need that, just return null:
        public override IBinder? OnBind(Intent intent) => null;

        // Optional, but recommended for API 34+ if you set a timeout:
        public override void OnTimeout(int timeoutType, global::Android.Content.PM.ForegroundService foregroundService)
        {
            log?.Debug(this, $"System timeout (type={timeoutType}) – stopping service.");
            StopForeground(StopForegroundFlags.Remove);
            StopSelf();
        }

        void EnsureChannel()
        {
            if (Build.VERSION.SdkInt < BuildVersionCodes.O) return;

            var mgr = (NotificationManager)GetSystemService(Context.NotificationService);
            if (mgr.GetNotificationChannel(CHANNEL) == null)
                mgr.CreateNotificationChannel(new NotificationChannel(
                    CHANNEL, "Background Queue", NotificationImportance.Low));   // silent
        }

        Notification BuildNotif(string text) =>
            new NotificationCompat.Builder(this, CHANNEL)
                .SetSmallIcon(Resource.Mipmap.appicon)
                .SetOngoing(true)                     // cannot be swiped away
                .SetContentTitle("")
                .SetContentText(text)
                .Build();
    }
}
