/*
 * A Prism event that carries a connector's Guid and whether it was added, deleted or edited.
 */
namespace Landetor.Common.Events
{
    using System;
    using Microsoft.Practices.Prism.Events;

    /// <summary>
    /// Publish Subscribe from Connector view model
    /// </summary>
    public class ConnectorEvent : CompositePresentationEvent<ConnectorEventArgs>
    {
    }

    public class ConnectorEventArgs : ViewModelEventArgs<Guid>
    {
        /// <summary>
        /// Passes the id and event type straight to the base class.
        /// </summary>
        public ConnectorEventArgs(Guid id, ViewModelEventType evtType)
            : base(id, evtType)
        {
        }
    }

}
