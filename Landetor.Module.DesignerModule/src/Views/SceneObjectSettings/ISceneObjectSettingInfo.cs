/*
 * Reports which scene object type a settings view is for.
 */
using System;

namespace Landetor.Module.DesignerModule.Views.SceneObjectSettings
{
    public interface ISceneObjectSettingInfo
    {
        Type SceneObjectType { get; }
    }
}
