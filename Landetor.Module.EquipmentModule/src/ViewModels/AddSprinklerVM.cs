/*
 * Backs a form for creating a sprinkler from a name, comments, price and three selections. The
 * constructor fills three pick lists. Sprinkler types and connector sizes come from every enum
 * value, mapped by AutoMapper, and producers are loaded through the producer repository. It then
 * subscribes so that any ProducerEvent reloads the producers and a CultureChangedEvent remaps both
 * enum lists. AddSprinklerCommand saves through the sprinkler repository inside a unit of work,
 * substituting defaults for missing selections, and publishes a SprinklerEvent insert when a
 * sprinkler comes back.
 */
using AutoMapper;
using Microsoft.Practices.Prism.Commands;
using Microsoft.Practices.Prism.Events;
using Microsoft.Practices.Prism.ViewModel;
using System;
using System.ComponentModel.Composition;
using System.Linq.Expressions;
using Landetor.Business.Core.Repository;
using Landetor.Common.Events;
using Landetor.Common.ViewModel;
using Landetor.Model.DTO.Core;
using ISPrism.ViewModel.Common;
using ISPrism.ViewModel.Common.Commands;

namespace Landetor.Module.EquipmentModule.ViewModels
{
    [Export]
    public class AddSprinklerVM : NotificationObject
    {
        #region Private data members

        /// <summary>
        /// Rebuilt from the enum on construction and again on every culture change.
        /// </summary>
        private SprinklerTypesVM _sprinklerTypes;
        private string _sprinklerName;
        private string _sprinklerComments;
        private SprinklerTypeVM _selectedSprinklerType;
        /// <summary>
        /// Stays 0 when the user never sets a price, and is passed to the repository as is.
        /// </summary>
        private double _sprinklerPrice;
        /// <summary>
        /// Null until the user picks a producer; onAddSprinkler then sends Guid.Empty instead.
        /// </summary>
        private ProducerVM _selectedProducer;
        private ProducersVM _producersList;
        private ConnectorSizeVM _selectedConnectorSize;
        private ConnectorSizesVM _connectorSizes;

        private ISprinklerRepository _sprinklerRepository;
        private IEventAggregator _eventAggregator;
        private IProducerRepository _producerRepository;

        #endregion

        #region Public properties

        public String SprinklerName
        {
            get { return _sprinklerName; }
            set
            {
                _sprinklerName = value;
                RaisePropertyChanged(() => SprinklerName);
            }
        }

        public String SprinklerComments
        {
            get { return _sprinklerComments; }
            set
            {
                _sprinklerComments = value;
                RaisePropertyChanged(() => SprinklerComments);
            }
        }

