/*
 * Presents the selected valve box and a display name for its valve, and offers a command that
 * opens the valve selection details view. Assigning SceneObject moves the property-change
 * subscription to the new object and raises SceneObject and ValveName. Later changes on the object
 * raise one or both of these.
 */
using System;
using System.ComponentModel.Composition;
using Microsoft.Practices.Prism.ViewModel;
using Landetor.Common.Designer.Scene;
using Landetor.Common.ViewModel;
using System.Windows.Input;
using Microsoft.Practices.Prism.Regions;
using Microsoft.Practices.Prism.Commands;
using System.ComponentModel;
using Landetor.Business.Core.Repository;

namespace Landetor.Module.DesignerModule.ViewModels.SceneObjectSettings
{
	[Export]
	public class ValveBoxSettingsVM : NotificationObject, ISceneObjectSettingVM
	{
        #region Fields
        private IValveBox _sceneObject;
        private IValveRepository _valveRepository;
        private IRegionManager _regionManager;
        #endregion


        #region Public properties
        public ISceneObject SceneObject
        {
            get { return _sceneObject; }
            set
            {
                if (_sceneObject != null) _sceneObject.PropertyChanged -= _sceneObject_PropertyChanged;
                // Objects that are not valve boxes become null, so nothing is subscribed and
                // ValveName reads as an empty string.
                _sceneObject = value as IValveBox;
                if (_sceneObject != null) _sceneObject.PropertyChanged += _sceneObject_PropertyChanged;
                sceneObjectChanged();
            }
        }

        /// <summary>
        /// Computed on every read: only the first valve id is used, and it is fetched from the
        /// repository each time. For example, a valve named V1 from producer P gives "V1, P".
        /// Returns an empty string when no box is set, the box has no valves, or the lookup finds
        /// nothing.
        /// </summary>
        public String ValveName
        {
            get
            {
                if ((_sceneObject == null) || (_sceneObject.ValvesIds.Count == 0)) return "";
                var valveId = _sceneObject.ValvesIds[0];

                ValveVM vVM = LandetorEditableVM<ValveVM, Landetor.Model.DTO.Core.Valve>.GetById(_valveRepository.SessionFactoryName,
                    () => _valveRepository.GetById(valveId));

                if (vVM != null)
                {
                    return String.Format("{0}, {1}", vVM.Name, vVM.Producer.Name);
                }
                else
                {
                    return "";
                }
            }
        }

        public ICommand ChooseValveCommand
        {
            get;
            private set;
        }
        #endregion


        #region Constructor
        [ImportingConstructor]
        public ValveBoxSettingsVM(IValveRepository valveRepo, IRegionManager regionManager)
        {
            _valveRepository = valveRepo;
            _regionManager = regionManager;
            createCommands();
        }

        #endregion

        #region Private methods
        void createCommands()
        {
            ChooseValveCommand = new DelegateCommand(() =>
                _regionManager.RequestNavigate(RegionNames.SceneObjectSettingsDetailsRegion, "ValveBoxSettingsDetails"));
        }
        #endregion
        #region Event handlers
        /// <summary>
        /// Position and Angle changes cannot affect the valve name, so they skip the repository
        /// lookup that ValveName triggers; every other property refreshes both.
        /// </summary>
        void _sceneObject_PropertyChanged(object sender, PropertyChangedEventArgs e)
        {
            if ((e.PropertyName == "Position") || (e.PropertyName == "Angle"))
            {
                this.RaisePropertyChanged(() => SceneObject);
            }
            else
            {
                sceneObjectChanged();
            }
        }
        #endregion


        void sceneObjectChanged()
        {
            this.RaisePropertyChanged(() => SceneObject);
            this.RaisePropertyChanged(() => ValveName);
        }
	}
}
