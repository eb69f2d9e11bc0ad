/*
 * Gives a scene object's bounding corners as TopLeft and BottomRight.
 */
namespace Landetor.Common.Designer.Scene
{
    using System.Windows;

    public interface ISceneObject
    {
        Point TopLeft { get; }
        Point BottomRight { get; }
    }
}
