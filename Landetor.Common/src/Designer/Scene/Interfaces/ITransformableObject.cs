/*
 * Lets an object be rotated by a RotateTransform; RotationCenter is nullable, so an object may
 * have no center.
 */
namespace Landetor.Common.Designer.Scene.Interfaces
{
    using System.Windows;
    using System.Windows.Media;

    public interface ITransformableObject
    {
        void Rotate(RotateTransform transform);

        Point? RotationCenter { get; }
    }
}
