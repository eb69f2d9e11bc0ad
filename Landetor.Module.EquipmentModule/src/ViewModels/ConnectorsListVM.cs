/*
 * Shows a filterable list of connectors together with the producer, connector type and connector
 * size lists that feed its filter and edit fields. Filter properties only store values; the filter
 * command reruns getConnectorsList, which turns each unset filter into a neutral value
 * (Guid.Empty, 0 or NONE) and queries the repository. Each loaded connector collection is hooked
 * so that finishing a row edit writes the row back through UpdateConnector and publishes an Edit
 * ConnectorEvent, while the delete command removes a connector and publishes a Delete event.
 * ConnectorEvents other than Edit reload the connectors, ProducerEvents reload the producers, and
 * a culture change rebuilds the size, type and connector lists.
 */
using System;
using System.Windows.Input;
using AutoMapper;
using Microsoft.Practices.Prism.Commands;
using Microsoft.Practices.Prism.Events;
using Microsoft.Practices.Prism.ViewModel;
using System.ComponentModel.Composition;
using ISPrism.ViewModel.Common;
using Landetor.Business.Core.Repository;
using Landetor.Common.Events;
using Landetor.Common.ViewModel;
using Landetor.Model.DTO.Core;



namespace Landetor.Module.EquipmentModule.ViewModels
{
    [Export]
    public class ConnectorsListVM : NotificationObject
    {
        #region Members

        private IProducerRepository _producerRepository;
        private IConnectorRepository _connectorRepository;
        private IEventAggregator _eventAggregator;

        private ProducersVM _producers;
        /// <summary>
        /// Same producers as ProducersList with a blank Guid.Empty entry in front, so "no producer"
        /// can be picked.
        /// </summary>
        private ProducersVM _producersWithEmpty;
        private ConnectorsVM _connectors;
        private ConnectorVM _selectedConnector;
        private ConnectorTypesVM _connectorTypes;
        private ConnectorTypesVM _connectorTypesWithEmpty;
        private ConnectorSizesVM _connectorSizes;
        /// <summary>
        /// Sizes with a blank NONE entry inserted at index 0.
        /// </summary>
        private ConnectorSizesVM _connectorSizesWithEmpty;
        private string _filterConnectorName;
        private ProducerVM _filterConnectorProducer;
        /// <summary>
        /// Null means no filter on this diameter; the query then receives 0.
        /// </summary>
        private double? _filterTubeInDiameter;
        private double? _filterTubeOutDiameter;
        private ConnectorTypeVM _filterConnectorType;
        private ConnectorSizeVM _filterConnectorSize;

        #endregion


        #region Properties

        public ProducersVM ProducersList
        {
            get { return _producers; }
            set
            {
                _producers = value;
                RaisePropertyChanged(() => ProducersList);
            }
        }

        public ProducersVM ProducersListWithEmpty
        {
            get { return _producersWithEmpty; }
            set
            {
                _producersWithEmpty = value;
                RaisePropertyChanged(() => ProducersListWithEmpty);
            }
        }

        public ConnectorSizesVM ConnectorSizes
        {
            get 
            {
                return _connectorSizes;
            }
            set
            {
                _connectorSizes = value;
                RaisePropertyChanged(() => ConnectorSizes);
            }
        }

        public ConnectorSizesVM ConnectorSizesListWithEmpty
        {
            get
            {
                return _connectorSizesWithEmpty;
            }
            set
            {
                _connectorSizesWithEmpty = value;
                RaisePropertyChanged(() => ConnectorSizesListWithEmpty);
            }
        }

        public ConnectorTypesVM ConnectorTypes 
        {
            get 
            {
                return _connectorTypes;
            }
            set 
            {
                _connectorTypes = value;
                RaisePropertyChanged(() => ConnectorTypes);
            }
        }

        public ConnectorTypesVM ConnectorTypesListWithEmpty
        {
            get { return _connectorTypesWithEmpty; }
            set
            {
                _connectorTypesWithEmpty = value;
                RaisePropertyChanged(() => ConnectorTypesListWithEmpty);
            }
        }

