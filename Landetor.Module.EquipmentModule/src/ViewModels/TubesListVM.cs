/*
 * Drives a filterable, editable list of tubes. Tubes is loaded from the repository with the three
 * filter values as they stand at load time, and FilterTubesCommand reloads it. Because the Tubes
 * setter moves its ItemEndEdit handler to each new collection, every finished row edit is written
 * through UpdateTube and published as a TubeEvent update. Deletes remove the tube by id and
 * publish a delete. The class also listens to its own TubeEvent: inserts and deletes reload the
 * list, while updates do not. ProducerEvents rebuild both producer lists.
 */
using Microsoft.Practices.Prism.Commands;
using Microsoft.Practices.Prism.Events;
using Microsoft.Practices.Prism.ViewModel;
using System.ComponentModel.Composition;
using System.Linq.Expressions;
using System.Windows.Input;
using Landetor.Business.Core.Repository;
using Landetor.Common.Events;
using Landetor.Common.ViewModel;
using Landetor.Model.DTO.Core;
using ISPrism.ViewModel.Common;
using ISPrism.ViewModel.Common.Commands;
using ISPrism.ViewModel.Common.Wrappers;

namespace Landetor.Module.EquipmentModule.ViewModels
{
    [Export]
    public class TubesListVM : NotificationObject
    {
        #region Private data members

        private IProducerRepository _producerRepository;
        private ITubeRepository _tubeRepository;
        private IEventAggregator _eventAggregator;

        private ProducersVM _producers;
        /// <summary>
        /// A copy of the producer list with a blank entry first, so that a filter can select no
        /// producer.
        /// </summary>
        private ProducersVM _producersWithEmpty;
        private TubesVM _tubes;
        private TubeVM _selectedTube;

        /// <summary>
        /// The filter fields are read only when getTubesList runs, so changing them does not reload
        /// anything until FilterTubesCommand executes.
        /// </summary>
        private string _filterTubeName;
        private ProducerVM _filterTubeProducer;
        private int _filterTubeDiameter;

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
        public TubesVM Tubes
        {
            get { return _tubes; }
            set
            {
                // Detaching from the old collection stops it from still calling tubeEndEdit after
                // it has been replaced. The handler is attached to value without a check, so value
                // must not be null.
                if (_tubes != null)
                    _tubes.ItemEndEdit -= tubeEndEdit;
                _tubes = value;
                _tubes.ItemEndEdit += tubeEndEdit;
                RaisePropertyChanged(() => Tubes);
            }
        }
        public TubeVM SelectedTube { get { return _selectedTube; } set { _selectedTube = value; RaisePropertyChanged(() => SelectedTube); } }

        public string FilterTubeName
        {
            get { return _filterTubeName; }
            set
            {
                _filterTubeName = value; 
                RaisePropertyChanged(() => FilterTubeName);
            }
        }
        public ProducerVM FilterTubeProducer
        {
            get { return _filterTubeProducer; }
            set
            {
                _filterTubeProducer = value;
                RaisePropertyChanged(() => FilterTubeProducer);
            }
        }
        public int FilterTubeDiameter
        {
            get { return _filterTubeDiameter; }
            set
            {
                _filterTubeDiameter = value;
                RaisePropertyChanged(() => FilterTubeDiameter);
            }
        }

        #endregion

        #region Commands

        public ICommand DeleteTubeCommand { get; private set; }
        public ICommand FilterTubesCommand { get; private set; }

        #endregion

        #region Constructor

        [ImportingConstructor]
        public TubesListVM(ITubeRepository tubeRepo, IProducerRepository producerRepo, IEventAggregator eventAggr)
        {
            _tubeRepository = tubeRepo;
            _producerRepository = producerRepo;
            _eventAggregator = eventAggr;

            // Commands and subscriptions are in place before the first loads run.
            createCommands();
            subscribeToEvents();

            getProducersList();
            getTubesList();
        }

        private void createCommands()
        {
            FilterTubesCommand = new DelegateCommand(() =>
            {
                getTubesList();
            });
            // The parameter is the row's TubeVM, which is handed straight to tubeDelete.
            DeleteTubeCommand = new DelegateCommand<TubeVM>((spr) =>
            {
                tubeDelete(spr);
            });
        }

        private void subscribeToEvents()
        {
            _eventAggregator.GetEvent<TubeEvent>().Subscribe((args) =>
            {
                // UpdateObject events are skipped, so a row edit made here does not replace the
                // Tubes collection under the user. Inserts and deletes, including this class's own
                // deletes, reload the list with the current filters.
                if (args.EventType != ViewModelEventType.UpdateObject)
                    getTubesList();
            });
            _eventAggregator.GetEvent<ProducerEvent>().Subscribe((args) =>
            {
                getProducersList();
            });
        }

        private void getProducersList()
        {
            ProducersList = LandetorEditableCollection<ProducerVM, Producer, ProducersVM>.GetList(_producerRepository.SessionFactoryName, () => _producerRepository.GetAll());
            // Rebuilt from scratch on each call; for producers A and B it becomes ["", A, B].
            ProducersListWithEmpty = new ProducersVM();
            // The blank entry's Guid.Empty id is the same value getTubesList sends when no
            // producer filter is set, so choosing it has the same effect as having no filter.
            ProducersListWithEmpty.Add(new ProducerVM() { Id = System.Guid.Empty, Name = "" });
            foreach(var prod in ProducersList)
                ProducersListWithEmpty.Add(prod);
        }

        #endregion

        #region Work methods

        private void getTubesList()
        {
            // The lambda reads the filter fields when it is invoked, and a null producer filter is
            // sent as Guid.Empty.
            Tubes = LandetorEditableCollection<TubeVM, Tube, TubesVM>.GetList(_tubeRepository.SessionFactoryName,
                () => _tubeRepository.GetByCriteria(_filterTubeName,
                _filterTubeProducer == null ? System.Guid.Empty : _filterTubeProducer.Id,
                _filterTubeDiameter));
        }

        /// <summary>
        /// Runs for each row of the current Tubes collection when its edit ends, and saves all of
        /// the row's editable fields.
        /// </summary>
        private void tubeEndEdit(TubeVM item)
        {
            var tube = default(Tube);
            using (var unitOfWork = SessionHelper.UnitOfWorkFactory.GetUnitOfWork(_tubeRepository.SessionFactoryName))
            {
                // A row without a producer is saved with Guid.Empty as its producer id.
                tube = _tubeRepository.UpdateTube(item.Id, item.Name, item.PricePerMeter, item.Diameter, item.Producer == null ? System.Guid.Empty : item.Producer.Id);
            }
            // Only a non-null result is published, as an update, and this class's own subscription
            // ignores it.
            if (tube != null)
                _eventAggregator.GetEvent<TubeEvent>().Publish(new TubeEventArgs(item.Id, ViewModelEventType.UpdateObject));
        }

        private void tubeDelete(TubeVM item)
        {
            using (var unitOfWork = SessionHelper.UnitOfWorkFactory.GetUnitOfWork(_tubeRepository.SessionFactoryName))
            {
                _tubeRepository.DeleteById(item.Id);
            }
            // Published whether or not the delete removed anything, and this class's own
            // subscription then reloads the tube list.
            _eventAggregator.GetEvent<TubeEvent>().Publish(new TubeEventArgs(item.Id, ViewModelEventType.DeleteObject));
        }

        #endregion
    }
}
