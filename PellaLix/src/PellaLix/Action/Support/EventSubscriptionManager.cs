/*
 * Records Prism event-aggregator subscriptions by event type so they can be removed one handler at
 * a time, one type at a time, all at once, or all but one type. The two Subscribe methods register
 * a handler with the aggregator, preferring UI-thread delivery. Each then adds the handler to the
 * handlers map and returns a SubscriptionToken whose callback routes to UnsubscribeInternal. Every
 * removal path finds the event instance again by calling GetEvent through reflection with the
 * stored Type. It then invokes the Unsubscribe overload matching the delegate's runtime type and
 * drops the delegate or type from the map. With a null aggregator nothing is subscribed or
 * recorded, and every removal returns at once.
 */
using BabelGlobalUtil.Events;
using Vallalor.Babel;
using Prism.Events;
using System;
using System.Collections.Generic;

namespace PellaLix.Action.Support
{
    /// <summary>
    /// Manages event subscriptions with proper lifecycle handling.
    /// Ensures events are unsubscribed when ViewModels disappear to prevent:
    /// - Stale event handlers receiving events when not visible
    /// - Memory leaks from strong references
    /// - Old subscriptions persisting after navigation
    /// </summary>
    public sealed class EventSubscriptionManager
    {
        /// <summary>
        /// May be null; every public method checks it first, so a manager built without an
        /// aggregator hands out tokens with no callback and ignores removals.
        /// </summary>
        private readonly IEventAggregator? eventAggregator;
        private readonly ILoggingService log;
        /// <summary>
        /// A key is only present with at least one delegate: entries are created together with
        /// their first delegate and removed when their last one is removed. No lock guards this
        /// map.
        /// </summary>
        private readonly Dictionary<Type, List<Delegate>> handlers = new();

        public EventSubscriptionManager(IEventAggregator? eventAggregator, ILoggingService log)
        {
            this.eventAggregator = eventAggregator;
            this.log = log;
        }

        /// <summary>
        /// Subscribe to a PubSubEvent with thread safety and return a token to manage the subscription.
        /// </summary>
        public SubscriptionToken Subscribe<TEventType>(System.Action handler)
            where TEventType : PubSubEvent, new()
        {
            // A null handler or aggregator yields a token with no unsubscribe callback; nothing is
            // subscribed with Prism or recorded here.
            if(eventAggregator == null || handler == null)
            {
                return new SubscriptionToken(typeof(TEventType), handler, null);
            }

            var eventType = typeof(TEventType);
            // GetEvent returns the aggregator's single instance for this type, which the
            // reflective GetEvent calls in the removal paths look up again.
            var eventInstance = eventAggregator.GetEvent<TEventType>();

            // Prism throws InvalidOperationException for ThreadOption.UIThread when the aggregator
            // captured no synchronization context, which is what the catch below relies on.
            try
            {
                // Try UI thread first (default for most UI updates)
                eventInstance.Subscribe(handler, ThreadOption.UIThread);
            }
            catch(InvalidOperationException)
            {
                // Fallback to publisher thread if UI thread access not available
                eventInstance.Subscribe(handler, ThreadOption.PublisherThread);
            }

            // Recorded only after the aggregator accepted the subscription; if both Subscribe
            // calls throw, the exception propagates and the map is unchanged.
            AddHandlerToDictionary(eventType, handler);
            // The callback captures the type and this exact delegate, so invoking it removes only
            // this handler, not other handlers of the same event type.
            return new SubscriptionToken(eventType, handler, () => UnsubscribeInternal(eventType, handler));
        }

