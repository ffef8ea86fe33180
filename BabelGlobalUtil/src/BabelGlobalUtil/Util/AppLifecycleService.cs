/*
 * Tracks whether the app is in the foreground and raises an event only on an actual transition
 * when OnAppBackgrounded or OnAppForegrounded is called. Subscriptions go through custom accessors
 * that, under one lock, record each handler in a per-target table and add it to a private backing
 * event, which the transition methods invoke.
 */
using BabelGlobalInterface.Interface;
using Vallalor.Babel;
using Vallalor.Babel.Util;
using System.Runtime.CompilerServices;

namespace BabelGlobalUtil.Util
{
    /// <summary>
    /// Singleton service that tracks and signals app foreground/background state changes.
    /// </summary>
    public sealed class AppLifecycleService : IAppLifecycleService
    {
        private readonly ILoggingService log;
        /// <summary>
        /// Keyed by the handler's target object, so each target has one entry; a later handler from
        /// the same target replaces that entry, while the backing event keeps both delegates.
        /// </summary>
        private readonly ConditionalWeakTable<object, EventHandler> backgroundedHandlers = new();
        private readonly ConditionalWeakTable<object, EventHandler> foregroundedHandlers = new();
        private readonly object @lock = new();
        /// <summary>
        /// Starts true, so the app is taken to be in the foreground until the first background
        /// signal.
        /// </summary>
        private volatile bool isInForeground = true;

        [Inject]
        public AppLifecycleService(ILoggingService log)
        {
            this.log = log;
        }

        public event EventHandler AppBackgrounded
        {
            add
            {
                // Handlers with no target, such as static methods, are silently dropped, and
                // removing them does nothing.
                if (value?.Target == null)
                {
                    return;
                }
                lock (@lock)
                {
                    backgroundedHandlers.AddOrUpdate(value.Target, value);
                    appBackgrounded += value;
                }
            }
            remove
            {
                if (value?.Target == null)
                {
                    return;
                }
                lock (@lock)
                {
                    backgroundedHandlers.Remove(value.Target);
                    appBackgrounded -= value;
                }
            }
        }

        public event EventHandler AppForegrounded
        {
            add
            {
                if (value?.Target == null)
                {
                    return;
                }
                lock (@lock)
                {
                    foregroundedHandlers.AddOrUpdate(value.Target, value);
                    appForegrounded += value;
                }
            }
            remove
            {
                if (value?.Target == null)
                {
                    return;
                }
                lock (@lock)
                {
                    foregroundedHandlers.Remove(value.Target);
                    appForegrounded -= value;
                }
            }
        }

        public bool IsInForeground => isInForeground;

        public void OnAppBackgrounded()
        {
            // Repeated background calls are ignored, so handlers run once per transition.
            if (!isInForeground)
                return;

            isInForeground = false;

            try
            {
                // A throwing handler is logged here, and the handlers after it in the invocation
                // list don't run for this transition.
                appBackgrounded?.Invoke(this, EventArgs.Empty);
            }
            catch (Exception ex)
            {
                log.Error(this, "Error in AppBackgrounded handler", ex);
            }
        }

        public void OnAppForegrounded()
        {
            // A foreground call with no background call before it, including at startup, does
            // nothing.
            if (isInForeground)
                return;

            isInForeground = true;

            try
            {
                appForegrounded?.Invoke(this, EventArgs.Empty);
            }
            catch (Exception ex)
            {
                log.Error(this, "Error in AppForegrounded handler", ex);
            }
        }

        private event EventHandler? appBackgrounded;
        private event EventHandler? appForegrounded;
    }
}
