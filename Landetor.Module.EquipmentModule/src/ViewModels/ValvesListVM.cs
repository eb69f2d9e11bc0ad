/*
 * Loads producers and valves from the repositories into editable view-model collections and keeps
 * them current. Valves reload through FilterValvesCommand and on any ValveEvent other than an
 * edit, and producers reload on every ProducerEvent. An in-place edit reaches valveEndEdit through
 * the collection's ItemEndEdit event, is saved inside a unit of work, and then announced as
 * Edited. A delete is announced as Deleted, which comes back through the subscription and reloads
 * the list.
 */
using Microsoft.Practices.Prism.Commands;
using Microsoft.Practices.Prism.Events;
using Microsoft.Practices.Prism.ViewModel;
using System.ComponentModel.Composition;
using System.Windows.Input;
using Landetor.Business.Core.Repository;
using Landetor.Common.Events;
using Landetor.Common.ViewModel;
using Landetor.Model.DTO.Core;
using ISPrism.ViewModel.Common;

namespace Landetor.Module.EquipmentModule.ViewModels
{
    /// <summary>
    /// Keeps the valve list in step with the filters and with valve and producer events from other
    /// views.
    /// </summary>
    [Export]
    public class ValvesListVM : NotificationObject
    {
        #region Private data members

        private IProducerRepository _producerRepository;
        private IValveRepository _valveRepository;
        private IEventAggregator _eventAggregator;

        private ProducersVM _producers;
        /// <summary>
        /// The producers again, with one blank entry at index 0 ahead of them.
        /// </summary>
        private ProducersVM _producersWithEmpty;
        private ValvesVM _valves;
        private ValveVM _selectedValve;

        private string _filterValveName;
        private ProducerVM _filterValveProducer;

        #endregion

        #region Public properties

        public ProducersVM ProducersList
        {
            get { return _producers; }
            set { _producers = value; RaisePropertyChanged(() => ProducersList); }
        }
        public ProducersVM ProducersListWithEmpty
        {
            get { return _producersWithEmpty; }
            set { _producersWithEmpty = value; RaisePropertyChanged(() => ProducersListWithEmpty); }
        }
        public ValvesVM Valves
        {
            get { return _valves; }
            set
            {
                // The first assignment, from the constructor, has no old collection to unhook.
                // Unhooking a replaced collection keeps its later edits from reaching
                // valveEndEdit.
                if (_valves != null)
                    _valves.ItemEndEdit -= valveEndEdit;
                _valves = value;
                // A null value would throw here, so every assignment must be a collection.
                _valves.ItemEndEdit += valveEndEdit;
                RaisePropertyChanged(() => Valves);
            }
        }
        public ValveVM SelectedValve { get { return _selectedValve; } set { _selectedValve = value; RaisePropertyChanged(() => SelectedValve); } }

        public string FilterValveName
        {
            get { return _filterValveName; }
            set
            {
                _filterValveName = value;
                RaisePropertyChanged(() => FilterValveName);
            }
        }
        public ProducerVM FilterValveProducer
        {
            get { return _filterValveProducer; }
            set
            {
                _filterValveProducer = value;
                RaisePropertyChanged(() => FilterValveProducer);
            }
        }

        #endregion

        #region Commands

        public ICommand DeleteValveCommand { get; private set; }
        public ICommand FilterValvesCommand { get; private set; }

        #endregion

        #region Constructor

        [ImportingConstructor]
        public ValvesListVM(IValveRepository valveRepo, IProducerRepository producerRepo, IEventAggregator eventAggr)
        {
            _valveRepository = valveRepo;
            _producerRepository = producerRepo;
            _eventAggregator = eventAggr;

            createCommands();
            subscribeToEvents();

            // Both filters are still null at this point, so the first valve load asks
            // GetByCriteria for name null and Guid.Empty.
            getProducersList();
            getValvesList();
        }

        private void createCommands()
        {
            FilterValvesCommand = new DelegateCommand(() =>
            {
                getValvesList();
            });
            // The command parameter must be the ValveVM to delete, because valveDelete reads its
            // Id.
            DeleteValveCommand = new DelegateCommand<ValveVM>((valve) =>
            {
                valveDelete(valve);
            });
        }

        private void subscribeToEvents()
        {
            _eventAggregator.GetEvent<ValveEvent>().Subscribe((args) =>
            {
                // Edits are skipped because this view raises them itself after an in-place edit.
                if (args.EventType != ViewModelEventType.Edited)
                    getValvesList();
            });
            _eventAggregator.GetEvent<ProducerEvent>().Subscribe((args) =>
            {
                getProducersList();
            });
        }

        private void getProducersList()
        {
            ProducersList = LandetorEditableCollection<ProducerVM, Producer, ProducersVM>.GetList(_producerRepository.SessionFactoryName, () => _producerRepository.GetAll());
            // Guid.Empty matches the value getValvesList sends when no producer filter is chosen.
            ProducersListWithEmpty = new ProducersVM();
            ProducersListWithEmpty.Add(new ProducerVM() { Id = System.Guid.Empty, Name = "" });
            // The producers are copied after the blank entry in ProducersList's order, so index 1
            // onward matches ProducersList index 0 onward.
            foreach (var prod in ProducersList)
                ProducersListWithEmpty.Add(prod);
        }

        #endregion

        #region Work methods

        /// <summary>
        /// The filters are read only when this runs, so changing them has no effect until
        /// FilterValvesCommand executes.
        /// </summary>
        private void getValvesList()
        {
            // The lambda reads the filter fields. For example, name "ab" with no producer chosen
            // calls GetByCriteria("ab", Guid.Empty). Assigning through Valves also moves the
            // ItemEndEdit hook onto the new collection.
            Valves = LandetorEditableCollection<ValveVM, Valve, ValvesVM>.GetList(_valveRepository.SessionFactoryName,
                () => _valveRepository.GetByCriteria(_filterValveName,
                _filterValveProducer == null ? System.Guid.Empty : _filterValveProducer.Id));
        }

        private void valveEndEdit(ValveVM item)
        {
            var valve = default(Valve);
            // The update runs inside a unit of work opened on the valve repository's session
            // factory and disposed when the block ends.
            using (var unitOfWork = SessionHelper.UnitOfWorkFactory.GetUnitOfWork(_valveRepository.SessionFactoryName))
            {
                // A valve with no producer is stored with Guid.Empty, the same value the filter
                // uses.
                valve = _valveRepository.UpdateValve(item.Id, item.Name, item.Price, item.Producer == null ? System.Guid.Empty : item.Producer.Id);
            }
            // A null result from UpdateValve publishes nothing.
            if (valve != null)
                _eventAggregator.GetEvent<ValveEvent>().Publish(new ValveEventArgs(item.Id, ViewModelEventType.Edited));
        }

        private void valveDelete(ValveVM item)
        {
            // The delete runs inside a unit of work. The event below is published only after that
            // unit of work is disposed.
            using (var unitOfWork = SessionHelper.UnitOfWorkFactory.GetUnitOfWork(_valveRepository.SessionFactoryName))
            {
                _valveRepository.DeleteById(item.Id);
            }
            // The resulting ValveEvent reloads this list too.
            _eventAggregator.GetEvent<ValveEvent>().Publish(new ValveEventArgs(item.Id, ViewModelEventType.Deleted));
        }

        #endregion
    }
}
