/*
 * Describes a placed sprinkler: its position, radius and angle, the chosen sprinkler and head with
 * their radius, angle, efficiency and pressure, a usable area polygon with two vectors derived
 * from it, and its set of connections. It can be moved, rotated and selected, and notifies
 * listeners when its properties change.
 */
namespace Landetor.Common.Designer.Scene
{
    using System;
    using System.Collections.Generic;
    using System.ComponentModel;
    using System.Windows;

    using Landetor.Common.Designer.Scene.Interfaces;
    using Landetor.Model.DTO.Core;

    public interface ISprinkler : INotifyPropertyChanged, IMoveableObject, ITransformableObject, ISelectableObject
    {
        Point Position { get; set; }

        double Radius { get; set; }

        double Angle { get; set; }

        Vector CreateVector1 { get; }

        Vector CreateVector2 { get; }

        double SprinklerHeadRadius { get; set; }

        double SprinklerHeadAngle { get; set; }

        double MinUsableSprinklerHeadRadius { get; }

        Guid SprinklerId { get; set; }
        Guid SprinklerHeadId { get; set; }

        double EfficiencyPerHour { get; set; }

        double SprinklerHeadPressure { get; set; }

        IList<Point> UsableArea { get; set; }

        SprinklerType SprinklerType { get; set; }

        ISprinklerConnectionSet ConnectionSet { get; set; }

        void RecreateUsableArea();

        void CreateVectorsFromUsableArea();
    }
}
