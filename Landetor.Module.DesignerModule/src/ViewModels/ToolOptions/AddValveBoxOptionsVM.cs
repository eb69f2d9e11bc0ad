/*
 * A view model lets the user choose a valve for the add-valve-box tool. Each time it is navigated
 * to, it reloads all valves from the valve repository into AvailableValves. ChooseValveCommand
 * then copies the selected valve's Id into the tool options. ToolOptions must hold an
 * IAddValveBoxToolOptions before the command runs with a valve selected, because the command
 * writes straight into it.
 */
using System.ComponentModel.Composition;
using Landetor.Common.Designer.Tool;
using ISPrism.ViewModel.Common.Commands;
using Microsoft.Practices.Prism.Regions;
using Landetor.Common.ViewModel;
using Microsoft.Practices.Prism.ViewModel;
using Landetor.Model.DTO.Core;
using Landetor.Business.Core.Repository;

namespace Landetor.Module.DesignerModule.ViewModels.ToolOptions
{
    [Export]
    public class AddValveBoxOptionsVM : NotificationObject, INavigationAware
    {
        private IValveRepository _valveRepository;
        private IAddValveBoxToolOptions _toolOptions;
        private ValveVM _selectedValve;
        private ValvesVM _availableValves;

        public ValvesVM AvailableValves
        {
            get
            {
                return _availableValves;
            }
            set
            {
                _availableValves = value;
                RaisePropertyChanged(() => AvailableValves);
            }
        }

        public ValveVM SelectedValve
        {
            get
            {
                return _selectedValve;
            }
            set
            {
                _selectedValve = value;
                RaisePropertyChanged(() => SelectedValve);
            }
        }

        public IToolOptions ToolOptions
        {
            get
            {
                return _toolOptions;
            }
            set
            {
                // The cast gives null for any other IToolOptions implementation, so both the
                // stored options and the getter's result become null.
                _toolOptions = value as IAddValveBoxToolOptions;
            }
        }

        public ResultDelegateCommand<object, bool> ChooseValveCommand { get; private set; }

        [ImportingConstructor]
        public AddValveBoxOptionsVM(IValveRepository valveRepo)
        {
            _valveRepository = valveRepo;

            createCommands();
        }

        private void createCommands()
        {
            // The command parameter is ignored. With no selection it returns false and leaves the
            // options untouched; otherwise it writes the Id and returns true.
            ChooseValveCommand = new ResultDelegateCommand<object, bool>((obj) =>
                {
                    if (SelectedValve == null)
                        return false;
                    _toolOptions.ValveId = SelectedValve.Id;
                    return true;
                });
        }

        private void getValves()
        {
            // The list is assigned through the property so bound views get a change notification.
            // GetAll is handed over as a delegate, together with the repository's session factory
            // name, rather than called here.
            AvailableValves = ValvesVM.GetList(_valveRepository.SessionFactoryName,
                    () => _valveRepository.GetAll());
        }

        #region INavigationAware

        public bool IsNavigationTarget(NavigationContext navigationContext)
        {
            // Returning true for every request makes Prism reuse this existing instance for any
            // navigation to the view.
            return true;
        }

        public void OnNavigatedFrom(NavigationContext navigationContext)
        {
        }

        public void OnNavigatedTo(NavigationContext navigationContext)
        {
            // Valves are reloaded on every visit, so repository changes show up; SelectedValve is
            // not cleared.
            getValves();
        }
        #endregion
    }
}
