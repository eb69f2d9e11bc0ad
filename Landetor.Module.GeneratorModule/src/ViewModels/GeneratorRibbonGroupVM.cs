/*
 * Backs the generator ribbon group. Each Generate command navigates GenerateRegion to a view named
 * by a relative URI, and each Remove command clears one scene collection. Whether a command is
 * enabled depends only on the item counts of scene collections, and handlers on those collections'
 * CollectionChanged events ask the affected commands to query their state again.
 */
using ISPrism.ViewModel.Common.Commands;
using Microsoft.Practices.Prism.Commands;
using Microsoft.Practices.Prism.Regions;
using Microsoft.Practices.Prism.ViewModel;
using System.Collections.Specialized;
using System.ComponentModel.Composition;
using Landetor.Common.Designer.Scene;

namespace Landetor.Module.GeneratorModule.ViewModels
{
    /// <summary>
    /// MEF exports the class and supplies the region manager and scene through the importing
    /// constructor.
    /// </summary>
    [Export]
    public class GeneratorRibbonGroupVM : NotificationObject
    {
        #region Private members

        private IRegionManager _regionManager;
        private IScene _scene;

        #endregion

        public DelegateCommand GenerateAllCommand { get; private set; }

        public DelegateCommand GenerateSprinklersCommand { get; private set; }

        public DelegateCommand GenerateSectionsCommand { get; private set; }

        public DelegateCommand GenerateDrippersCommand { get; private set; }

        public DelegateCommand GenerateDitchesCommand { get; private set; }

        public DelegateCommand RemoveSprinklersCommand { get; private set; }

        public DelegateCommand RemoveSectionsCommand { get; private set; }

        public DelegateCommand RemoveDrippersCommand { get; private set; }

        public DelegateCommand RemoveDitchesCommand { get; private set; }

        [ImportingConstructor]
        public GeneratorRibbonGroupVM(IRegionManager regionManager, IScene scene)
        {
            _regionManager = regionManager;
            _scene = scene;

            createCommands();
        }

        #region Private methods

