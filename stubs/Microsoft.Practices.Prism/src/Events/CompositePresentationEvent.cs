// Stand-in for Prism 4 (Microsoft.Practices.Prism): the event aggregator's events, written for this project from its callers.
using System;

namespace Microsoft.Practices.Prism.Events
{
    /// <summary>
    /// An event with a payload. Publish calls every subscriber at once, on the publishing thread, in
    /// subscription order. Subscribers are held by strong references.
    /// </summary>
    public class CompositePresentationEvent<TPayload> : EventBase
    {
        public SubscriptionToken Subscribe(Action<TPayload> action)
        {
            if (action == null)
            {
                throw new ArgumentNullException("action");
            }
            return InternalSubscribe(action);
        }

        public virtual void Publish(TPayload payload)
        {
            foreach (Delegate subscriber in GetSubscribers())
            {
                ((Action<TPayload>)subscriber)(payload);
            }
        }
    }
}
