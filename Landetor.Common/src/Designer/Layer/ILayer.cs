/*
 * Describes a named drawing layer that can be shown or hidden, and the scene object types it
 * holds.
 */
namespace Landetor.Common.Designer.Layer
{
    using System;
    using System.ComponentModel;

    public interface ILayer : INotifyPropertyChanged
    {
        string Name { get; }
        bool IsVisible { get; set; }
        Type[] LayerTypes { get; }
    }
}
