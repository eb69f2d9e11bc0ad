namespace Landetor.Common.Designer.Scene
{
    using Landetor.Common.Designer.Scene.Interfaces;

    /// <summary>
    /// Flower bed outline stored as a path and kept in IScene.FlowerBeds.
    /// </summary>
    public interface IFlowerBed : IPathObject
    {
    }
}
