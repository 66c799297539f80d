// Stands in for Prism (Prism.Core): the event aggregator and PubSubEvent.
using System;
using System.Collections.Generic;
using System.Reflection;

namespace Prism.Events
{
    public interface IEventAggregator
    {
        TEventType GetEvent<TEventType>() where TEventType : EventBase, new();
    }

    /// <summary>One event object per event type, shared by publishers and subscribers.</summary>
    public class EventAggregator : IEventAggregator
    {
        private readonly Dictionary<Type, EventBase> events = new Dictionary<Type, EventBase>();

        public TEventType GetEvent<TEventType>() where TEventType : EventBase, new()
        {
            lock (events)
            {
                if (!events.TryGetValue(typeof(TEventType), out EventBase existing))
                    events[typeof(TEventType)] = existing = new TEventType();
                return (TEventType)existing;
            }
        }
    }

    /// <summary>
    /// Subscribers are held weakly, as Prism does by default: a subscription ends when its target is
    /// collected. Publish calls the live subscribers on the publishing thread.
    /// </summary>
    public abstract class EventBase
    {
        private sealed class Subscription
        {
            private readonly WeakReference target;
            private readonly MethodInfo method;
            private readonly Type delegate_type;

            public Subscription(Delegate action)
            {
                if (action.Target != null) target = new WeakReference(action.Target);
                method = action.Method;
                delegate_type = action.GetType();
            }

            /// <summary>The delegate, or null once its target is gone.</summary>
            public Delegate Get()
            {
                if (target == null) return Delegate.CreateDelegate(delegate_type, method);
                object live_target = target.Target;
                return live_target == null ? null : Delegate.CreateDelegate(delegate_type, live_target, method);
            }
        }

        private readonly List<Subscription> subscriptions = new List<Subscription>();

        protected void InternalSubscribe(Delegate action)
        {
            if (action == null) throw new ArgumentNullException(nameof(action));
            lock (subscriptions) subscriptions.Add(new Subscription(action));
        }

        /// <summary>The live subscribers in subscription order; dead ones are dropped.</summary>
        protected List<Delegate> LiveSubscribers()
        {
            var live = new List<Delegate>();
            lock (subscriptions)
            {
                for (int i = subscriptions.Count - 1; i >= 0; i--)
                {
                    Delegate action = subscriptions[i].Get();
                    if (action == null) subscriptions.RemoveAt(i);
                    else live.Insert(0, action);
                }
            }
            return live;
        }
    }

    public class PubSubEvent : EventBase
    {
        public void Subscribe(Action action) => InternalSubscribe(action);

        public void Publish()
        {
            foreach (Action action in LiveSubscribers()) action();
        }
    }

    public class PubSubEvent<TPayload> : EventBase
    {
        public void Subscribe(Action<TPayload> action) => InternalSubscribe(action);

        public void Publish(TPayload payload)
        {
            foreach (Action<TPayload> action in LiveSubscribers()) action(payload);
        }
    }
}
