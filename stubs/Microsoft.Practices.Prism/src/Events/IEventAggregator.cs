// Stand-in for Prism 4 (Microsoft.Practices.Prism): the event aggregator, written for this project from its callers.

namespace Microsoft.Practices.Prism.Events
{
    /// <summary>
    /// Hands out one shared instance of each event type.
    /// </summary>
    public interface IEventAggregator
    {
        TEventType GetEvent<TEventType>() where TEventType : EventBase, new();
    }
}
