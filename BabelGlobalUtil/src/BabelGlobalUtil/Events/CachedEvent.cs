/*
 * Extends a Prism pub/sub event with a one-slot cache. Publish records the payload before
 * delivering it, and the next subscriber added through these Subscribe overloads gets that payload
 * replayed at once, after which the cache is cleared.
 */
using Prism.Events;

namespace BabelGlobalUtil.Events
{
    public class CachedEvent<T> : PubSubEvent<T>
    {
        private T? lastPayload;
        private bool hasPayload;

        /// <summary>
        /// These methods hide the base ones rather than override them, so calls made through a
        /// PubSubEvent&lt;T&gt; reference neither cache nor replay.
        /// </summary>
        public new void Publish(T payload)
        {
            this.lastPayload = payload;
            this.hasPayload = true;
            base.Publish(payload);
        }

        public new IDisposable Subscribe(Action<T> action, bool receiveCachedValue = true)
        {
            var token = base.Subscribe(action);

            if (receiveCachedValue && this.hasPayload)
            {
                action(this.lastPayload!);
                // Clearing here means only the first late subscriber sees the replay.
                this.ResetCache();
            }

            return token;
        }

        public void ResetCache()
        {
            this.lastPayload = default;
            this.hasPayload = false;
        }

        public new SubscriptionToken Subscribe(Action<T> action, ThreadOption threadOption, bool keepSubscriberReferenceAlive, Predicate<T> filter)
        {
            var token = base.Subscribe(action, threadOption, keepSubscriberReferenceAlive, filter);
            if (this.hasPayload)
            {
                action(this.lastPayload!);
                this.ResetCache();
            }

            return token;
        }
    }
}