        public double SprinklerPrice
        {
            get { return _sprinklerPrice; }
            set
            {
                _sprinklerPrice = value;
                RaisePropertyChanged(() => SprinklerPrice);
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

        /// <summary>
        /// Replaced by a new collection on every ProducerEvent; the reload does not clear
        /// SelectedProducer.
        /// </summary>
        public ProducersVM ProducersList
        {
            get { return _producersList; }
            set
            {
                _producersList = value;
                RaisePropertyChanged(() => ProducersList);
            }
        }

        public ConnectorSizeVM SelectedConnectorSize
        {
            get { return _selectedConnectorSize; }
            set
            {
                _selectedConnectorSize = value;
                RaisePropertyChanged(() => SelectedConnectorSize);
            }
        }

        public ConnectorSizesVM ConnectorSizes
        {
            get { return _connectorSizes; }
            set
            {
                _connectorSizes = value;
                RaisePropertyChanged(() => ConnectorSizes);
            }
        }

        public SprinklerTypesVM SprinklerTypes
        {
            get { return _sprinklerTypes; }
            set
            {
                _sprinklerTypes = value;
                RaisePropertyChanged(() => SprinklerTypes);
            }
        }

        public SprinklerTypeVM SelectedSprinklerType
        {
            get { return _selectedSprinklerType; }
            set
            {
                _selectedSprinklerType = value;
                RaisePropertyChanged(() => SelectedSprinklerType);
            }
        }

        #endregion

        #region Commands

        public IResultCommand<bool> AddSprinklerCommand { get; private set; }

        #endregion

        #region Constructor

        [ImportingConstructor]
        public AddSprinklerVM(ISprinklerRepository sprinklerRepository, IProducerRepository producerRepository,
            IEventAggregator eventAggregator)
        {
            _sprinklerRepository = sprinklerRepository;
            _eventAggregator = eventAggregator;
            _producerRepository = producerRepository;

            // The command parameter is ignored, and the bool result reports whether a sprinkler
            // was created.
            AddSprinklerCommand = new ResultDelegateCommand<object, bool>(onAddSprinkler);

            // The command exists before the lists load, and the event subscriptions are added
            // last.
            getSprinklerTypesList();
            getProducersList();
            getConnectorSizesList();
            subscribeToEvents();
        }

        private void getSprinklerTypesList()
        {
            // Enum.GetValues returns an array typed as the enum, so the cast holds and every
            // declared SprinklerType becomes one entry.
            var sprinklerTypes = (SprinklerType[])Enum.GetValues(typeof(SprinklerType));
            SprinklerTypes = Mapper.Map<SprinklerType[], SprinklerTypesVM>(sprinklerTypes);
        }

        private void getProducersList()
        {
            // The repository query is passed as a delegate, together with the session factory
            // name, instead of being run here.
            ProducersList = LandetorEditableCollection<ProducerVM, Producer, ProducersVM>.GetList(_producerRepository.SessionFactoryName, () => _producerRepository.GetAll());
        }

        private void getConnectorSizesList()
        {
            // The list includes ConnectorSize.Undefined, which is the same value onAddSprinkler
            // falls back to when nothing is selected.
            var connectorSizes = (ConnectorSize[])Enum.GetValues(typeof(ConnectorSize));
            ConnectorSizes = Mapper.Map<ConnectorSize[], ConnectorSizesVM>(connectorSizes);
        }

        #endregion

        #region Event subscribing

        private void subscribeToEvents()
        {
            // Every ProducerEvent reloads the whole list, whatever its event type.
            _eventAggregator.GetEvent<ProducerEvent>().Subscribe(args =>
            {
                getProducersList();
            });
            // Only the enum-based lists are rebuilt here; the producer list is left as loaded.
            _eventAggregator.GetEvent<CultureChangedEvent>().Subscribe(args =>
            {
                getSprinklerTypesList();
                getConnectorSizesList();
            });
        }

        #endregion

        private bool onAddSprinkler(object d)
        {
            var sprinkler = default(Sprinkler);
            using (var unitOfWork = SessionHelper.UnitOfWorkFactory.GetUnitOfWork(_sprinklerRepository.SessionFactoryName))
            {
                // Missing selections get defaults: a null type becomes SprinklerType.Sprinkler, a
                // null producer becomes Guid.Empty and a null connector becomes
                // ConnectorSize.Undefined. For example, with only a name and a price of 12.5
                // entered, the call is AddSprinkler(name, null, Sprinkler, 12.5, Guid.Empty,
                // Undefined).
                sprinkler = _sprinklerRepository.AddSprinkler(_sprinklerName, _sprinklerComments,
                    _selectedSprinklerType == null ? SprinklerType.Sprinkler : _selectedSprinklerType.SprinklerType,
                    _sprinklerPrice,
                    _selectedProducer == null ? Guid.Empty : _selectedProducer.Id,
                    _selectedConnectorSize == null ? ConnectorSize.Undefined : _selectedConnectorSize.ConnectorSize);
            }
            // A null sprinkler means nothing was saved, so no event is published and the command
            // returns false.
            if (sprinkler == null)
                return false;
            _eventAggregator.GetEvent<SprinklerEvent>().Publish(new SprinklerEventArgs(sprinkler.Id, ViewModelEventType.InsertObject));
            return true;
        }
    }
}
