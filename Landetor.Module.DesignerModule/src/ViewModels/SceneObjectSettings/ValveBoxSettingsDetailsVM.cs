/*
 * Lets the user pick the valve for the valve box currently selected in the scene. On each
 * navigation here, it reloads all valves from the repository into AvailableValves and preselects
 * the one whose id is first in the box's valve list. UpdateValveCommand writes the chosen valve's
 * id back as the box's only valve. Both steps read the scene's selection when they run, so they
 * act on whatever is selected at that moment.
 */
using System.Linq;
using System.ComponentModel.Composition;
using Landetor.Common.Designer.Scene;
using ISPrism.ViewModel.Common.Commands;
using Microsoft.Practices.Prism.Regions;
using Landetor.Common.ViewModel;
using Landetor.Business.Core.Repository;
using Microsoft.Practices.Prism.ViewModel;

namespace Landetor.Module.DesignerModule.ViewModels.SceneObjectSettings
{
	[Export]
	public class ValveBoxSettingsDetailsVM : NotificationObject, INavigationAware
	{
		IValveRepository _valveRepository;
		IScene _scene;

		ValveVM _selectedValve;
		public ValveVM SelectedValve
		{
			get { return _selectedValve; }
			set { 
					_selectedValve = value;
					RaisePropertyChanged(() => SelectedValve);
				}
		}

		ValvesVM _availableValves;
		public ValvesVM AvailableValves
		{
			get { return _availableValves; }
			set { 
					_availableValves = value;
					RaisePropertyChanged(() => AvailableValves);
				}
		}

		public ResultDelegateCommand<object, bool> UpdateValveCommand { get; private set; }
			 
		[ImportingConstructor]
		public ValveBoxSettingsDetailsVM(IScene scene, IValveRepository valveRepo)
		{
			_scene = scene;
			_valveRepository = valveRepo;
			createCommands();	
		}

		void createCommands()
		{
			UpdateValveCommand = new ResultDelegateCommand<object, bool>(obj =>
				{
					IValveBox valveBox = _scene.SelectedSceneObject as IValveBox;
					if(valveBox != null && SelectedValve != null)
					{
						// A valve box keeps a single valve here: the list is replaced through the
						// setter, whose notice refreshes the settings panel.
						valveBox.ValvesIds = new System.Collections.Generic.List<System.Guid> { SelectedValve.Id };
					}
					// Returns true even when nothing changed, such as when no valve box is
					// selected or no valve is chosen.
					return true;
				});
		}

		void getValves()
		{
			// A fresh list is built on each visit, so SelectedValve has to be looked up again in
			// it; OnNavigatedTo does that right after this call.
			AvailableValves = LandetorEditableCollection<ValveVM, Landetor.Model.DTO.Core.Valve, ValvesVM>.GetList(_valveRepository.SessionFactoryName, () =>
				{
					return _valveRepository.GetAll();
				});
		}

		public bool IsNavigationTarget(NavigationContext navigationContext)
		{
			// Returning true makes Prism reuse this one instance for every navigation request to
			// this view.
			return true;
		}

		public void OnNavigatedFrom(NavigationContext navigationContext)
		{
		}

		public void OnNavigatedTo(NavigationContext navigationContext)
		{
			getValves();
			IValveBox valve = _scene.SelectedSceneObject as IValveBox;
			if(valve != null)
			{
				// Only the first stored id is used; if no loaded valve has that id, the selection
				// becomes null.
				if(valve.ValvesIds.Count > 0)
				{
					SelectedValve = AvailableValves.FirstOrDefault(el => el.Id == valve.ValvesIds[0]);
				}
			}
			
		}
	}
}
