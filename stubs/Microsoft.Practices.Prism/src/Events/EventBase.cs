// Stand-in for Prism 4 (Microsoft.Practices.Prism): the event aggregator's events, written for this project from its callers.
using System;
using System.Collections.Generic;

namespace Microsoft.Practices.Prism.Events
{
    /// <summary>
    /// Base of the events held by the <see cref="IEventAggregator"/>: keeps the subscribers, each
    /// under its token, in subscription order.
    /// </summary>
    public abstract class EventBase
    {
        private readonly List<KeyValuePair<SubscriptionToken, Delegate>> _subscriptions =
            new List<KeyValuePair<SubscriptionToken, Delegate>>();

        protected SubscriptionToken InternalSubscribe(Delegate subscriber)
        {
            SubscriptionToken token = new SubscriptionToken();
            lock (_subscriptions)
            {
                _subscriptions.Add(new KeyValuePair<SubscriptionToken, Delegate>(token, subscriber));
            }
            return token;
        }

        /// <summary>
        /// The subscribers as they stand now, so that a subscriber may subscribe while it is being
        /// called.
        /// </summary>
        protected Delegate[] GetSubscribers()
        {
            lock (_subscriptions)
            {
                Delegate[] subscribers = new Delegate[_subscriptions.Count];
                for (int i = 0; i < subscribers.Length; i++)
                {
                    subscribers[i] = _subscriptions[i].Value;
                }
                return subscribers;
            }
        }
    }
}
