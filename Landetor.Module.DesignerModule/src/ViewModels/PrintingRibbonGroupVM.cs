/*
 * Supplies the print command for the ribbon as a MEF-exported view model. The importing
 * constructor stores the region manager and builds PrintCommand. When executed, the command asks
 * the region manager to navigate the print preview region to the view named PrintPreview.
 */
using Microsoft.Practices.Prism.Commands;
using Microsoft.Practices.Prism.Regions;
using Microsoft.Practices.Prism.ViewModel;
using System.ComponentModel.Composition;
using System.Windows.Input;


namespace Landetor.Module.DesignerModule.ViewModels
{
    [Export]
    public class PrintingRibbonGroupVM : NotificationObject
    {
        #region Private fields

        IRegionManager _regionManager;

        #endregion

        #region Public properties

        public ICommand PrintCommand { get; private set; }

        #endregion

        #region Constructor

        [ImportingConstructor]
        public PrintingRibbonGroupVM(IRegionManager regionManager)
        {
            _regionManager = regionManager;

            createCommands();
        }

        #endregion

        #region Private

        private void createCommands()
        {
            PrintCommand = new DelegateCommand(() =>
            {
                // Navigation is resolved by this name string, so it has to match the name under
                // which the preview view is registered.
                _regionManager.RequestNavigate(RegionNames.PrintPreviewRegion, "PrintPreview");
            });
        }


        #endregion
    }
}
