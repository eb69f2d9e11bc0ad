/*
 * Shows an editable, filterable list of sprinklers and keeps it in step with edits, deletions and
 * other sprinkler events. The filter properties are read only when getSprinklersList runs, which
 * happens on construction, on FilterSprinklersCommand and on events. Each finished row edit is
 * saved through the repository, announced as a SprinklerEvent of type Edit and pushed to the
 * scene. Deletes are announced the same way with Delete, and the class reloads itself on any
 * non-Edit sprinkler event. The type, size and producer lists each come in two forms, one with a
 * blank first entry whose value is 0 or Guid.Empty.
 */
using System;
using System.ComponentModel.Composition;
using Landetor.Business.Core.Repository;
using System.Windows.Input;
using Microsoft.Practices.Prism.Commands;
using Microsoft.Practices.Prism.ViewModel;
using Landetor.Model.DTO.Core;
using Landetor.Common.ViewModel;
using ISPrism.ViewModel.Common.Wrappers;
using Microsoft.Practices.Prism.Events;
using Landetor.Common.Events;
using ISPrism.ViewModel.Common;
using AutoMapper;
using Landetor.Common.Designer.Scene;

namespace Landetor.Module.EquipmentModule.ViewModels
{
    [Export()]
    public class SprinklersListVM : NotificationObject
    {
        #region Private fields
        private ISprinklerRepository _sprinklersRepository;
        private IProducerRepository _producerRepository;
        private IEventAggregator _eventAggregator;
        private SprinklersVM _sprinklers;
        private SprinklerTypesVM _sprinklerTypes;
        private SprinklerTypesVM _sprinklerTypesWithEmpty;
        private SprinklerVM _selectedSprinkler;
        private ProducersVM _producers;
        private ProducersVM _producersWithEmpty;
        private ConnectorSizesVM _connectorSizes;
        private ConnectorSizesVM _connectorSizeWithEmpty;
        //Filter
        private string _filterSprinklerName;
        /// <summary>
        /// Filter values: a null filter is sent to GetByCriteria as 0 or Guid.Empty, while the name
        /// is passed as it is, null included.
        /// </summary>
        private SprinklerTypeVM _filterSprinklerType;
        private ProducerVM _filterSprinklerProducer;
        private ConnectorSizeVM _filterConnectorSize;
        /// <summary>
        /// Scene that saved sprinkler edits are pushed to through UpdateSprinklers.
        /// </summary>
        private IScene _scene;
        #endregion

