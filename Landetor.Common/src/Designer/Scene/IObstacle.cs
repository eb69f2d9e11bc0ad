/*
 * Describes a path-shaped obstacle in the scene that can be marked transparent.
 */
namespace Landetor.Common.Designer.Scene
{
    using Landetor.Common.Designer.Scene.Interfaces;

    public interface IObstacle : IPathObject
    {
        bool IsTransparent { get; set; }
    }
}
