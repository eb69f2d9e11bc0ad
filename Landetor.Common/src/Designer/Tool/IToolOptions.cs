namespace Landetor.Common.Designer.Tool
{
    /// <summary>
    /// Marker of a tool's options, given through ITool.ToolOptions.
    /// </summary>
    public interface IToolOptions
    {
    }
}
