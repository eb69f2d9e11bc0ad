/*
 * Describes a bounded scene object that reports whether it lies inside a given rectangle.
 */
namespace Landetor.Common.Designer.Scene.Interfaces
{
    using System.Windows;

    public interface ISelectableObject : ISceneObject
    {
        bool IsInside(Rect boundRect);
    }
}
