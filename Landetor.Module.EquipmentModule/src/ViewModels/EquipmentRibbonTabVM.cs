/*
 * Supplies the equipment ribbon tab's commands, each a parameterless DelegateCommand built once in
 * the constructor around the region manager MEF hands in. The six Show commands put one equipment
 * list view into "MainRegion", keyed by that view type's full name. The six Add commands navigate
 * "AddElementRegion" to a view registered under a relative name such as "AddSprinkler". No command
 * is given a CanExecute condition, so Prism reports every one of them as always executable.
 */
using System;
using System.ComponentModel.Composition;
using System.Windows.Input;
using ISPrism.Region.Common.Extensions;
using Microsoft.Practices.Prism.Commands;
using Microsoft.Practices.Prism.Regions;
using Microsoft.Practices.Prism.ViewModel;
using Landetor.Module.EquipmentModule.Views;

namespace Landetor.Module.EquipmentModule.ViewModels
{
    [Export]
    public class EquipmentRibbonTabVM : NotificationObject
    {
        /// <summary>
        /// Kept for the command lambdas, which read it each time a command runs rather than when
        /// the command is created.
        /// </summary>
        IRegionManager _regionManager;

        #region Commands
        /// <summary>
        /// The ribbon XAML binds to these properties; createCommands assigns them during
        /// construction.
        /// </summary>
        public ICommand ShowSprinklersListCommand { get; set; }
        public ICommand ShowSprinklersHeadsListCommand { get; set; }
        public ICommand ShowProducersListCommand { get; set; }
        public ICommand ShowConnectorsListCommand { get; set; }
        public ICommand ShowValvesListCommand { get; set; }
        public ICommand ShowTubesListCommand { get; set; }


        /// <summary>
        /// These are the Add counterparts of the Show commands above; each one only changes which
        /// view "AddElementRegion" displays.
        /// </summary>
        public ICommand AddSprinklerCommand { get; set; }
        public ICommand AddSprinklerHeadCommand { get; set; }
        public ICommand AddProducerCommand { get; set; }
        public ICommand AddConnectorCommand { get; set; }
        public ICommand AddValveCommand { get; set; }
        public ICommand AddTubeCommand { get; set; }
        #endregion

        #region Constructors

        [ImportingConstructor]
        public EquipmentRibbonTabVM(IRegionManager regionManager)
        {
            _regionManager = regionManager;
            // Commands must exist before the view binds to this instance, so they are built here
            // rather than on first use.
            createCommands();       
        }
        #endregion

        private void createCommands()
        {
            // Each list view is passed its own fixed key, the full type name, so every click on
            // the same button names the same view in "MainRegion".
            ShowSprinklersListCommand = new DelegateCommand(() => { _regionManager.AddOrActivate<SprinklersList>("MainRegion", typeof(SprinklersList).FullName); });
            ShowSprinklersHeadsListCommand = new DelegateCommand(() => { _regionManager.AddOrActivate<SprinklersHeadsList>("MainRegion", typeof(SprinklersHeadsList).FullName); });
            ShowProducersListCommand = new DelegateCommand(() => { _regionManager.AddOrActivate<ProducersList>("MainRegion", typeof(ProducersList).FullName); });
            ShowConnectorsListCommand = new DelegateCommand(() => { _regionManager.AddOrActivate<ConnectorsList>("MainRegion", typeof(ConnectorsList).FullName); });
            ShowValvesListCommand = new DelegateCommand(() => { _regionManager.AddOrActivate<ValvesList>("MainRegion", typeof(ValvesList).FullName); });
            ShowTubesListCommand = new DelegateCommand(() => { _regionManager.AddOrActivate<TubesList>("MainRegion", typeof(TubesList).FullName); });

            // The relative URI strings name the navigation targets; unlike the typeof keys above,
            // a misspelled name here is not caught at compile time.
            AddSprinklerCommand = new DelegateCommand(() => { _regionManager.RequestNavigate("AddElementRegion", new Uri("AddSprinkler", UriKind.Relative)); });
            AddSprinklerHeadCommand = new DelegateCommand(() => { _regionManager.RequestNavigate("AddElementRegion", new Uri("AddSprinklerHead", UriKind.Relative)); });
            AddProducerCommand = new DelegateCommand(() => { _regionManager.RequestNavigate("AddElementRegion", new Uri("AddProducer", UriKind.Relative)); });
            AddConnectorCommand = new DelegateCommand(() => { _regionManager.RequestNavigate("AddElementRegion", new Uri("AddConnector", UriKind.Relative)); });
            AddValveCommand = new DelegateCommand(() => { _regionManager.RequestNavigate("AddElementRegion", new Uri("AddValve", UriKind.Relative)); });
            AddTubeCommand = new DelegateCommand(() => { _regionManager.RequestNavigate("AddElementRegion", new Uri("AddTube", UriKind.Relative)); });
        }

    }
}
