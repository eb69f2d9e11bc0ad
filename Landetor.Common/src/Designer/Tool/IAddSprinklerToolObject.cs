/*
 * Exposes the read-only state of the add-sprinkler tool: head radius and angle, position, and
 * sprinkler type.
 */
namespace Landetor.Common.Designer.Tool
{
    using System.ComponentModel;
    using System.Windows;

    using Landetor.Model.DTO.Core;

    public interface IAddSprinklerToolObject : INotifyPropertyChanged, IToolObject
    {
        double SprinklerHeadRadius { get; }

        double SprinklerHeadAngle { get; }

        Point Position { get; }

        SprinklerType SprinklerType { get; }
    }
}
