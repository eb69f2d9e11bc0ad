/*
 * Backs a form for entering a new sprinkler head. MEF builds it with four repositories and a Prism
 * event aggregator, and it fills three pick lists (sprinklers, producers, drop doses) from those
 * repositories. The typed values and the chosen items are bound through change-notifying
 * properties. Executing AddSprinklerHeadCommand passes the values and the chosen items' ids to the
 * head repository; when a head comes back, it publishes a SprinklerHeadEvent with that id.
 * Producer and sprinkler lists are rebuilt whenever a ProducerEvent or SprinklerEvent arrives,
 * while drop doses are loaded only once, in the constructor.
 */
using Microsoft.Practices.Prism.Events;
using Microsoft.Practices.Prism.ViewModel;
using System;
using Landetor.Business.Core.Repository;
using Landetor.Common.Events;
using Landetor.Common.ViewModel;
using ISPrism.ViewModel.Common.Commands;
using System.ComponentModel.Composition;
using Landetor.Common;
using CommonServiceLocator;
using Landetor.Module.EquipmentModule.Properties;
using Landetor.Model.DTO.Core;

namespace Landetor.Module.EquipmentModule.ViewModels
{
    /// <summary>
    /// Exported without a contract name, so MEF resolves it by type and fills the constructor
    /// marked ImportingConstructor.
    /// </summary>
    [Export]
    public class AddSprinklerHeadVM : NotificationObject
    {
        #region Privatefields
        /// <summary>
        /// Backing fields for the bound form values; each setter below overwrites its field and
        /// raises PropertyChanged even when the value has not changed.
        /// </summary>
        private string     _headName;
        private double      _headAngle;
        private double      _headRange;
        private double      _headPressure;
        private double      _headEfficiency;
        private double      _headPrice;
        /// <summary>
        /// Each Selected* field holds an item from the matching list and may stay null, which
        /// onAddSprinklerHead turns into an empty id.
        /// </summary>
        private ProducerVM _selectedProducer;
        private ProducersVM _producersList;
        private SprinklerPartialVM _selectedSprinkler;
        private SprinklersPartialsVM _sprinklersList;
        private DropDoseVM _selectedDropDose;
        private DropDosesVM _dropDosesList;
        /// <summary>
        /// Dependencies set once in the constructor and never replaced.
        /// </summary>
        private ISprinklerHeadRepository _headRepo;
        private ISprinklerRepository   _sprinklerRepo;
        private IProducerRepository    _producerRepo;
        private IEventAggregator       _eventAggr;
        private IDropDoseRepository _dropDoseRepo;
        #endregion



