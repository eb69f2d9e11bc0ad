/*
 * Prism event for sprinklers whose payload holds a Guid id and a ViewModelEventType, set through
 * the base constructor.
 */
using System;
using Microsoft.Practices.Prism.Events;

namespace Landetor.Common.Events
{
    public class SprinklerEventArgs : ViewModelEventArgs<Guid>
    {
        public SprinklerEventArgs(Guid id, ViewModelEventType evtType) : base(id, evtType)
        {
        }
    }

    public class SprinklerEvent : CompositePresentationEvent<SprinklerEventArgs>
    {
    }
}
