/*
 * Prism module found through its MEF export; Prism builds it with the injected region manager and
 * calls Initialize on load, which adds the ribbon group view to the RibbonHomeTabRegion.
 */
using System.ComponentModel.Composition;
using Microsoft.Practices.Prism.Events;
using Microsoft.Practices.Prism.MefExtensions.Modularity;
using Microsoft.Practices.Prism.Modularity;
using Microsoft.Practices.Prism.Regions;
using CommonServiceLocator;
using Landetor.Common.Events;
using Landetor.Module.GeneratorModule.Views;

namespace Landetor.Module.GeneratorModule
{
    [ModuleExport(typeof(GeneratorModule))]
    [Export]
    public class GeneratorModule : IModule
    {
        private readonly IRegionManager _regionManager;

        [ImportingConstructor]
        public GeneratorModule(IRegionManager regionManager)
        {
            _regionManager = regionManager;
        }

        public void Initialize()
        {
            // Prism's view discovery creates the view when that region is built, not at this call.
            _regionManager.RegisterViewWithRegion("RibbonHomeTabRegion", typeof(GeneratorRibbonGroup));
        }
    }
}
