/*
 * Describes a movable scene object whose shape is an ordered, observable list of points.
 */
using ISPrism.ViewModel.Common.Collections;
using System.Windows;
using Landetor.Common.Math;
using System.Collections.ObjectModel;

namespace Landetor.Common.Designer.Scene.Interfaces
{
    public interface IPathObject : ISceneObject, IMoveableObject
    {
        ObservableCollection<Point> Points {get;}
    }
}
