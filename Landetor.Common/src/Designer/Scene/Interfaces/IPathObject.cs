/*
 * Describes a polyline scene object whose observable Points can be moved, rotated, selected and
 * converted into a list of Vector2 values.
 */
namespace Landetor.Common.Designer.Scene.Interfaces
{
    using System.Collections.Generic;
    using System.Collections.ObjectModel;
    using System.Windows;

    using Landetor.Common.Math;

    public interface IPathObject : IMoveableObject, ITransformableObject, ISelectableObject
    {
        ObservableCollection<Point> Points { get; }

        IList<Vector2> ToVector2();
    }
}
