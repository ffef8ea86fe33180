using System;

namespace PellaLix.Action.Support
{
    /// <summary>
    /// Provides a token for an event subscription, allowing for the subscription to be disposed when no longer needed.
    /// </summary>
    public sealed class SubscriptionToken : IDisposable
    {
        /// <summary>
        /// Set to null after the first Dispose so the captured delegate and whatever it references
        /// can be collected.
        /// </summary>
        private System.Action disposeAction;
        private bool isDisposed;

        /// <summary>
        /// Represents the type of event to which this instance is subscribed.
        /// </summary>
        public Type EventType { get; }

        /// <summary>
        /// Represents the delegate that will be invoked when the event is triggered.
        /// </summary>
        public Delegate Handler { get; }

        /// <summary>
        /// Only this assembly creates tokens. A null disposeAction makes Dispose merely mark the
        /// token.
        /// </summary>
        internal SubscriptionToken(Type eventType, Delegate handler, System.Action disposeAction)
        {
            this.EventType = eventType;
            this.Handler = handler;
            this.disposeAction = disposeAction;
        }

        /// <summary>
        /// Releases all resources used by the current instance of the class.
        /// </summary>
        /// <remarks>Call this method when the instance is no longer needed to ensure that any associated
        /// resources are properly released. After calling <see cref="Dispose"/>, the instance should not be accessed
        /// again. If the instance has already been disposed, calling this method has no effect.</remarks>
        public void Dispose()
        {
            if (!this.isDisposed)
            {
                // If disposeAction throws, isDisposed stays false and a later Dispose calls it
                // again.
                this.disposeAction?.Invoke();
                this.disposeAction = null!;
                this.isDisposed = true;
            }
        }
    }
}