        /// <summary>
        /// Subscribe to a PubSubEvent with payload with thread safety and return a token to manage the subscription.
        /// </summary>
        public SubscriptionToken Subscribe<TEventType, TPayload>(System.Action<TPayload> handler, Predicate<TPayload>? filter = null)
            where TEventType : PubSubEvent<TPayload>, new()
        {
            // Unlike the parameterless overload, a null handler is not checked here and is passed
            // on to Prism.
            if(eventAggregator == null)
            {
                return new SubscriptionToken(typeof(TEventType), handler, null);
            }

            var eventType = typeof(TEventType);
            var eventInstance = eventAggregator.GetEvent<TEventType>();

            try
            {
                var cachedEvent = eventInstance as CachedEvent<TPayload>;
                if(cachedEvent is not null)
                {
                    // Passing false for keepSubscriberReferenceAlive makes Prism hold the handler
                    // weakly; Prism evaluates the filter before invoking the handler, and a null
                    // filter lets every payload through.
                    cachedEvent.Subscribe(handler, ThreadOption.UIThread, false, filter);
                }
                else
                {
                    eventInstance.Subscribe(handler, ThreadOption.UIThread, false, filter);
                }
            }
            catch(InvalidOperationException)
            {
                // The same routing is repeated with the publisher-thread option when the UI-thread
                // subscription throws.
                var cachedEvent = eventInstance as CachedEvent<TPayload>;
                if(cachedEvent is not null)
                {
                    cachedEvent.Subscribe(handler, ThreadOption.PublisherThread, false, filter);
                }
                else
                {
                    eventInstance.Subscribe(handler, ThreadOption.PublisherThread, false, filter);
                }
            }

            AddHandlerToDictionary(eventType, handler);
            return new SubscriptionToken(eventType, handler, () => UnsubscribeInternal(eventType, handler));
        }

        /// <summary>
        /// Unsubscribe from a specific event type.
        /// </summary>
        public void Unsubscribe<TEventType>()
        {
            if(eventAggregator == null)
            {
                return;
            }

            var eventType = typeof(TEventType);
            // Only types subscribed through this manager can be removed; an unknown type returns
            // silently.
            if(!handlers.TryGetValue(eventType, out var delegates))
            {
                return;
            }

            // TEventType carries no constraint here, so GetEvent is bound to it through
            // reflection; any type in the map already satisfies GetEvent's constraints because it
            // got there through a Subscribe overload.
            try
            {
                // Use reflection to get the event and unsubscribe
                var eventMethod = typeof(IEventAggregator).GetMethod(nameof(IEventAggregator.GetEvent))?.MakeGenericMethod(eventType);
                var eventInstance = eventMethod?.Invoke(eventAggregator, null);

                if(eventInstance != null)
                {
                    foreach(var handler in delegates)
                    {
                        // Looks up the Unsubscribe overload that fits the delegate's runtime type,
                        // for example Action for a parameterless event or Action<TPayload> for a
                        // payload event; if none is found that delegate is skipped silently.
                        var unsubscribeMethod = eventInstance.GetType().GetMethod("Unsubscribe",
                            new[] { handler.GetType() });
                        unsubscribeMethod?.Invoke(eventInstance, new object[] { handler });
                    }
                }

                // Reached only when no step threw; after an exception the whole entry stays
                // recorded, so a later call retries every delegate of the type.
                handlers.Remove(eventType);
            }
            catch(Exception ex)
            {
                log.Error(this, $"Error unsubscribing from event {eventType.Name}", ex);
            }
        }

        /// <summary>
        /// Unsubscribe from all registered events.
        /// </summary>
        public void UnsubscribeAll()
        {
            if(eventAggregator == null)
            {
                return;
            }

            // There is no try/catch here: an exception from reflection or from an Unsubscribe call
            // propagates and the map is not cleared.
            foreach(var (eventType, delegates) in handlers)
            {
                var eventMethod = typeof(IEventAggregator).GetMethod(nameof(IEventAggregator.GetEvent))?.MakeGenericMethod(eventType);
                var eventInstance = eventMethod?.Invoke(eventAggregator, null);

                if(eventInstance != null)
                {
                    foreach(var handler in delegates)
                    {
                        var unsubscribeMethod = eventInstance.GetType().GetMethod("Unsubscribe",
                            new[] { handler.GetType() });
                        unsubscribeMethod?.Invoke(eventInstance, new object[] { handler });
                    }
                }
            }

            // Cleared after the loop, because removing entries from a dictionary while enumerating
            // it would throw.
            handlers.Clear();
        }

