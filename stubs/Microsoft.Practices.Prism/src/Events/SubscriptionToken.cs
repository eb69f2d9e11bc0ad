// Stand-in for Prism 4 (Microsoft.Practices.Prism): the event aggregator's events, written for this project from its callers.

namespace Microsoft.Practices.Prism.Events
{
    /// <summary>
    /// Names one subscription to an <see cref="EventBase"/>, for unsubscribing.
    /// </summary>
    public class SubscriptionToken
    {
    }
}
