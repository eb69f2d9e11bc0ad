/*
 * Backs the options panel of the add-sprinkler tool. Each navigation to the view reloads the
 * sprinklers from the repository into AvailableSprinklers. The user picks a sprinkler and one of
 * its heads, and ChooseSprinklerCommand copies their identifiers and head data into the tool
 * options object. That object must be assigned through ToolOptions before the command runs.
 */
using System;
using Microsoft.Practices.Prism.ViewModel;
using ISPrism.ViewModel.Common.Commands;
using Landetor.Common.Designer.Tool;
using Landetor.Model.DTO.Core;
using System.ComponentModel.Composition;
using Landetor.Business.Core.Repository;
using Microsoft.Practices.Prism.Regions;
using Landetor.Common.ViewModel;


namespace Landetor.Module.DesignerModule.ViewModels.ToolOptions
{
    [Export]
    public class AddSprinklerOptionsVM : NotificationObject, INavigationAware
    {
        #region Private fields

        /// <summary>
        /// Holds the sprinkler-specific options that ChooseSprinklerCommand writes into.
        /// </summary>
        IAddSprinklerToolOptions _toolOptions;
        ISprinklerRepository _sprinklerRepository;
        ISprinklerHeadRepository _sprinklerHeadRepository;
        
        #endregion

        #region Public properties

        /// <summary>
        /// The command's result is true only when a selection was copied into the tool options.
        /// </summary>
        public ResultDelegateCommand<object, bool> ChooseSprinklerCommand { get; private set; }

        public SprinklersWithHeadsListVM AvailableSprinklers
        {
            get { return _availableSprinklers; }
            set
            {
                _availableSprinklers = value;
                RaisePropertyChanged(() => AvailableSprinklers);
            }
        }
        SprinklersWithHeadsListVM _availableSprinklers;

        public SprinklerWithHeadsVM SelectedSprinkler
        {
            get { return _selectedSprinkler; }
            set
            {
                _selectedSprinkler = value;
                RaisePropertyChanged(() => SelectedSprinkler);
            }
        }
        SprinklerWithHeadsVM _selectedSprinkler;

        public SprinklerHeadVM SelectedHead
        {
            get { return _selectedHead; }
            set
            {
                _selectedHead = value;
                RaisePropertyChanged(() => SelectedHead);
            }
        }
        SprinklerHeadVM _selectedHead;

        public IToolOptions ToolOptions
        {
            get { return _toolOptions; }
            // The as cast stores null for an options object of any other type instead of throwing
            // here.
            set { _toolOptions = value as IAddSprinklerToolOptions; }
        }

        #endregion

        #region Constructor
        
        [ImportingConstructorAttribute]
        public AddSprinklerOptionsVM( ISprinklerRepository sprinklerRepo, ISprinklerHeadRepository sprinklerHeadRepo )
        {
            _sprinklerRepository = sprinklerRepo;
            _sprinklerHeadRepository = sprinklerHeadRepo;

            createCommands();
        }

        private void createCommands()
        {
            ChooseSprinklerCommand = new ResultDelegateCommand<object, bool>((object obj) =>
            {
                // Both a sprinkler and a head must be chosen; if either is missing, nothing is
                // copied and the command returns false.
                if( SelectedSprinkler != null && SelectedHead != null ){
                    // ToolOptions must already be set, or this throws.
                    _toolOptions.SprinklerId = ((SprinklerVM)SelectedSprinkler).Id;
                    _toolOptions.SprinklerHeadId = SelectedHead.Id;
                    _toolOptions.SprinklerHeadRadius = SelectedHead.Range;
                    _toolOptions.EfficiencyPerHour = SelectedHead.EfficiencyPerHour;
                    // The selected item is read through SprinklerVM for its Id and type, and this
                    // cast throws if it is not one.
                    _toolOptions.SprinklerType = ((SprinklerVM)SelectedSprinkler).SprinklerType.SprinklerType;
                    _toolOptions.SprinklerHeadAngle = SelectedHead.Angle;
                    _toolOptions.SprinklerHeadPressure = SelectedHead.Pressure;

                    return true;
                }

                return false;
            });
        }
        
        private void getSprinklersAndHeads()
        {
            // Replaces the whole list with every sprinkler from the repository, loaded through its
            // named session factory; the setter raises a change notification so the bound list
            // refreshes.
            AvailableSprinklers = LandetorEditableCollection<SprinklerWithHeadsVM, Sprinkler, SprinklersWithHeadsListVM>.GetList(_sprinklerRepository.SessionFactoryName,() => _sprinklerRepository.GetAll());
        }

        #endregion

        #region Navigation Members

        public bool IsNavigationTarget(NavigationContext navigationContext)
        {
            // Returning true lets Prism reuse this instance for every navigation to its view
            // rather than creating a new one.
            return true;
        }

        public void OnNavigatedFrom(NavigationContext navigationContext)
        {
       
        }

        public void OnNavigatedTo(NavigationContext navigationContext)
        {
            // The list is reloaded on every arrival, so repository changes made since the last
            // visit show up.
            getSprinklersAndHeads();
        }

        #endregion
    }
}
