/*
 * Exposes the sprinkler selected in the scene to the settings view: its area, its radius limits
 * and the display names of its sprinkler and head, looked up through the repositories. Assigning
 * SceneObject subscribes to the object's property changes and calls sceneObjectChanged, which
 * reloads the names and copies the radius values into the view model. Later changes on the object
 * are routed by property name to the narrowest refresh. Radius edits flow the other way, from
 * SprinklerRadius onto the object, and two commands open detail views in the settings details
 * region.
 */
using System;
using System.ComponentModel.Composition;
using Microsoft.Practices.Prism.ViewModel;
using Landetor.Common.Designer.Scene;
using Microsoft.Practices.Prism.Regions;
using System.Windows.Input;
using Microsoft.Practices.Prism.Commands;
using Microsoft.Practices.Prism.Events;
using Landetor.Business.Core.Repository;
using Landetor.Common.ViewModel;

namespace Landetor.Module.DesignerModule.ViewModels.SceneObjectSettings
{
    [Export]
    public class SprinklerSettingsVM : NotificationObject, ISceneObjectSettingVM
    {
        #region Fields
        /// <summary>
        /// Only set through SceneObject, which also manages the PropertyChanged subscription.
        /// </summary>
        private Landetor.Common.Designer.Scene.ISprinkler _sceneObject;

        private IRegionManager _regionManager;
        private IEventAggregator _eventAggregator;
        private ISprinklerRepository _sprinklerRepo;
        private ISprinklerHeadRepository _sprinklerHeadRepo;

        /// <summary>
        /// Radius values shown in the view; only SprinklerRadius is written back to the scene
        /// object.
        /// </summary>
        private double _maxSprinklerRadius;
        private double _sprinklerRadius;
        private String _sprinklerName;
        private String _sprinklerHeadName;
        private double _minUsableSprinklerRadius;
        #endregion


        #region Public properties
        public ISceneObject SceneObject
        {
            get { return _sceneObject; }
            // Non-sprinkler objects become null through the as cast, so the handler is detached
            // from the old object and nothing is attached. The refresh then raises only
            // SceneObject and SprinklerArea, leaving the names and radii at their previous values.
            set
            {
                if (_sceneObject != null) _sceneObject.PropertyChanged -= _sceneObject_PropertyChanged;
                _sceneObject = value as ISprinkler;
                if (_sceneObject != null) _sceneObject.PropertyChanged += _sceneObject_PropertyChanged;
                sceneObjectChanged();
            }
        }

        /// <summary>
        /// Without a usable-area polygon the full circle is assumed, so radius 2 gives π·2·2 ≈
        /// 12.57; with a polygon, the area comes from Utils.PolyArea instead. Returns 0 when no
        /// sprinkler is set.
        /// </summary>
        public double SprinklerArea
        {
            get
            {
                if (_sceneObject == null) return 0;

                if (_sceneObject.UsableArea == null || _sceneObject.UsableArea.Count == 0)
                {
                    return Math.PI * _sceneObject.Radius * _sceneObject.Radius;
                }
                else
                {
                    return Landetor.Common.Designer.Utils.PolyArea(_sceneObject.UsableArea);
                }
            }
        }

        public String SprinklerName
        {
            get { return _sprinklerName; }
            set
            {
                _sprinklerName = value;
                this.RaisePropertyChanged(() => SprinklerName);
            }
        }

        public String SprinklerHeadName
        {
            get { return _sprinklerHeadName; }
            set
            {
                _sprinklerHeadName = value;
                this.RaisePropertyChanged(() => SprinklerHeadName);
            }
        }

        public double SprinklerRadius
        {
            get { return _sprinklerRadius; }
            // Besides notifying the view, writes the value straight onto the scene object, so
            // editing the radius in the view resizes the sprinkler.
            set
            {
                _sprinklerRadius = value;
                this.RaisePropertyChanged(() => SprinklerRadius);
                if (_sceneObject != null) _sceneObject.Radius = value;
            }
        }

        public double MaxSprinklerRadius
        {
            get { return _maxSprinklerRadius; }
            set
            {
                _maxSprinklerRadius = value;
                this.RaisePropertyChanged(() => MaxSprinklerRadius);
            }
        }

        public double MinUsableSprinklerRadius
        {
            get { return _minUsableSprinklerRadius; }
            private set
            {
                _minUsableSprinklerRadius = value;
                this.RaisePropertyChanged(() => MinUsableSprinklerRadius);
            }
        }

