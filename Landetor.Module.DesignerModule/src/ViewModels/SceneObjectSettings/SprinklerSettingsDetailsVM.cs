/*
 * Backs the sprinkler settings panel. On each navigation to it, it loads every sprinkler with its
 * heads from the repository and preselects the model and head that the scene's selected sprinkler
 * refers to. The user's choices land in SelectedSprinkler and SelectedHead. SaveSprinklerCommand
 * copies the head's range, angle, pressure and output and the model's Id and type onto the scene
 * sprinkler, then has the sprinkler rebuild its covered area. The scene and repository come from
 * MEF through the importing constructor and are held for the life of the view model.
 */
using System.Linq;
using System.ComponentModel.Composition;
using Microsoft.Practices.Prism.ViewModel;
using Microsoft.Practices.Prism.Regions;
using ISPrism.ViewModel.Common.Commands;
using Landetor.Common.Designer.Scene;
using Landetor.Common.ViewModel;
using Landetor.Business.Core.Repository;
using Landetor.Model.DTO.Core;

namespace Landetor.Module.DesignerModule.ViewModels.SceneObjectSettings
{
    /// <summary>
    /// Details of the sprinkler settings: lists sprinklers with heads and writes the chosen model
    /// and head into the selected sprinkler of the scene.
    /// </summary>
    [Export]
    public class SprinklerSettingsDetailsVM : NotificationObject, INavigationAware
    {
        #region Private fields

        IScene _scene;
        ISprinklerRepository _sprinklerRepository;

        #endregion

        #region Public properties

        /// <summary>
        /// Returns true only when the values were copied, so the caller can tell whether the scene
        /// sprinkler changed.
        /// </summary>
        public ResultDelegateCommand<object, bool> SaveSprinklerCommand { get; private set; }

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
        /// <summary>
        /// The chosen model, whose AvailableHeads supply the heads the user can pick.
        /// </summary>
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
        /// <summary>
        /// The source of the radius, angle, pressure and hourly output written on save.
        /// </summary>
        SprinklerHeadVM _selectedHead;

        #endregion

        #region Constructor

        /// <summary>
        /// MEF supplies the scene and the repository, and the command is created here so bindings
        /// find it as soon as the view model exists.
        /// </summary>
        [ImportingConstructor]
        public SprinklerSettingsDetailsVM(IScene scene, ISprinklerRepository sprinklerRepo)
        {
            _scene = scene;
            _sprinklerRepository = sprinklerRepo;

            createCommands();
        }

        private void createCommands()
        {
            // Returns false and changes nothing unless a sprinkler is selected in the scene and
            // both a model and a head are chosen; the head's values are written as the add
            // sprinkler tool writes them at placement.
            SaveSprinklerCommand = new ResultDelegateCommand<object, bool>((object obj) =>
            {
                ISprinkler sprinkler = _scene.SelectedSceneObject as ISprinkler;
                if (sprinkler != null && SelectedSprinkler != null && SelectedHead != null)
                {
                    // Radius and SprinklerHeadRadius both take the head's range, and Angle and
                    // SprinklerHeadAngle both take its arc. For example, a head with Range 12 and
                    // Angle 180 sets 12 on both radius fields and 180 on both angle fields.
                    sprinkler.Radius = SelectedHead.Range;
                    sprinkler.SprinklerHeadId = SelectedHead.Id;
                    sprinkler.SprinklerHeadRadius = SelectedHead.Range;
                    sprinkler.SprinklerId = SelectedSprinkler.Id;
                    sprinkler.EfficiencyPerHour = SelectedHead.EfficiencyPerHour;
                    sprinkler.SprinklerType = SelectedSprinkler.SprinklerType.SprinklerType;
                    sprinkler.SprinklerHeadAngle = SelectedHead.Angle;
                    sprinkler.SprinklerHeadPressure = SelectedHead.Pressure;
                    sprinkler.Angle = SelectedHead.Angle;
                    // Called after every value is set, so the area is built from the new radius
                    // and angle.
                    sprinkler.RecreateUsableArea();

                    return true;
                }

                return false;
            });
        }

        private void getSprinklersAndHeads()
        {
            // Passes the repository's session factory name and a GetAll query to GetList. The
            // result replaces the previous list and raises AvailableSprinklers.
            AvailableSprinklers = LandetorEditableCollection<SprinklerWithHeadsVM, Sprinkler, SprinklersWithHeadsListVM>.GetList(_sprinklerRepository.SessionFactoryName, () => _sprinklerRepository.GetAll());
        }

        #endregion

        #region Navigation Members

        public bool IsNavigationTarget(NavigationContext navigationContext)
        {
            // Any navigation request reuses this instance.
            return true;
        }

        public void OnNavigatedFrom(NavigationContext navigationContext)
        {
        }

        /// <summary>
        /// Reloads the list and selects the model and head the selected sprinkler uses, when they
        /// are in it.
        /// </summary>
        public void OnNavigatedTo(NavigationContext navigationContext)
        {
            getSprinklersAndHeads();

            // Cleared first, so an earlier choice does not survive when the scene object is not a
            // sprinkler or its model is missing from the reloaded list.
            SelectedSprinkler = null;
            SelectedHead = null;
            ISprinkler sprinkler = _scene.SelectedSceneObject as ISprinkler;
            if (sprinkler != null)
            {
                // Matched by Id because the reloaded list holds new instances; when nothing
                // matches, the selection stays null.
                SelectedSprinkler = AvailableSprinklers.FirstOrDefault(el => el.Id == sprinkler.SprinklerId);
                if (SelectedSprinkler != null && SelectedSprinkler.AvailableHeads != null)
                {
                    // The head is looked up only among the chosen model's heads, so a head Id
                    // belonging to another model leaves SelectedHead null.
                    SelectedHead = SelectedSprinkler.AvailableHeads.FirstOrDefault(el => el.Id == sprinkler.SprinklerHeadId);
                }
            }
        }

        #endregion
    }
}
