/*
 * Backs a form for creating a connector: the view binds name, price, producer, tube diameters,
 * type and size to the properties, and AddConnectorCommand sends them to the connector repository.
 * The constructor wires the command and subscribes to producer and culture events. It then fills
 * the producer list from the repository and the type and size lists from every value of their
 * enums. After a successful save, a ConnectorEvent of type Add carries the new id to other
 * listeners. Producer events reload the producer list, and culture changes rebuild the type and
 * size lists.
 */
using System;
using System.ComponentModel.Composition;
using Landetor.Business.Core.Repository;
using ISPrism.ViewModel.Common.Commands;
using Microsoft.Practices.Prism.ViewModel;
using Landetor.Model.DTO.Core;
using Landetor.Common.ViewModel;
using ISPrism.ViewModel.Common.Wrappers;
using Microsoft.Practices.Prism.Events;
using Landetor.Common.Events;
using ISPrism.ViewModel.Common;
using AutoMapper;

namespace Landetor.Module.EquipmentModule.ViewModels
{
    /// <summary>
    /// Exported under its own type, so views can import AddConnectorVM by type.
    /// </summary>
    [Export()]
    public class AddConnectorVM : NotificationObject
    {
        #region Private fields
        private IProducerRepository _producerRepository;
        private IConnectorRepository _connectorRepository;
        private IEventAggregator _eventAggr;
        private string _connectorName;
        private double _connectorPrice;
        private ProducerVM _selectedProducer;
        private ProducersVM _producers;
        private double _tubeInDiameter;
        private double _tubeOutDiameter;
        private ConnectorTypesVM _connectorTypesList;
        private ConnectorTypeVM _connectorType;
        private ConnectorSizesVM _connectorSizesList;
        private ConnectorSizeVM _connectorSize;
        #endregion

        #region Public fields
        public string ConnectorName
        {
            get
            {
                return _connectorName;
            }
            set
            {
                _connectorName = value;
                RaisePropertyChanged(() => ConnectorName);
            }
        }
        public double ConnectorPrice
        {
            get
            {
                return _connectorPrice;
            }
            set
            {
                _connectorPrice = value;
                RaisePropertyChanged(() => ConnectorPrice);
            }
        }
        public ProducerVM SelectedProducer
        {
            get
            {
                return _selectedProducer;
            }
            set
            {
                _selectedProducer = value;
                RaisePropertyChanged(() => SelectedProducer);
            }
        }
        public double TubeInDiameter
        {
            get
            {
                return _tubeInDiameter;
            }
            set
            {
                _tubeInDiameter = value;
                RaisePropertyChanged(() => TubeInDiameter);
            }
        }
        public double TubeOutDiameter
        {
            get
            {
                return _tubeOutDiameter;
            }
            set
            {
                _tubeOutDiameter = value;
                RaisePropertyChanged(() => TubeOutDiameter);
            }
        }
        public ConnectorTypeVM ConnectorType
        {
            get
            {
                return _connectorType;
            }
            set
            {
                _connectorType = value;
                RaisePropertyChanged(() => ConnectorType);
            }
        }
        public ConnectorTypesVM ConnectorTypesList
        {
            get
            {
                return _connectorTypesList;
            }
            set
            {
                _connectorTypesList = value;
                RaisePropertyChanged(() => ConnectorTypesList);
            }
        }
        public ConnectorSizeVM ConnectorSize
        {
            get
            {
                return _connectorSize;
            }
            set
            {
                _connectorSize = value;
                RaisePropertyChanged(() => ConnectorSize);
            }
        }
        public ConnectorSizesVM ConnectorSizesList
        {
            get
            {
                return _connectorSizesList;
            }
            set
            {
                _connectorSizesList = value;
                RaisePropertyChanged(() => ConnectorSizesList);
            }
        }
        public ProducersVM ProducersList
        {
            get
            {
                return _producers;
            }
            set
            {
                _producers = value;
                RaisePropertyChanged(() => ProducersList);
            }
        }
        #endregion

        #region Commands
        /// <summary>
        /// Returns true only when the repository gave back a connector, so the caller can tell
        /// whether the save happened.
        /// </summary>
        public IResultCommand<bool> AddConnectorCommand { get; private set; }
        #endregion

        #region Constructor

        [ImportingConstructor]
        public AddConnectorVM(IConnectorRepository connectorRepo, IProducerRepository producerRepo,
            IEventAggregator eventAggr)
        {
            this._connectorRepository = connectorRepo;
            this._producerRepository = producerRepo;
            this._eventAggr = eventAggr;

            AddConnectorCommand = new ResultDelegateCommand<object, bool>(d => onAddConnector(d));

            subscribeToEvents();
            getProducers();
            getConnectorTypes();
            getConnectorSizes();
        }
        #endregion

        #region Execute methods

        /// <summary>
        /// Saves the entered values inside a unit of work opened for the repository's session
        /// factory, which is disposed before the event is published. A missing producer is sent as
        /// Guid.Empty and a missing type or size as 0, so every argument always gets a value; for
        /// example, with no size chosen the size argument is 0. When the repository returns null,
        /// the method returns false and nothing is published.
        /// </summary>
        private bool onAddConnector(object d)
        {
            Connector result = null;
            using (SessionHelper.UnitOfWorkFactory.GetUnitOfWork(_connectorRepository.SessionFactoryName))
            {
                result = _connectorRepository.AddConnector(_connectorName, _connectorPrice,
                    _selectedProducer != null ? _selectedProducer.Id : Guid.Empty,
                    _tubeInDiameter, _tubeOutDiameter, ConnectorType != null ? (ConnectorType)ConnectorType.ConnectorType : 0,
                    ConnectorSize != null ? ConnectorSize.ConnectorSize : 0);
            }
            if (result == null)
                return false;
            // Listeners receive the new connector's id together with the Add event type.
            _eventAggr.GetEvent<ConnectorEvent>().Publish(new ConnectorEventArgs(result.Id, ViewModelEventType.Add));
            return true;
        }

        private void getProducers()
        {
            // Replaces ProducersList with a new collection built by GetList from the repository's
            // GetAll, and the setter raises one change for the whole list.
            ProducersList = LandetorEditableCollection<ProducerVM, Producer, ProducersVM>.GetList(_producerRepository.SessionFactoryName, () =>
                _producerRepository.GetAll());
        }

        private void getConnectorTypes()
        {
            // Enum.GetValues returns every declared value ordered by underlying value, so the list
            // has one entry per ConnectorType member; AutoMapper converts the array into the
            // view-model collection.
            var types = (ConnectorType[])Enum.GetValues(typeof(ConnectorType));
            ConnectorTypesList = Mapper.Map<ConnectorType[], ConnectorTypesVM>(types);
        }

        private void getConnectorSizes()
        {
            var types = (ConnectorSize[])Enum.GetValues(typeof(ConnectorSize));
            ConnectorSizesList = Mapper.Map<ConnectorSize[], ConnectorSizesVM>(types);
        }

        #endregion

        #region Subscribe to events
        private void subscribeToEvents()
        {
            // Any producer event reloads the whole producer list; the event arguments are not
            // examined.
            _eventAggr.GetEvent<ProducerEvent>().Subscribe(args =>
                getProducers()
            );
            // Sizes and types are mapped again from their enums, so both lists are rebuilt after
            // the culture changes.
            _eventAggr.GetEvent<CultureChangedEvent>().Subscribe(args =>
            {
                getConnectorSizes();
                getConnectorTypes();
            }
            );
        }
        #endregion


    }
}
