/*
 * Holds the generic argument base shared by the view-model events. It also defines the valve and
 * tube events built on that base with Guid ids, and an event whose payload is a bare bool.
 */
using System;
using Microsoft.Practices.Prism.Events;

namespace Landetor.Common.Events
{
    /// <summary>
    /// The constraint admits only id types that implement IEquatable of themselves, such as Guid.
    /// </summary>
    public abstract class ViewModelEventArgs<IdType> where IdType : IEquatable<IdType>
    {
        public IdType Id { get; set; }
        public ViewModelEventType EventType { get; set; }

        /// <summary>
        /// Leaves Id at its type's default and EventType at the enum's default value.
        /// </summary>
        public ViewModelEventArgs()
        {
            
        }

        public ViewModelEventArgs(IdType id, ViewModelEventType evtType)
        {
            Id = id;
            EventType = evtType;
        }
    }

    public class ValveEventArgs : ViewModelEventArgs<Guid>
    {
        public ValveEventArgs(Guid id, ViewModelEventType evtType) : base(id, evtType)
        {
        }
    }

    public class ValveEvent : CompositePresentationEvent<ValveEventArgs>
    {
    }
    
    public class CancelParallelOperationEvent : CompositePresentationEvent<bool>
    {
    }

    public class TubeEventArgs : ViewModelEventArgs<Guid>
    {
        public TubeEventArgs(Guid id, ViewModelEventType evtType) : base(id, evtType)
        {}
    }

    public class TubeEvent : CompositePresentationEvent<TubeEventArgs>
    {
    }
}