        /// <summary>
        /// Unsubscribe from all events except the specified event type.
        /// Useful for keeping barcode event subscription in ActionSlideView while unsubscribing other events.
        /// </summary>
        public void UnsubscribeAllExcept<TEventTypeToKeep>()
        {
            if(eventAggregator == null)
            {
                return;
            }

            var eventTypeToKeep = typeof(TEventTypeToKeep);
            // The loop walks a snapshot of the entries so that handlers.Remove inside it does not
            // invalidate the enumeration.
            var typesToRemove = new List<KeyValuePair<Type, List<Delegate>>>(handlers);

            foreach(var (eventType, delegates) in typesToRemove)
            {
                // Type comparison is exact, so a subclass of the kept type is still removed.
                if(eventType == eventTypeToKeep)
                {
                    continue; // Skip the event type we want to keep
                }

                var eventMethod = typeof(IEventAggregator).GetMethod(nameof(IEventAggregator.GetEvent))?.MakeGenericMethod(eventType);
                var eventInstance = eventMethod?.Invoke(eventAggregator, null);

                if(eventInstance != null)
                {
                    foreach(var handler in delegates)
                    {
                        var unsubscribeMethod = eventInstance.GetType().GetMethod("Unsubscribe",
                            new[] { handler.GetType() });
                        unsubscribeMethod?.Invoke(eventInstance, new object[] { handler });
                    }
                }

                handlers.Remove(eventType);
            }
        }

        /// <summary>
        /// Unsubscribe using a subscription token.
        /// </summary>
        public void Unsubscribe(SubscriptionToken token)
        {
            if(eventAggregator == null || token == null)
            {
                return;
            }

            var eventType = token.EventType;
            var handler = token.Handler;

            // A token whose type was already cleared, for example by UnsubscribeAll, finds no
            // entry and returns without touching the aggregator.
            if(!handlers.TryGetValue(eventType, out var delegates))
            {
                return;
            }

            try
            {
                var eventMethod = typeof(IEventAggregator).GetMethod("GetEvent")?.MakeGenericMethod(eventType);
                var eventInstance = eventMethod?.Invoke(eventAggregator, null);

                if(eventInstance != null)
                {
                    var unsubscribeMethod = eventInstance.GetType().GetMethod("Unsubscribe", [handler.GetType()]);
                    unsubscribeMethod?.Invoke(eventInstance, [handler]);
                }

                // List.Remove matches by delegate equality (same target and method) and removes
                // one occurrence.
                delegates.Remove(handler);
                // Dropping the emptied list keeps every recorded type non-empty.
                if(delegates.Count == 0)
                {
                    handlers.Remove(eventType);
                }
            }
            catch(Exception ex)
            {
                log.Error(this, $"Error unsubscribing token for event {eventType.Name}", ex);
            }
        }

        /// <summary>
        /// Same steps as Unsubscribe(SubscriptionToken), taking the type and delegate captured by
        /// the callback that the Subscribe overloads give each token.
        /// </summary>
        private void UnsubscribeInternal(Type eventType, Delegate handler)
        {
            if(eventAggregator == null)
            {
                return;
            }

            if(!handlers.TryGetValue(eventType, out var delegates))
            {
                return;
            }

            try
            {
                var eventMethod = typeof(IEventAggregator).GetMethod("GetEvent")?.MakeGenericMethod(eventType);
                var eventInstance = eventMethod?.Invoke(eventAggregator, null);

                if(eventInstance != null)
                {
                    var unsubscribeMethod = eventInstance.GetType().GetMethod("Unsubscribe", [handler.GetType()]);
                    unsubscribeMethod?.Invoke(eventInstance, [handler]);
                }

                delegates.Remove(handler);
                if(delegates.Count == 0)
                {
                    handlers.Remove(eventType);
                }
            }
            catch(Exception ex)
            {
                log.Error(this, $"Error unsubscribing handler for event {eventType.Name}", ex);
            }
        }

        /// <summary>
        /// Creates the list on first use and ignores an equal delegate already present, so
        /// subscribing the same delegate twice registers it twice with the aggregator but records
        /// it once.
        /// </summary>
        private void AddHandlerToDictionary(Type eventType, Delegate handler)
        {
            if(!handlers.TryGetValue(eventType, out var delegates))
            {
                delegates = [];
                handlers[eventType] = delegates;
            }

            if(!delegates.Contains(handler))
            {
                delegates.Add(handler);
            }
        }
    }
}
