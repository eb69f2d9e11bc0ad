/*
 * View contract holding the scene object whose settings it presents.
 */
using Landetor.Common.Designer.Scene;

namespace Landetor.Module.DesignerModule.Views.SceneObjectSettings
{
    public interface ISceneObjectSettingView
    {
        ISceneObject SceneObject { get; set; }
    }
}
