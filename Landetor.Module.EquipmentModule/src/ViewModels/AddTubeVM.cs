/*
 * Backs a form for entering a new tube. MEF injects the tube and producer repositories and the
 * event aggregator. The producer pick list is loaded at construction and reloaded on every
 * ProducerEvent, and the name, price per meter and diameter are bound through change-notifying
 * properties. Executing AddTubeCommand adds the tube inside a unit of work and, if a tube comes
 * back, publishes a TubeEvent with its id.
 */
using System;
using System.ComponentModel.Composition;
using ISPrism.ViewModel.Common.Commands;
using Microsoft.Practices.Prism.Events;
using Microsoft.Practices.Prism.ViewModel;
using Landetor.Business.Core.Repository;
using Landetor.Common.ViewModel;
using Landetor.Common.Events;
using ISPrism.ViewModel.Common;
using Landetor.Model.DTO.Core;

namespace Landetor.Module.EquipmentModule.ViewModels
{
    [Export]
    public class AddTubeVM : NotificationObject
    {
        #region Privatefields
        private IProducerRepository     _producerRepository;
        private ITubeRepository         _tubeRepository;
        private IEventAggregator        _eventAggr;
        private string                  _tubeName;
        private double                 _tubePricePerMeter;
        private double                 _tubeDiameter;

        /// <summary>
        /// May stay null; onAddTube then sends Guid.Empty as the producer id.
        /// </summary>
        private ProducerVM              _selectedProducer;
        private ProducersVM             _producers;
        #endregion
        #region Properties

        public string TubeName
        {
            get { return _tubeName; }
            set
            {
                _tubeName = value;
                RaisePropertyChanged(() => TubeName);
            }
        }
        public double TubePricePerMeter
        {
            get { return _tubePricePerMeter; }
            set
            {
                _tubePricePerMeter = value;
                RaisePropertyChanged(() => TubePricePerMeter);
            }
        }
        public double TubeDiameter
        {
            get { return _tubeDiameter; }
            set
            {
                _tubeDiameter = value;
                RaisePropertyChanged(() => TubeDiameter);
            }
        }
        public ProducerVM SelectedProducer
        {
            get { return _selectedProducer; }
            set
            {
                _selectedProducer = value;
                RaisePropertyChanged(() => SelectedProducer);
            }
        }
        public ProducersVM ProducersList
        {
            get { return _producers; }
            set
            {
                _producers = value;
                RaisePropertyChanged(() => ProducersList);
            }
        }

        /// <summary>
        /// Wraps onAddTube; true means the repository returned a new tube.
        /// </summary>
        public IResultCommand<bool> AddTubeCommand { get;private set; }
        #endregion
        #region Constructor
        [ImportingConstructor]
        public AddTubeVM(ITubeRepository tubeRepo,
                         IProducerRepository producerRepo,
                         IEventAggregator eventAggr)
        {
            _tubeRepository = tubeRepo;
            _producerRepository = producerRepo;
            _eventAggr = eventAggr;
            AddTubeCommand = new ResultDelegateCommand<object,bool>(onAddTube);
            // Subscribing comes before the first load here, the reverse of AddSprinklerHeadVM;
            // either order works because getProducers needs only the producer repository, already
            // assigned above.
            subscribeToEvents();
            getProducers();
        }
        #endregion

        private bool onAddTube(object d)
        {
            Tube newItemDto = null;
            // The unit of work is opened on the tube repository's session factory and disposed
            // when the block ends, so AddTube runs inside it and the event below is published only
            // after disposal.
            using (ISPrism.ViewModel.Common.SessionHelper.UnitOfWorkFactory.GetUnitOfWork(_tubeRepository.SessionFactoryName))
            {
                // Reads the backing fields directly rather than the properties; the values are the
                // same, since the setters only store and notify.
                newItemDto = _tubeRepository.AddTube(_tubeName,
                                                     _tubePricePerMeter,
                                                     _tubeDiameter,
                                                     _selectedProducer != null ? _selectedProducer.Id : Guid.Empty);
            }
            // Null means nothing was added; the command then returns false and publishes nothing.
            if (newItemDto != null)
            {
                _eventAggr.GetEvent<TubeEvent>().Publish(new TubeEventArgs(newItemDto.Id, ViewModelEventType.Added));
                return true;
            }
            else
                return false;
        }
        private void getProducers()
        {
            // Passes a delegate to GetAll, not its result; setting ProducersList raises
            // PropertyChanged so the bound list switches to the new collection.
            ProducersList = LandetorEditableCollection<ProducerVM, Producer, ProducersVM>.GetList(_producerRepository.SessionFactoryName, () => _producerRepository.GetAll());
        }
        private void subscribeToEvents()
        {
            // Any ProducerEvent reloads the whole list regardless of its arguments, and
            // SelectedProducer is left as it was.
            _eventAggr.GetEvent<ProducerEvent>().Subscribe(args => getProducers());
        }
    }
}
