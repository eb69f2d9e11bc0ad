/*
 * Registers the equipment module with Prism's MEF module catalog. When Prism initializes it, it
 * attaches EquipmentRibbonTab to "RibbonTabRegion" through the region manager given to the
 * importing constructor.
 */
using Microsoft.Practices.Prism.Regions;
using Landetor.Module.EquipmentModule.Views;
using System.ComponentModel.Composition;
using Microsoft.Practices.Prism.Modularity;
using Microsoft.Practices.Prism.MefExtensions.Modularity;

namespace Landetor.Module.EquipmentModule
{
    [ModuleExport( typeof( EquipmentModule ) )]
    [Export]
    public class EquipmentModule :IModule
    {
        IRegionManager _regionManager;
        
        [ImportingConstructor]
        public EquipmentModule(IRegionManager regionManager)
        {
            _regionManager = regionManager;
        }

        public void Initialize()
        {
            // RegisterViewWithRegion uses Prism view discovery, so the tab is created when the
            // region shows up and the region does not need to exist yet.
            _regionManager.RegisterViewWithRegion("RibbonTabRegion", typeof(EquipmentRibbonTab));
        }
    }
}
