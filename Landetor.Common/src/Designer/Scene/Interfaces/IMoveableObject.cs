/*
 * Lets a scene object shift by an offset vector, given the scene it belongs to.
 */
namespace Landetor.Common.Designer.Scene.Interfaces
{
    using System.Windows;

    public interface IMoveableObject
    {
        void AddOffset(Vector offset, IScene scene);
    }
}
