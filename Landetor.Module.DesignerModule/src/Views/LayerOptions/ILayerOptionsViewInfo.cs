/*
 * Reports which layer scene object type an options view handles.
 */
using System;

namespace Landetor.Module.DesignerModule.Views.LayerOptions
{
    public interface ILayerOptionsViewInfo
    {
        Type LayerSceneObjectType { get; }
    }
}
