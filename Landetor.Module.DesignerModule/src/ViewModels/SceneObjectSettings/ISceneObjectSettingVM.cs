/*
 * View model contract holding the scene object whose settings it shows.
 */
using Landetor.Common.Designer.Scene;

namespace Landetor.Module.DesignerModule.ViewModels.SceneObjectSettings
{
    public interface ISceneObjectSettingVM
    {
        ISceneObject SceneObject { get; set; }
    }
}
