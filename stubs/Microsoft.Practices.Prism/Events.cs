// Stand-in for the event aggregator of Prism 4 (Microsoft.Practices.Prism), which no package
// registry serves. Only the members CalsaLia calls: one event object per type, delivered to
// each subscriber on the publishing thread.
using System;
using System.Collections.Generic;
using System.Reflection;

namespace Microsoft.Practices.Prism.Events
{
    public interface IEventAggregator
    {
        TEvent GetEvent<TEvent>() where TEvent : EventBase, new();
    }

    public abstract class EventBase
    {
    }

    public class EventAggregator : IEventAggregator
    {
        private readonly Dictionary<Type, EventBase> _events = new Dictionary<Type, EventBase>();

        public TEvent GetEvent<TEvent>() where TEvent : EventBase, new()
        {
            lock (_events)
            {
                if (!_events.TryGetValue(typeof(TEvent), out var existing))
                    _events[typeof(TEvent)] = existing = new TEvent();
                return (TEvent)existing;
            }
        }
    }

    // As in Prism, a subscriber's object is held weakly: once nothing else uses it, it gets no
    // more events and is let go.
    public class CompositePresentationEvent<TPayload> : EventBase
    {
        private readonly List<Subscription> _subscribers = new List<Subscription>();

        public void Subscribe(Action<TPayload> action)
        {
            lock (_subscribers)
                _subscribers.Add(new Subscription(action));
        }

        public void Publish(TPayload payload)
        {
            var subscribers = new List<Action<TPayload>>();
            lock (_subscribers)
            {
                foreach (var subscription in _subscribers)
                    subscribers.Add(subscription.GetAction());
                _subscribers.RemoveAll(x => !x.IsAlive);
            }
            foreach (var subscriber in subscribers)
                subscriber?.Invoke(payload);
        }

        private class Subscription
        {
            private readonly Action<TPayload> _staticAction;
            private readonly WeakReference _target;
            private readonly MethodInfo _method;

            public Subscription(Action<TPayload> action)
            {
                if (action.Target == null)
                    _staticAction = action;
                else
                {
                    _target = new WeakReference(action.Target);
                    _method = action.Method;
                }
            }

            public bool IsAlive => _staticAction != null || _target.IsAlive;

            public Action<TPayload> GetAction()
            {
                if (_staticAction != null)
                    return _staticAction;
                var target = _target.Target;
                return target == null ? null : (Action<TPayload>)Delegate.CreateDelegate(typeof(Action<TPayload>), target, _method);
            }
        }
    }
}
