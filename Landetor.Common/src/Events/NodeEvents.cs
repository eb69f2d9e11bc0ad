/*
 * Defines Prism event types for producers and sprinkler heads. Each payload pairs a Guid id with a
 * ViewModelEventType, both stored by the generic ViewModelEventArgs base constructor.
 */
using System;
using Microsoft.Practices.Prism.Events;

namespace Landetor.Common.Events
{
    public class ProducerEventArgs : ViewModelEventArgs<Guid>
    {
        public ProducerEventArgs(Guid id, ViewModelEventType evtType) : base(id, evtType)
        {
        }
    }

    public class ProducerEvent : CompositePresentationEvent<ProducerEventArgs>
    {
    }

    public class SprinklerHeadEventArgs : ViewModelEventArgs<Guid>
    {
        public SprinklerHeadEventArgs(Guid id, ViewModelEventType evtType)
            : base(id, evtType)
        {}
    }

    public class SprinklerHeadEvent : CompositePresentationEvent<SprinklerHeadEventArgs>
    {
    }
}