        public ConnectorsVM Connectors
        {
            get { return _connectors; }
            set
            {
                // Unhooks the previous collection first, so edits made to a replaced collection no
                // longer reach connectorEndEdit.
                if (_connectors != null)
                    _connectors.ItemEndEdit -= connectorEndEdit;

                _connectors = value;
                // Each newly assigned collection gets the end-edit hook; this is the only path by
                // which row edits reach the repository.
                _connectors.ItemEndEdit += connectorEndEdit;

                RaisePropertyChanged(() => Connectors);
            }
        }

        public ConnectorVM SelectedConnector
        {
            get { return _selectedConnector; }
            set
            {
                _selectedConnector = value;
                RaisePropertyChanged(() => SelectedConnector);
            }
        }

        public string FilterConnectorName
        {
            get { return _filterConnectorName; }
            set
            {
                _filterConnectorName = value;
                RaisePropertyChanged(() => FilterConnectorName);
            }
        }
        
        public ProducerVM FilterConnectorProducer 
        {
            get { return _filterConnectorProducer; }
            set
            {
                _filterConnectorProducer = value;
                RaisePropertyChanged(() => FilterConnectorProducer);
            }
        }

        public double? FilterTubeInDiameter
        {
            get { return _filterTubeInDiameter; }
            set
            {
                _filterTubeInDiameter = value;
                RaisePropertyChanged(() => FilterTubeInDiameter);
            }
        }

        public double? FilterTubeOutDiameter
        {
            get { return _filterTubeOutDiameter; }
            set
            {
                _filterTubeOutDiameter = value;
                RaisePropertyChanged(() => FilterTubeOutDiameter);
            }
        }

        public ConnectorTypeVM FilterConnectorType
        {
            get { return _filterConnectorType; }
            set
            {
                _filterConnectorType = value;
                RaisePropertyChanged(() => FilterConnectorType);
            }
        }

        public ConnectorSizeVM FilterConnectorSize
        {
            get { return _filterConnectorSize; }
            set
            {
                _filterConnectorSize = value;
                RaisePropertyChanged(() => FilterConnectorSize);
            }
        }
        #endregion


        #region Commands

        public ICommand DeleteConnectorCommand { get; private set; }
        public ICommand FilterConnectorsCommand { get; private set; }

        #endregion


        [ImportingConstructor]
        public ConnectorsListVM(IConnectorRepository connectorRepo, IProducerRepository producerRepo, IEventAggregator eventAggr)
        {
            this._connectorRepository = connectorRepo;
            this._producerRepository = producerRepo;
            this._eventAggregator = eventAggr;

            // Commands and subscriptions are set up before the first loads, which then fill every
            // list through the notifying setters.
            createCommands();
            subscribeToEvents();

            getProducersList();
            getConnectorsList();
            getConnectorTypesList();
            getConnectorSizesList();
        }

        private void createCommands()
        {
            // Filter values are read only when this runs, so changing a filter property leaves the
            // shown list unchanged until the command executes.
            this.FilterConnectorsCommand = new DelegateCommand(() => { getConnectorsList(); });
            this.DeleteConnectorCommand = new DelegateCommand<ConnectorVM>((spr) => connectorDelete(spr));
        }

        private void subscribeToEvents()
        {
            this._eventAggregator.GetEvent<ConnectorEvent>().Subscribe((args) =>
            {
                // Edit events are skipped, including the ones this class publishes after saving a
                // row, because a reload would replace the collection whose row was just edited.
                if (args.EventType != ViewModelEventType.Edit)
                {
                    getConnectorsList();
                }
            });

            this._eventAggregator.GetEvent<ProducerEvent>().Subscribe((args) =>
            {
                getProducersList();
            });

            _eventAggregator.GetEvent<CultureChangedEvent>().Subscribe((args) =>
            {
                // Sizes and types are rebuilt before the connectors are reloaded.
                getConnectorSizesList();
                getConnectorTypesList();
                getConnectorsList();
            });
        }

        private void getProducersList()
        {
            ProducersList = LandetorEditableCollection<ProducerVM, Producer, ProducersVM>.GetList(_producerRepository.SessionFactoryName, () => _producerRepository.GetAll());

            // Rebuilt from the freshly loaded ProducersList on every call: a blank producer with
            // Guid.Empty, which matches the id sent when no producer is chosen, followed by the
            // same ProducerVM items.
            ProducersListWithEmpty = new ProducersVM();
            ProducersListWithEmpty.Add(new ProducerVM() { Id = Guid.Empty, Name = "" });
            foreach (ProducerVM prod in ProducersList)
            {
                ProducersListWithEmpty.Add(prod);
            }
        }

