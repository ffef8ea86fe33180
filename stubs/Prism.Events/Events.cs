// Stand-in for the Prism event aggregator (package Prism.Events is not served here).
// Only the members the project calls: GetEvent, PubSubEvent(/<T>) Publish/Subscribe/Unsubscribe,
// SubscriptionToken and ThreadOption. Real publish/subscribe; UIThread deliveries are posted to
// the SynchronizationContext that was current when the aggregator was made, if there was one.
using System;
using System.Collections.Generic;
using System.Linq;
using System.Threading;
using System.Threading.Tasks;

namespace Prism.Events
{
	public enum ThreadOption
	{
		PublisherThread,
		UIThread,
		BackgroundThread
	}

	public interface IEventAggregator
	{
		TEventType GetEvent<TEventType>() where TEventType : EventBase, new();
	}

	public class EventAggregator : IEventAggregator
	{
		private readonly Dictionary<Type, EventBase> events = new Dictionary<Type, EventBase>();
		private readonly SynchronizationContext uiContext = SynchronizationContext.Current;

		public TEventType GetEvent<TEventType>() where TEventType : EventBase, new()
		{
			lock (events)
			{
				if (!events.TryGetValue(typeof(TEventType), out EventBase existing))
				{
					existing = new TEventType { SynchronizationContext = uiContext };
					events[typeof(TEventType)] = existing;
				}
				return (TEventType)existing;
			}
		}
	}

	public sealed class SubscriptionToken : IDisposable, IEquatable<SubscriptionToken>
	{
		private Action<SubscriptionToken> unsubscribe;

		public SubscriptionToken(Action<SubscriptionToken> unsubscribe)
		{
			this.unsubscribe = unsubscribe;
		}

		public bool Equals(SubscriptionToken other) => ReferenceEquals(this, other);

		public void Dispose()
		{
			unsubscribe?.Invoke(this);
			unsubscribe = null;
		}
	}

	public abstract class EventBase
	{
		private sealed class Subscription
		{
			public SubscriptionToken Token;
			public Delegate Action;
			public Func<object, bool> Filter;
			public ThreadOption Thread;
		}

		private readonly List<Subscription> subscriptions = new List<Subscription>();

		public SynchronizationContext SynchronizationContext { get; set; }

		protected SubscriptionToken InternalSubscribe(Delegate action, ThreadOption thread, Func<object, bool> filter)
		{
			var token = new SubscriptionToken(Unsubscribe);
			lock (subscriptions)
			{
				subscriptions.Add(new Subscription { Token = token, Action = action, Filter = filter, Thread = thread });
			}
			return token;
		}

		protected void InternalPublish(object payload, bool hasPayload)
		{
			List<Subscription> current;
			lock (subscriptions)
			{
				current = subscriptions.ToList();
			}
			foreach (Subscription subscription in current)
			{
				if (subscription.Filter != null && !subscription.Filter(payload))
				{
					continue;
				}
				System.Action call = hasPayload
					? () => subscription.Action.DynamicInvoke(payload)
					: () => subscription.Action.DynamicInvoke();
				switch (subscription.Thread)
				{
					// With no captured context, this stub runs a UIThread subscriber synchronously
					// on the publisher thread; Prism instead throws when such a subscription is
					// made.
					case ThreadOption.UIThread when SynchronizationContext != null:
						SynchronizationContext.Post(_ => call(), null);
						break;
					case ThreadOption.BackgroundThread:
						Task.Run(call);
						break;
					default:
						call();
						break;
				}
			}
		}

		protected void InternalUnsubscribe(Delegate action)
		{
			lock (subscriptions)
			{
				subscriptions.RemoveAll(s => Equals(s.Action, action));
			}
		}

		public virtual void Unsubscribe(SubscriptionToken token)
		{
			lock (subscriptions)
			{
				subscriptions.RemoveAll(s => ReferenceEquals(s.Token, token));
			}
		}
	}

	public class PubSubEvent : EventBase
	{
		public SubscriptionToken Subscribe(Action action) => Subscribe(action, ThreadOption.PublisherThread);

		public SubscriptionToken Subscribe(Action action, ThreadOption threadOption) => InternalSubscribe(action, threadOption, null);

		public void Unsubscribe(Action action) => InternalUnsubscribe(action);

		public void Publish() => InternalPublish(null, false);
	}

	public class PubSubEvent<TPayload> : EventBase
	{
		public SubscriptionToken Subscribe(Action<TPayload> action) => Subscribe(action, ThreadOption.PublisherThread);

		public SubscriptionToken Subscribe(Action<TPayload> action, ThreadOption threadOption) => Subscribe(action, threadOption, false, null);

		public SubscriptionToken Subscribe(Action<TPayload> action, bool keepSubscriberReferenceAlive) => Subscribe(action, ThreadOption.PublisherThread, keepSubscriberReferenceAlive, null);

		/// <summary>
		/// This stub ignores keepSubscriberReferenceAlive and holds every subscriber strongly until
		/// it is unsubscribed, whereas Prism holds the subscriber weakly when the flag is false.
		/// </summary>
		public virtual SubscriptionToken Subscribe(Action<TPayload> action, ThreadOption threadOption, bool keepSubscriberReferenceAlive, Predicate<TPayload> filter)
		{
			Func<object, bool> check = filter == null ? null : payload => filter((TPayload)payload);
			return InternalSubscribe(action, threadOption, check);
		}

		public void Unsubscribe(Action<TPayload> action) => InternalUnsubscribe(action);

		public void Publish(TPayload payload) => InternalPublish(payload, true);
	}
}
