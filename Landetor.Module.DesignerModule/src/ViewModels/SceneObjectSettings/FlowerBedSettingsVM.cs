/*
 * Flower-bed settings model; the generic path-object base supplies binding, change notices and
 * area.
 */
using System.ComponentModel.Composition;
using Landetor.Common.Designer.Scene;

namespace Landetor.Module.DesignerModule.ViewModels.SceneObjectSettings
{
    [Export]
    public class FlowerBedSettingsVM : PathObjectSettingsBaseVM<IFlowerBed>
    {
    }
}
