/*
 * Describes a valve box placed at a position and angle that holds the ids of its valves; it can be
 * moved, rotated and selected.
 */
namespace Landetor.Common.Designer.Scene
{
    using System;
    using System.Collections.Generic;
    using System.ComponentModel;
    using System.Windows;

    using Landetor.Common.Designer.Scene.Interfaces;

    public interface IValveBox : INotifyPropertyChanged, IMoveableObject, ITransformableObject, ISelectableObject
    {
        Point Position { get; set; }

        double Angle { get; set; }

        IList<Guid> ValvesIds { get; set; }
    }
}
