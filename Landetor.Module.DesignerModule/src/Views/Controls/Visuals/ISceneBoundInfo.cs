/*
 * Exposes a rectangle, in scene coordinates, bounding the implementing object.
 */
using System.Windows;

namespace Landetor.Module.DesignerModule.Views.Controls.Visuals
{
    public interface ISceneBoundInfo
    {
        Rect SceneBoundRect { get; }
    }
}
