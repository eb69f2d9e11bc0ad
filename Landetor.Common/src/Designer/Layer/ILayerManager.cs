/*
 * Exposes the designer's layers as an observable collection, with a comparer for their order, a
 * lookup from a scene object type to its layer, and an event for visibility changes.
 */
namespace Landetor.Common.Designer.Layer
{
    using System;
    using System.Collections.Generic;
    using System.Collections.ObjectModel;
    using System.ComponentModel;
    using System.Windows;

    public interface ILayerManager
    {
        event EventHandler<LayerEventArgs> LayerVisibilityChanged;

        ObservableCollection<ILayer> Layers { get; }

        IComparer<ILayer> LayerOrderComparer { get; }

        ILayer GetLayerForType(Type sceneObjectType);
    }
}
