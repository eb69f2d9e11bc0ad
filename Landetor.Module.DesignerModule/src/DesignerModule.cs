/*
 * Registers the designer's views with Prism regions when the module loads. MEF discovers the
 * module and supplies the region manager. Initialize then places two ribbon groups in the home
 * ribbon tab region and adds or activates the Designer view in the main region, keyed by its full
 * type name.
 */
using System.ComponentModel.Composition;
using Microsoft.Practices.Prism.Regions;
using Microsoft.Practices.Prism.Modularity;
using Microsoft.Practices.Prism.MefExtensions.Modularity;

using Landetor.Module.DesignerModule.Views;
using ISPrism.Region.Common.Extensions;

namespace Landetor.Module.DesignerModule
{
    static public class RegionNames
    {
        #region RegionNames
        public static string SceneObjectSettingsDetailsRegion = "SceneObjectSettingsDetailsRegion";
        public static string PrintPreviewRegion = "PrintPreviewRegion";
        #endregion
    }

    [Export]
    [ModuleExport(typeof(DesignerModule))]
    public class DesignerModule : IModule
    {
        #region DesignerModule

        private IRegionManager _regionManager;

        [ImportingConstructor]
        public DesignerModule(IRegionManager regionManager)
        {
            _regionManager = regionManager;
        }

        public void Initialize()
        {
            // RegisterViewWithRegion uses Prism view discovery, so each ribbon group is created
            // when the named region appears rather than here.
            _regionManager.RegisterViewWithRegion("RibbonHomeTabRegion", typeof(Views.DesignerRibbonGroup));
            _regionManager.RegisterViewWithRegion("RibbonHomeTabRegion", typeof(Views.PrintingRibbonGroup));

            _regionManager.AddOrActivate<Designer>("MainRegion", typeof(Designer).FullName);
        }
        #endregion
    }
}
