namespace Landetor.Common.Designer.Scene
{
    using Landetor.Common.Designer.Scene.Interfaces;

    /// <summary>
    /// Parcel (plot) boundary stored as a path and kept in IScene.Parcels.
    /// </summary>
    public interface IParcel : IPathObject
    {
    }
}