        #region Properties
        public string HeadName
        {
            get{return _headName;}
            set { 
                _headName = value;
                RaisePropertyChanged(() => HeadName);
            }
        }
        public double HeadAngle
        {
            get{return _headAngle;}
            set { 
                _headAngle = value;
                RaisePropertyChanged(() => HeadAngle);
            }
        }
        public double HeadRange
        {
            get{return _headRange;}
            set { 
                _headRange = value;
                RaisePropertyChanged(() => HeadRange);
            }
        }
        public double HeadPressure
        {
            get{return _headPressure;}
            set { 
                _headPressure = value;
                RaisePropertyChanged(() => HeadPressure);
            }
        }
        public double HeadPrice
        {
            get{return _headPrice;}
            set { 
                _headPrice = value;
                RaisePropertyChanged(() => HeadPrice);
            }
        }
        public double HeadEfficiency
        {
            get{return _headEfficiency;}
            set { 
                _headEfficiency = value;
                RaisePropertyChanged(() => HeadEfficiency);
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
        /// Replaced as a whole by getProducers; a reload does not clear SelectedProducer, which
        /// keeps the instance from the earlier list.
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

        public SprinklerPartialVM SelectedSprinkler
        {
            get { return _selectedSprinkler; }
            set
            {
                _selectedSprinkler = value;
                RaisePropertyChanged(() => SelectedSprinkler);
            }
        }
        public SprinklersPartialsVM SprinklersList
        {
            get { return _sprinklersList; }
            set
            {
                _sprinklersList = value;
                RaisePropertyChanged(() => SprinklersList);
            }
        }

        public DropDoseVM SelectedDropDose
        {
            get { return _selectedDropDose; }
            set
            {
                _selectedDropDose = value;
                RaisePropertyChanged(() => SelectedDropDose);
            }
        }
        public DropDosesVM DropDosesList
        {
            get { return _dropDosesList; }
            set
            {
                _dropDosesList = value;
                RaisePropertyChanged(() => DropDosesList);
            }
        }
        /// <summary>
        /// Wraps onAddSprinklerHead; its bool result is true only when the repository returned a
        /// new head.
        /// </summary>
        public IResultCommand<bool> AddSprinklerHeadCommand { get; private set; }
        #endregion



        #region Constructor
        [ImportingConstructor]
        public AddSprinklerHeadVM(ISprinklerHeadRepository sprinklerHeadRepo,
                                  ISprinklerRepository sprinklerRepo,
                                  IProducerRepository producerRepo,
                                  IDropDoseRepository dropDoseRepo,
                                  IEventAggregator eventAggr)
        {
            _headRepo = sprinklerHeadRepo;
            _eventAggr = eventAggr;
            _sprinklerRepo = sprinklerRepo;
            _producerRepo = producerRepo;
            _dropDoseRepo = dropDoseRepo;
            AddSprinklerHeadCommand = new ResultDelegateCommand<object, bool>(onAddSprinklerHead);
            // All repository fields must be assigned before these calls, because each loader reads
            // its repository's SessionFactoryName immediately.
            getSprinklers();
            getProducers();
            subscribeToEvents();
            getDropDoses();
        }
        #endregion

        private void getSprinklers()
        {
            // GetList receives the session factory name and a delegate to GetAll rather than its
            // result, leaving the query for GetList to call; assigning the property raises
            // PropertyChanged so bindings switch to the new collection.
            SprinklersList = LandetorEditableCollection<SprinklerPartialVM, Sprinkler, SprinklersPartialsVM>.GetList(_sprinklerRepo.SessionFactoryName, () => _sprinklerRepo.GetAll());
        }
        private void getProducers()
        {
            ProducersList = LandetorEditableCollection<ProducerVM, Producer, ProducersVM>.GetList(_producerRepo.SessionFactoryName, () => _producerRepo.GetAll());
        }
        private void getDropDoses()
        {
            // Uses GetAllOrdered rather than GetAll, so drop doses keep the repository's ordering.
            DropDosesList = LandetorEditableCollection<DropDoseVM, DropDose, DropDosesVM>.GetList(_dropDoseRepo.SessionFactoryName,() => _dropDoseRepo.GetAllOrdered());
        }
        private void subscribeToEvents()
        {
            // The event arguments are ignored: any ProducerEvent, whatever item or change it
            // carries, reloads the whole producer list.
            _eventAggr.GetEvent<ProducerEvent>().Subscribe(args => 
            {
                getProducers();
            });

            _eventAggr.GetEvent<SprinklerEvent>().Subscribe(args =>
            {
                getSprinklers();
            });
        }
        private bool onAddSprinklerHead(object d)
        {
            // Missing selections are passed as Guid.Empty for producer and sprinkler and as 0 for
            // the drop dose instead of dereferencing null; for example, with no producer chosen,
            // the seventh argument is Guid.Empty.
            SprinklerHead dtoItem =  _headRepo.AddSprinklerHead(this.HeadName,
                                                                this.HeadAngle,
                                                                this.HeadRange,
                                                                this.HeadPressure,
                                                                this.HeadEfficiency,
                                                                this.HeadPrice,
                                                                _selectedProducer != null ? _selectedProducer.Id : Guid.Empty,
                                                                _selectedSprinkler!=null? _selectedSprinkler.Id : Guid.Empty,
                                                                _selectedDropDose!=null?_selectedDropDose.Id : 0);
            // A null result means no head was added, so no event is published and the command
            // reports false.
            if (dtoItem != null)
            {
                // Subscribers get the new head's id and the Added type, only after the repository
                // call has returned.
                _eventAggr.GetEvent<SprinklerHeadEvent>().Publish(new SprinklerHeadEventArgs(dtoItem.Id, ViewModelEventType.Added));
                return true;
            }
            else
                return false;
        }
    }
}
