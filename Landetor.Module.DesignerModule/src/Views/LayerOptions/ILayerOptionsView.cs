/*
 * View contract that is given the layer its options apply to.
 */
using Landetor.Common.Designer.Layer;

namespace Landetor.Module.DesignerModule.Views.LayerOptions
{
    public interface ILayerOptionsView
    {
        ILayer Layer { get; set; }
    }
}