        private void createCommands()
        {
            // These handlers use command properties that are still null at this point. That only
            // works because no collection change fires before the assignments below; an event
            // raised earlier would throw NullReferenceException.
            _scene.Parcels.CollectionChanged += (object sender, NotifyCollectionChangedEventArgs args) =>
            {
                GenerateAllCommand.RaiseCanExecuteChanged();

                GenerateSprinklersCommand.RaiseCanExecuteChanged();
            };

            _scene.Sprinklers.CollectionChanged += (object sender, NotifyCollectionChangedEventArgs args) =>
            {
                GenerateAllCommand.RaiseCanExecuteChanged();

                GenerateSectionsCommand.RaiseCanExecuteChanged();

                RemoveSprinklersCommand.RaiseCanExecuteChanged();
            };

            _scene.FlowerBeds.CollectionChanged += (object sender, NotifyCollectionChangedEventArgs args) =>
            {
                GenerateAllCommand.RaiseCanExecuteChanged();

                GenerateDrippersCommand.RaiseCanExecuteChanged();
            };

            _scene.DrippingLines.CollectionChanged += (object sender, NotifyCollectionChangedEventArgs args) =>
            {
                RemoveDrippersCommand.RaiseCanExecuteChanged();

                GenerateDitchesCommand.RaiseCanExecuteChanged();

                // Sections must be regenerated also
                GenerateSectionsCommand.RaiseCanExecuteChanged();

                RemoveDitchesCommand.RaiseCanExecuteChanged();
            };

            _scene.Sections.CollectionChanged += (object sender, NotifyCollectionChangedEventArgs args) =>
            {
                GenerateDitchesCommand.RaiseCanExecuteChanged();

                RemoveSectionsCommand.RaiseCanExecuteChanged();
            };

            _scene.Ditches.CollectionChanged += (object sender, NotifyCollectionChangedEventArgs args) =>
            {
                RemoveDitchesCommand.RaiseCanExecuteChanged();
            };

            // RequestNavigate resolves the relative name "GenerateAll" against the views
            // registered for RegionNames.GenerateRegion. The other Generate commands do the same
            // with their own names.
            GenerateAllCommand = new DelegateCommand(() =>
            {
                _regionManager.RequestNavigate(RegionNames.GenerateRegion, new System.Uri("GenerateAll", System.UriKind.Relative));
            }, () => {
                // Enabled when any one of the three collections is non-empty. For example, a scene
                // holding only a flower bed enables this command, while GenerateSprinklers stays
                // disabled.
                return _scene.Parcels.Count > 0 || _scene.Sprinklers.Count > 0 || _scene.FlowerBeds.Count > 0;
            });
            GenerateSprinklersCommand = new DelegateCommand(() =>
            {
                _regionManager.RequestNavigate(RegionNames.GenerateRegion, new System.Uri("GenerateSprinklers", System.UriKind.Relative));
            }, () =>
            {
                return _scene.Parcels.Count > 0;
            });

            GenerateSectionsCommand = new DelegateCommand(() => 
            {
                _regionManager.RequestNavigate(RegionNames.GenerateRegion, new System.Uri("GenerateSections", System.UriKind.Relative));
            }, () =>
            {
                // Sections can be generated from sprinklers, from dripping lines, or from both.
                return _scene.Sprinklers.Count > 0 || _scene.DrippingLines.Count > 0;
            });

            GenerateDrippersCommand = new DelegateCommand(() => {
                _regionManager.RequestNavigate(RegionNames.GenerateRegion, new System.Uri("GenerateDrippers", System.UriKind.Relative));
            }, () => {
                return _scene.FlowerBeds.Count > 0;
            });

            GenerateDitchesCommand = new DelegateCommand(() =>
            {
                _regionManager.RequestNavigate(RegionNames.GenerateRegion, new System.Uri("GenerateDitches", System.UriKind.Relative));
            }, () =>
            {
                // Ditches need at least one section or dripping line.
                return _scene.Sections.Count > 0 || _scene.DrippingLines.Count > 0;
            });

            RemoveSprinklersCommand = new DelegateCommand(() =>
            {
                // The selection is cleared only when it is a sprinkler, so SelectedSceneObject
                // never points at a removed sprinkler; a selected object of another type is kept.
                if (_scene.SelectedSceneObject is ISprinkler)
                {
                    _scene.SelectedSceneObject = null;
                }
                _scene.Sprinklers.Clear();

                // These calls refresh the two commands right after Clear, in addition to whatever
                // the Sprinklers handler above raises.
                RemoveSprinklersCommand.RaiseCanExecuteChanged();
                GenerateAllCommand.RaiseCanExecuteChanged();
            }, () =>
            {
                return _scene.Sprinklers.Count > 0;
            });

            RemoveSectionsCommand = new DelegateCommand(() =>
            {
                // As with sprinklers, the selection is cleared only when it is a section.
                if (_scene.SelectedSceneObject is ISection)
                {
                    _scene.SelectedSceneObject = null;
                }
                _scene.Sections.Clear();

                RemoveSectionsCommand.RaiseCanExecuteChanged();
                GenerateAllCommand.RaiseCanExecuteChanged();
            }, () => {
                return _scene.Sections.Count > 0;
            });

            RemoveDrippersCommand = new DelegateCommand(() =>
            {
                // The selection is cleared only when it is a dripping line.
                if (_scene.SelectedSceneObject is IDrippingLine)
                {
                    _scene.SelectedSceneObject = null;
                }
                _scene.DrippingLines.Clear();

                // The DrippingLines handler above also refreshes the Ditches and Sections
                // commands, whose enabled state reads this collection.
                RemoveDrippersCommand.RaiseCanExecuteChanged();
                GenerateAllCommand.RaiseCanExecuteChanged();
            }, () => {
                return _scene.DrippingLines.Count > 0;
            });

            RemoveDitchesCommand = new DelegateCommand(() =>
            {
                // The selection is cleared only when it is a ditch.
                if (_scene.SelectedSceneObject is IDitch)
                {
                    _scene.SelectedSceneObject = null;
                }
                _scene.Ditches.Clear();

                // Only RemoveDitchesCommand is refreshed here, because no Generate command's
                // CanExecute reads Ditches.
                RemoveDitchesCommand.RaiseCanExecuteChanged();
            }, () =>
            {
                return _scene.Ditches.Count > 0;
            });
        }
        #endregion
    }
}
