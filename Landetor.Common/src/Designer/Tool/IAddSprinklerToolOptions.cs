/*
 * Holds the editable options of the add-sprinkler tool: the sprinkler and head ids, the head
 * radius, angle and pressure, the hourly efficiency, and the sprinkler type. These match the
 * like-named members of ISprinkler.
 */
namespace Landetor.Common.Designer.Tool
{
    using System;
    using System.ComponentModel;
    using System.Windows;

    using Landetor.Model.DTO.Core;

    public interface IAddSprinklerToolOptions : INotifyPropertyChanged, IToolOptions
    {
        Guid SprinklerId { get; set; }

        Guid SprinklerHeadId { get; set; }

        double SprinklerHeadRadius { get; set; }

        double EfficiencyPerHour { get; set; }

        double SprinklerHeadAngle { get; set; }

        double SprinklerHeadPressure { get; set; }

        SprinklerType SprinklerType { get; set; }
    }
}
