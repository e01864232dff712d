// Stand-in for Prism's event aggregator (Prism is not served here): written from the calls CatiaAider makes.
using System;
using System.Collections.Generic;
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

    /// <summary>One event object per event type, shared by every publisher and subscriber.</summary>
    public class EventAggregator : IEventAggregator
    {
        private readonly Dictionary<Type, EventBase> _events = new();
        // The context of the thread that built the aggregator (the UI thread in the program).
        private readonly SynchronizationContext _context = SynchronizationContext.Current;

        public TEventType GetEvent<TEventType>() where TEventType : EventBase, new()
        {
            lock (_events)
            {
                if (!_events.TryGetValue(typeof(TEventType), out var found))
                    _events[typeof(TEventType)] = found = new TEventType { Context = _context };
                return (TEventType)found;
            }
        }

        /// <summary>Handed to a long-running action; setting Cancel asks it to stop.</summary>
        public class CancelEventArgs : System.ComponentModel.CancelEventArgs
        {
        }
    }

    public class SubscriptionToken
    {
        private Action<SubscriptionToken> _unsubscribe;

        public SubscriptionToken(Action<SubscriptionToken> unsubscribe) => _unsubscribe = unsubscribe;

        public void Unsubscribe()
        {
            _unsubscribe?.Invoke(this);
            _unsubscribe = null;
        }
    }

    public abstract class EventBase
    {
        /// <summary>
        /// Handlers are held strongly until unsubscribed; Prism's default Subscribe keeps only a
        /// weak reference.
        /// </summary>
        private readonly List<(SubscriptionToken Token, Action<object> Handler, ThreadOption Thread)> _subscriptions = new();

        public SynchronizationContext Context { get; set; }

        protected SubscriptionToken InternalSubscribe(Action<object> handler, ThreadOption threadOption)
        {
            var token = new SubscriptionToken(Unsubscribe);
            lock (_subscriptions) _subscriptions.Add((token, handler, threadOption));
            return token;
        }

        protected void InternalPublish(object payload)
        {
            (SubscriptionToken, Action<object> Handler, ThreadOption Thread)[] current;
            lock (_subscriptions) current = _subscriptions.ToArray();
            foreach (var s in current)
            {
                switch (s.Thread)
                {
                    // Prism always posts a UIThread handler to the context and refuses a UIThread
                    // subscription when the aggregator has no context; here the handler runs at
                    // once when already on that thread, or on the publisher's thread when there is
                    // no context.
                    case ThreadOption.UIThread when Context != null && Context != SynchronizationContext.Current:
                        Context.Post(_ => s.Handler(payload), null);
                        break;
                    case ThreadOption.BackgroundThread:
                        Task.Run(() => s.Handler(payload));
                        break;
                    default:
                        s.Handler(payload);
                        break;
                }
            }
        }

        public void Unsubscribe(SubscriptionToken token)
        {
            lock (_subscriptions) _subscriptions.RemoveAll(s => s.Token == token);
        }
    }

    public class PubSubEvent<TPayload> : EventBase
    {
        public SubscriptionToken Subscribe(Action<TPayload> action) => Subscribe(action, ThreadOption.PublisherThread);

        public SubscriptionToken Subscribe(Action<TPayload> action, ThreadOption threadOption) =>
            InternalSubscribe(p => action((TPayload)p), threadOption);

        public void Publish(TPayload payload) => InternalPublish(payload);
    }
}