        private void getConnectorsList()
        {
            // Example: name "A", no producer, inner diameter 12 and nothing else set gives
            // GetByCriteria("A", Guid.Empty, 12, 0, ConnectorType.NONE, ConnectorSize.NONE).
            Connectors = LandetorEditableCollection<ConnectorVM, Connector, ConnectorsVM>.GetList(_connectorRepository.SessionFactoryName,
                () => _connectorRepository.GetByCriteria(this._filterConnectorName, 
                (this._filterConnectorProducer != null) ? this._filterConnectorProducer.Id : Guid.Empty,
                (this._filterTubeInDiameter != null) ? (double)this._filterTubeInDiameter : 0,
                (this._filterTubeOutDiameter != null) ? (double)this._filterTubeOutDiameter : 0,
                (this._filterConnectorType != null) ? this._filterConnectorType.ConnectorType : ConnectorType.NONE,
                (this._filterConnectorSize != null) ? this._filterConnectorSize.ConnectorSize : ConnectorSize.NONE));
        }

        private void getConnectorTypesList()
        {
            // Enum.GetValues returns every member of ConnectorType, NONE included, so both mapped
            // lists contain it.
            ConnectorType[] tt = (ConnectorType[])Enum.GetValues(typeof(ConnectorType));

            ConnectorTypes = Mapper.Map<ConnectorType[], ConnectorTypesVM>(tt);
            // Mapped a second time, so this is a collection separate from ConnectorTypes.
            ConnectorTypesListWithEmpty = Mapper.Map<ConnectorType[], ConnectorTypesVM>(tt);
        }

        private void getConnectorSizesList()
        {
            ConnectorSize[] tt = (ConnectorSize[])Enum.GetValues(typeof(ConnectorSize));

            ConnectorSizes = Mapper.Map<ConnectorSize[], ConnectorSizesVM>(tt);
            ConnectorSizesListWithEmpty = Mapper.Map<ConnectorSize[], ConnectorSizesVM>(tt);
            // The blank item carries ConnectorSize.NONE, the same value the filter and the update
            // send when no size is set.
            ConnectorSizesListWithEmpty.Insert(0, new ConnectorSizeVM() { Name = "", ConnectorSize = ConnectorSize.NONE });
        }

        /// <summary>
        /// Runs from the collection's ItemEndEdit once a row edit finishes.
        /// </summary>
        private void connectorEndEdit(ConnectorVM item)
        {
            Connector result = null;

            using (var landetorUnitOfWork = ISPrism.ViewModel.Common.SessionHelper.UnitOfWorkFactory.GetUnitOfWork(_connectorRepository.SessionFactoryName))
            {
                // A missing producer, type or size on the row is sent as Guid.Empty or NONE,
                // matching the filter's neutral values.
                result =
                    _connectorRepository.UpdateConnector(item.Id, item.Name, item.Price,
                    (item.Producer != null) ? item.Producer.Id : Guid.Empty, item.TubeInDiameter, item.TubeOutDiameter,
                    (item.ConnectorType != null) ? item.ConnectorType.ConnectorType : ConnectorType.NONE,
                    (item.ConnectorSize != null) ? item.ConnectorSize.ConnectorSize : ConnectorSize.NONE);
            }

            // Edit is published only when the repository returns a connector; this class's own
            // subscription ignores Edit, so the list is not reloaded.
            if (result != null)
            {
                this._eventAggregator.GetEvent<ConnectorEvent>().Publish(new ConnectorEventArgs(item.Id, ViewModelEventType.Edit));
            }
        }

        private void connectorDelete(ConnectorVM item)
        {
            using (var landetorUnitOfWork = ISPrism.ViewModel.Common.SessionHelper.UnitOfWorkFactory.GetUnitOfWork(_connectorRepository.SessionFactoryName))
            {
                _connectorRepository.DeleteById(item.Id);
            }

            // Published after the unit of work has closed; the ConnectorEvent subscription reloads
            // the list on Delete.
            this._eventAggregator.GetEvent<ConnectorEvent>().Publish(new ConnectorEventArgs(item.Id, ViewModelEventType.Delete));
           
        }
    }
}
