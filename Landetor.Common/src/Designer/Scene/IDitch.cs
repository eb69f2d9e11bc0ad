namespace Landetor.Common.Designer.Scene
{
    using Landetor.Common.Designer.Scene.Interfaces;

    /// <summary>
    /// Ditch (trench) stored as a path and kept in IScene.Ditches.
    /// </summary>
    public interface IDitch : IPathObject
    {
    }
}
