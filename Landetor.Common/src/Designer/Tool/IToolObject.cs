namespace Landetor.Common.Designer.Tool
{
    /// <summary>
    /// Marker of a tool's preview object, shown through IScene.DesignerToolObject.
    /// </summary>
    public interface IToolObject
    {
    }
}