        #region Public fileds
        public SprinklersVM Sprinklers
        {
            get
            {
                return _sprinklers;
            }
            set
            {
                // Unhooks the previous collection first, so a replaced list no longer routes
                // finished edits to sprinklerEndEdit and only the current list saves edits.
                if (_sprinklers != null)
                {
                    _sprinklers.ItemEndEdit -= new EditableObjectCollectionVM<SprinklerVM>.ItemEndEditEventHandler(sprinklerEndEdit);
                }
                _sprinklers = value;
                // Every finished row edit in the new collection goes to sprinklerEndEdit.
                _sprinklers.ItemEndEdit += new EditableObjectCollectionVM<SprinklerVM>.ItemEndEditEventHandler(sprinklerEndEdit);
                RaisePropertyChanged(() => Sprinklers);
            }
        }
        public SprinklerVM SelectedSprinkler
        {
            get
            {
                return _selectedSprinkler;
            }
            set
            {
                _selectedSprinkler = value;
                RaisePropertyChanged(() => SelectedSprinkler);
            }
        }
        public SprinklerTypesVM SprinklerTypes
        {
            get
            {
                return _sprinklerTypes;
            }
            set
            {
                _sprinklerTypes = value;
                RaisePropertyChanged(() => SprinklerTypes);
            }
        }
        public SprinklerTypesVM SprinklerTypesWithEmpty
        {
            get
            {
                return _sprinklerTypesWithEmpty;
            }
            set
            {
                _sprinklerTypesWithEmpty = value;
                RaisePropertyChanged(() => SprinklerTypesWithEmpty);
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
                return _connectorSizeWithEmpty;
            }
            set
            {
                _connectorSizeWithEmpty = value;
                RaisePropertyChanged(() => ConnectorSizesListWithEmpty);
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
        public ProducersVM ProducersListWithEmpty
        {
            get
            {
                return _producersWithEmpty;
            }
            set
            {
                _producersWithEmpty = value;
                RaisePropertyChanged(() => ProducersListWithEmpty);
            }
        }
        public ProducerVM FilterSprinklerProducer
        {
            get
            {
                return _filterSprinklerProducer;
            }
            set
            {
                _filterSprinklerProducer = value;
                RaisePropertyChanged(() => FilterSprinklerProducer);
            }
        }
        public string FilterSprinklerName
        {
            get
            {
                return _filterSprinklerName;
            }
            set
            {
                _filterSprinklerName = value;
                RaisePropertyChanged(() => FilterSprinklerName);
            }
        }
        public SprinklerTypeVM FilterSprinklerType
        {
            get
            {
                return _filterSprinklerType;
            }
            set
            {
                _filterSprinklerType = value;
                RaisePropertyChanged(() => FilterSprinklerType);
            }
        }
        public ConnectorSizeVM FilterConnectorSize
        {
            get
            {
                return _filterConnectorSize;
            }
            set
            {
                _filterConnectorSize = value;
                RaisePropertyChanged(() => FilterConnectorSize);
            }
        }
        #endregion

        #region Commands
        public ICommand DeleteSprinklerCommand { get; private set; }
        /// <summary>
        /// Reloads the list using whatever filter values are set at the moment the command runs.
        /// </summary>
        public ICommand FilterSprinklersCommand { get; private set; }
        #endregion

        #region Constructor
        [ImportingConstructor]
        public SprinklersListVM(ISprinklerRepository sprinklerRepo, IProducerRepository producerRepo,
            IEventAggregator eventAggregator, IScene scene)
        {
            this._sprinklersRepository = sprinklerRepo;
            this._eventAggregator = eventAggregator;
            this._producerRepository = producerRepo;
            this._scene = scene;

            // Commands and subscriptions are in place before the first loads. At that point every
            // filter field is null, so the first query passes a null name, type 0, Guid.Empty and
            // size 0.
            createCommands();
            subscribeToEvents();

            getSprinklerTypesList();
            getConnectorSizesList();
            getSprinklersList();
            getProducersList();
        }
        #endregion

        #region Subscribe to events
        private void subscribeToEvents()
        {
            _eventAggregator.GetEvent<SprinklerEvent>().Subscribe(args =>
            {
                // Edit events are skipped because sprinklerEndEdit publishes one after each save,
                // and reloading then would replace the collection being edited with a fresh one.
                // Add and Delete events, including the Delete this class publishes, trigger a
                // reload.
                if ((args as ViewModelEventArgs<Guid>).EventType != ViewModelEventType.Edit)
                    getSprinklersList();
            });
            _eventAggregator.GetEvent<ProducerEvent>().Subscribe(args => getProducersList());

            // A culture change rebuilds the type and size lists and reloads the sprinklers; the
            // producer lists are left as they are.
            _eventAggregator.GetEvent<CultureChangedEvent>().Subscribe(culture =>
            {
                getSprinklerTypesList();
                getConnectorSizesList();
                getSprinklersList();
            });
        }
        #endregion

        #region Create commands
        private void createCommands()
        {
            DeleteSprinklerCommand = new DelegateCommand<SprinklerVM>(spr => sprinklerDelete(spr));
            FilterSprinklersCommand = new DelegateCommand(() => getSprinklersList());
        }
        #endregion

        #region Get data lists
        private void getSprinklerTypesList()
        {
            var types = (SprinklerType[])Enum.GetValues(typeof(SprinklerType));
            // Mapped twice into separate collections, so the blank entry inserted below lands only
            // in SprinklerTypesWithEmpty.
            SprinklerTypes = Mapper.Map<SprinklerType[], SprinklerTypesVM>(types);
            SprinklerTypesWithEmpty = Mapper.Map<SprinklerType[], SprinklerTypesVM>(types);
            // The blank entry goes at index 0 with type 0; with N enum values the list ends up
            // with N + 1 entries.
            SprinklerTypesWithEmpty.Insert(0, new SprinklerTypeVM
            {
                Name = "",
                SprinklerType = 0
            });
        }
        private void getSprinklersList()
        {
            // Builds a new collection on each call and assigns it through the Sprinklers setter,
            // which moves the ItemEndEdit handler onto it.
            Sprinklers = LandetorEditableCollection<SprinklerVM, Sprinkler, SprinklersVM>.GetList(_sprinklersRepository.SessionFactoryName,
                () => _sprinklersRepository.GetByCriteria(
                    filterSprinklerName: _filterSprinklerName,
                    filterSprinklerType: _filterSprinklerType != null ? _filterSprinklerType.SprinklerType : 0,
                    filterProducerId: _filterSprinklerProducer != null ? _filterSprinklerProducer.Id : Guid.Empty,
                    connectorSize: _filterConnectorSize != null ? _filterConnectorSize.ConnectorSize : 0
                    ));
        }

        private void getProducersList()
        {
            ProducersList = LandetorEditableCollection<ProducerVM, Producer, ProducersVM>.GetList(_producerRepository.SessionFactoryName, () =>
            _producerRepository.GetAll());
            // Rebuilt from scratch on each call: first an empty-named entry with Guid.Empty, then
            // each producer of ProducersList in order. For example, 3 producers give 4 entries.
            ProducersListWithEmpty = new ProducersVM();
            ProducersListWithEmpty.Add(new ProducerVM()
            {
                Id = Guid.Empty,
                Name = ""
            });
            foreach (var producer in ProducersList)
            {
                ProducersListWithEmpty.Add(producer);
            }
        }

        private void getConnectorSizesList()
        {
            var types = (ConnectorSize[])Enum.GetValues(typeof(ConnectorSize));
            ConnectorSizes = Mapper.Map<ConnectorSize[], ConnectorSizesVM>(types);
            // As with the types, a separate mapping keeps the blank size entry out of
            // ConnectorSizes.
            ConnectorSizesListWithEmpty = Mapper.Map<ConnectorSize[], ConnectorSizesVM>(types);
            ConnectorSizesListWithEmpty.Insert(0, new ConnectorSizeVM
            {
                Name = "",
                ConnectorSize = 0
            });
        }
        #endregion

        #region Edit/Delete
        /// <summary>
        /// Saves the edited row inside a unit of work, taking the type, producer id and connector
        /// size from the row's selected items. Only when the repository returns a sprinkler is the
        /// Edit event published and the scene updated with the row's id and type. A null result
        /// leaves both untouched.
        /// </summary>
        private void sprinklerEndEdit(SprinklerVM item)
        {
            Sprinkler sprinklerResult = null;
            using (SessionHelper.UnitOfWorkFactory.GetUnitOfWork(_sprinklersRepository.SessionFactoryName))
            {
                sprinklerResult = _sprinklersRepository.UpdateSprinkler(item.Id, item.Name, item.Comments, item.SprinklerType.SprinklerType, item.Price,
                    item.Producer.Id, item.ConnectorSize.ConnectorSize);
            }
            if (sprinklerResult != null)
            {
                _eventAggregator.GetEvent<SprinklerEvent>().Publish(
                    new SprinklerEventArgs(item.Id, ViewModelEventType.Edit));
                _scene.UpdateSprinklers(item.Id, item.SprinklerType.SprinklerType);
            }
        }
        /// <summary>
        /// Deletes inside a unit of work, then publishes Delete regardless of outcome. This class's
        /// own SprinklerEvent subscription reacts by reloading the list, which drops the deleted
        /// row.
        /// </summary>
        private void sprinklerDelete(SprinklerVM item)
        {
            using (SessionHelper.UnitOfWorkFactory.GetUnitOfWork(_sprinklersRepository.SessionFactoryName))
            {
                _sprinklersRepository.DeleteById(item.Id);
            }
            _eventAggregator.GetEvent<SprinklerEvent>().Publish(new SprinklerEventArgs(item.Id, ViewModelEventType.Delete));
        }
        #endregion
    }
}