        public bool IsSprinklerConnectionSetPresent
        {
            get
            {
                return _sceneObject.ConnectionSet != null;
            }
        }



        public ICommand ChooseSprinklerCommand
        {
            get;
            private set;
        }

        public ICommand ShowSprinklerConnectionSetCommand
        {
            get;
            private set;
        }
        #endregion


        #region Constructor
        [ImportingConstructor]
        public SprinklerSettingsVM(IRegionManager regionManager, IEventAggregator eventAggr,
            ISprinklerRepository sprinklerRepo,
            ISprinklerHeadRepository sprinklerHeadRep)
        {
            _regionManager = regionManager;
            _eventAggregator = eventAggr;
            _sprinklerRepo = sprinklerRepo;
            _sprinklerHeadRepo = sprinklerHeadRep;

            createCommands();
        }

        #endregion


        #region Private methods
        /// <summary>
        /// Position changes only refresh SceneObject, Angle and Radius changes refresh
        /// SprinklerArea, and ConnectionSet refreshes the presence flag. A new sprinkler or head id
        /// reloads everything, and any other property name is ignored.
        /// </summary>
        void _sceneObject_PropertyChanged(object sender, System.ComponentModel.PropertyChangedEventArgs e)
        {
            if (e.PropertyName == "Position")
            {
                this.RaisePropertyChanged(() => SceneObject);
            }
            else if ((e.PropertyName == "Angle") || (e.PropertyName == "Radius"))
            {
                this.RaisePropertyChanged(() => SprinklerArea);
            }
            else if (e.PropertyName == "ConnectionSet")
            {
                this.RaisePropertyChanged(() => IsSprinklerConnectionSetPresent);
            } 
            else if (e.PropertyName == "SprinklerId" || e.PropertyName == "SprinklerHeadId")
            {
                sceneObjectChanged();
            }
        }

        /// <summary>
        /// If a repository lookup returns no view model, the matching name keeps its previous
        /// value. The head name is the head name, producer and drop dose, separated by commas.
        /// </summary>
        void sceneObjectChanged()
        {
            this.RaisePropertyChanged(() => SceneObject);
            this.RaisePropertyChanged(() => SprinklerArea);

            if (_sceneObject != null)
            {
                SprinklerPartialVM sprinklerVM = LandetorEditableVM<SprinklerPartialVM, Landetor.Model.DTO.Core.Sprinkler>
                    .GetById(_sprinklerRepo.SessionFactoryName,
                    () => _sprinklerRepo.GetById(_sceneObject.SprinklerId));
                if (sprinklerVM != null)
                {
                    SprinklerName = sprinklerVM.DisplayName;
                }

                SprinklerHeadPartialVM sprinklerHeadVM = LandetorEditableVM<SprinklerHeadPartialVM, Landetor.Model.DTO.Core.SprinklerHead>
                    .GetById(_sprinklerHeadRepo.SessionFactoryName,
                    () => _sprinklerHeadRepo.GetById(_sceneObject.SprinklerHeadId));

                if (sprinklerHeadVM != null)
                {
                    SprinklerHeadName = String.Format("{0}, {1}, {2}", 
                        sprinklerHeadVM.Name, 
                        sprinklerHeadVM.ProducerName, 
                        sprinklerHeadVM.DropDoseName);
                }

                // Assigning through the property setter also writes the radius back onto the scene
                // object; MinUsableSprinklerRadius has a private setter and is filled only here.
                SprinklerRadius = _sceneObject.Radius;
                MaxSprinklerRadius = _sceneObject.SprinklerHeadRadius;
                MinUsableSprinklerRadius = _sceneObject.MinUsableSprinklerHeadRadius;
                this.RaisePropertyChanged(() => IsSprinklerConnectionSetPresent);
            }
        }

        /// <summary>
        /// Both commands navigate the same details region and differ only in the target view name.
        /// </summary>
        void createCommands()
        {
            ChooseSprinklerCommand = new DelegateCommand(() =>
            {
                _regionManager.RequestNavigate(RegionNames.SceneObjectSettingsDetailsRegion, "SprinklerSettingsDetails");
            });

            ShowSprinklerConnectionSetCommand = new DelegateCommand(() =>
            {
                _regionManager.RequestNavigate(RegionNames.SceneObjectSettingsDetailsRegion, "SprinklerConnectionSetDetails");
            });
        }
        #endregion
    }
}
