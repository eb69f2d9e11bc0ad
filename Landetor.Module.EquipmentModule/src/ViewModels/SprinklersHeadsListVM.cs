/*
 * Backs the sprinkler-head list: loads heads using the current filter values, saves each row as
 * soon as its edit ends, and deletes rows on command. Sprinkler, producer and drop-dose lookups
 * are loaded twice, as a plain list and as a list prefixed with a blank entry. Changes travel
 * through the event aggregator: saves publish Edited and deletes publish Deleted. Subscriptions
 * reload the head list for any event type except Edited, and reload sprinklers or producers when
 * those events arrive. The scene is updated as well after a save the repository returns a head
 * for.
 */
using System;
using System.ComponentModel.Composition;
using System.Windows.Input;
using ISPrism.ViewModel.Common;
using Microsoft.Practices.Prism.Commands;
using Microsoft.Practices.Prism.Events;
using Microsoft.Practices.Prism.Regions;
using Microsoft.Practices.Prism.ViewModel;
using Landetor.Business.Core.Repository;
using Landetor.Common;
using Landetor.Common.Designer.Scene;
using Landetor.Common.Events;
using Landetor.Common.ViewModel;
using Landetor.Module.EquipmentModule.Views;
using Landetor.Model.DTO.Core;



namespace Landetor.Module.EquipmentModule.ViewModels
{
    [Export]
    public class SprinklersHeadsListVM : NotificationObject
    {
        /// <summary>
        /// Each repository also provides the SessionFactoryName used to open a unit of work or to
        /// load its list.
        /// </summary>
        ISprinklerHeadRepository _sprinklersHeadsRepository;
        ISprinklerRepository _sprinklerRepository;
        IProducerRepository _producerRepository;
        IEventAggregator _eventAggregator;
        IScene _scene;
        IDropDoseRepository _dropDoseRepository;

        /// <summary>
        /// _heads is the list the grid edits. Each *WithEmpty list begins with a blank item whose
        /// Id is Guid.Empty, or 0 for drop doses, so the "no selection" value can be chosen.
        /// </summary>
        private SprinklersHeadsVM _heads;
        private SprinklersVM _sprinklers;
        private SprinklersVM _sprinklersWithEmpty;
        private ProducersVM _producers;
        private ProducersVM _producersWithEmpty;
        private DropDosesVM _dropDoses;
        private DropDosesVM _dropDosesWithEmpty;

        #region Properties
        public SprinklersHeadsVM SprinklersHeads
        {
            get
            {
                return _heads;
            }
            set
            {
                // The old list is unhooked before the new one is hooked, so a replaced list no
                // longer saves edits through this handler. The new value must not be null, because
                // the handler is attached to it unconditionally.
                if (_heads != null)
                    _heads.ItemEndEdit -= sprinklerHeadEndEdit;
                _heads = value;
                _heads.ItemEndEdit += sprinklerHeadEndEdit;
                RaisePropertyChanged(() => this.SprinklersHeads);
            }
        }

        public SprinklersVM SprinklersList
        {
            get
            {
                return _sprinklers;
            }
            set
            {
                _sprinklers = value;
                RaisePropertyChanged(() => this.SprinklersList);
            }
        }

        public SprinklersVM SprinklersListWithEmpty
        {
            get
            {
                return _sprinklersWithEmpty;
            }
            set
            {
                _sprinklersWithEmpty = value;
                RaisePropertyChanged(() => this.SprinklersListWithEmpty);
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
                RaisePropertyChanged(() => this.ProducersList);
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
                RaisePropertyChanged(() => this.ProducersListWithEmpty);
            }
        }

        public DropDosesVM DropDosesList
        {
            get
            {
                return _dropDoses;
            }
            set
            {
                _dropDoses = value;
                RaisePropertyChanged(() => this.DropDosesList);
            }
        }

        public DropDosesVM DropDosesListWithEmpty
        {
            get
            {
                return _dropDosesWithEmpty;
            }
            set
            {
                _dropDosesWithEmpty = value;
                RaisePropertyChanged(() => this.DropDosesListWithEmpty);
            }
        }


        /// <summary>
        /// getSprinklerHeadsList reads the filter fields directly. Setting a filter only raises a
        /// change notification; FilterHeadsCommand is what reloads the list.
        /// </summary>
        string _filterHeadName;
        public string FilterHeadName
        {
            get
            {
                return _filterHeadName;
            }
            set
            {
                _filterHeadName = value;
                RaisePropertyChanged(() => this.FilterHeadName);
            }
        }

        /// <summary>
        /// Passed through unchanged, so the default 0 is what the query receives when no angle has
        /// been set.
        /// </summary>
        double _filterHeadAngle;
        public double FilterHeadAngle
        {
            get
            {
                return _filterHeadAngle;
            }
            set
            {
                _filterHeadAngle = value;
                RaisePropertyChanged(() => this.FilterHeadAngle);
            }
        }

        /// <summary>
        /// A null filter and the blank Guid.Empty entry from SprinklersListWithEmpty both send
        /// Guid.Empty to the query, so the two cannot be told apart.
        /// </summary>
        SprinklerVM _filterHeadSprinkler;
        public SprinklerVM FilterHeadSprinkler
        {
            get
            {
                return _filterHeadSprinkler;
            }
            set
            {
                _filterHeadSprinkler = value;
                RaisePropertyChanged(() => this.FilterHeadSprinkler);
            }
        }

        ProducerVM _filterHeadProducer;
        public ProducerVM FilterHeadProducer
        {
            get
            {
                return _filterHeadProducer;
            }
            set
            {
                _filterHeadProducer = value;
                RaisePropertyChanged(() => this.FilterHeadProducer);
            }
        }
        /// <summary>
        /// For drop doses the integer Id 0 plays the same role that Guid.Empty plays for sprinklers
        /// and producers.
        /// </summary>
        DropDoseVM _filterHeadDropDose;
        public DropDoseVM FilterHeadDropDose
        {
            get
            {
                return _filterHeadDropDose;
            }
            set
            {
                _filterHeadDropDose = value;
                RaisePropertyChanged(() => this.FilterHeadDropDose);
            }
        }

        #endregion
        #region Commands
        public ICommand DeleteSprinklerHeadCommand { get; private set; }
        public ICommand FilterHeadsCommand { get; private set; }
        #endregion

        [ImportingConstructor]
        public SprinklersHeadsListVM(ISprinklerHeadRepository sprinklersHeadsRepo, ISprinklerRepository sprinklersRepo, IProducerRepository producersRepo, IDropDoseRepository dropDoseRepo,
            IEventAggregator eventAggr, IScene scene)
        {
            this._sprinklersHeadsRepository = sprinklersHeadsRepo;
            this._eventAggregator = eventAggr;
            this._sprinklerRepository = sprinklersRepo;
            this._producerRepository = producersRepo;
            this._scene = scene;
            this._dropDoseRepository = dropDoseRepo;

            // Commands and subscriptions are set up before the loads. getSprinklerHeadsList
            // assigns through the SprinklersHeads setter, which hooks the end-edit handler, so the
            // list loaded here saves edits too.
            createCommands();
            subscribeToEvents();
            getSprinklerHeadsList();
            getSprinklersList();
            getProducersList();
            getDropDosesList();
        }

        private void createCommands()
        {
            // The command parameter must be the row to delete, because sprinklerHeadDelete reads
            // its Id.
            DeleteSprinklerHeadCommand = new DelegateCommand<SprinklerHeadVM>((SprinklerHeadVM spr) => { this.sprinklerHeadDelete(spr); });
            FilterHeadsCommand = new DelegateCommand(() => { this.getSprinklerHeadsList(); });
        }

        private void subscribeToEvents()
        {
            // Edited is skipped because sprinklerHeadEndEdit publishes it right after saving a
            // row: the grid already shows the new values, and a reload would replace the list
            // being edited. Every other event type rebuilds the list with the current filters.
            _eventAggregator.GetEvent<SprinklerHeadEvent>().Subscribe((SprinklerHeadEventArgs args) =>
            {
                if (args.EventType != ViewModelEventType.Edited)
                {
                    getSprinklerHeadsList();
                }
            });

            // A sprinkler or producer change rebuilds the plain lookup list and its WithEmpty
            // copy. Drop doses have no subscription and are loaded only in the constructor.
            _eventAggregator.GetEvent<SprinklerEvent>().Subscribe((SprinklerEventArgs args) =>
                                                                      {
                                                                          getSprinklersList();
                                                                      });

            _eventAggregator.GetEvent<ProducerEvent>().Subscribe((ProducerEventArgs args) =>
                                                                      {
                                                                          getProducersList();
                                                                      });
        }

        /// <summary>
        /// Saves one edited row. A missing producer or sprinkler is sent as Guid.Empty and a
        /// missing drop dose as 0, the same values the blank lookup entries carry.
        /// </summary>
        void sprinklerHeadEndEdit(SprinklerHeadVM item)
        {

            SprinklerHead head = null;
            using (var uow = SessionHelper.UnitOfWorkFactory.GetUnitOfWork(_sprinklersHeadsRepository.SessionFactoryName))
            {
                head = _sprinklersHeadsRepository.UpdateSprinklerHead(item.Id, item.Name, item.Angle, item.Range, item.Pressure, item.EfficiencyPerHour, item.Price,
                    item.Producer != null ? item.Producer.Id : Guid.Empty, item.Sprinkler != null ? item.Sprinkler.Id : Guid.Empty, item.DropDose != null ? item.DropDose.Id : 0);
            }
            // When UpdateSprinklerHead returns null, both the Edited event and the scene update
            // are skipped.
            if (head != null)
            {
                _eventAggregator.GetEvent<SprinklerHeadEvent>().Publish(new SprinklerHeadEventArgs(item.Id, ViewModelEventType.Edited));
                // When the row has no sprinkler, the scene receives Guid.Empty and the default
                // SprinklerType value.
                _scene.UpdateSprinklersHeads(item.Id, item.Angle, item.EfficiencyPerHour, item.Pressure, item.Range, item.Sprinkler != null ? item.Sprinkler.Id : Guid.Empty, item.Sprinkler != null ? item.Sprinkler.SprinklerType.SprinklerType : default(SprinklerType));
            }
        }

        private void getSprinklerHeadsList()
        {
            // The lambda reads the filter fields when it runs, not when it is created. Each call
            // puts a new list in SprinklersHeads, and the setter moves the end-edit handler onto
            // it.
            SprinklersHeads = SprinklersHeadsVM.GetList(_sprinklersHeadsRepository.SessionFactoryName, () =>
                _sprinklersHeadsRepository.GetByCriteria(_filterHeadName, _filterHeadAngle, _filterHeadProducer != null ? _filterHeadProducer.Id : Guid.Empty, _filterHeadSprinkler != null ? _filterHeadSprinkler.Id : Guid.Empty, _filterHeadDropDose != null ? _filterHeadDropDose.Id : 0));
   
        }

        private void getSprinklersList()
        {
            SprinklersList = SprinklersVM.GetList(_sprinklerRepository.SessionFactoryName, () => _sprinklerRepository.GetAll());
            // With three sprinklers loaded, the WithEmpty list has four entries: the blank one
            // first, then the same three items from SprinklersList in order.
            SprinklersListWithEmpty = new SprinklersVM();
            SprinklersListWithEmpty.Add(new SprinklerVM() { Id = Guid.Empty, Name = "" });
            foreach (SprinklerVM item in SprinklersList)
                SprinklersListWithEmpty.Add(item);
        }

        private void getProducersList()
        {
            ProducersList = ProducersVM.GetList(_producerRepository.SessionFactoryName, () => _producerRepository.GetAll());
            ProducersListWithEmpty = new ProducersVM();
            ProducersListWithEmpty.Add(new ProducerVM() { Id = Guid.Empty, Name = "" });
            foreach (ProducerVM item in ProducersList)
                ProducersListWithEmpty.Add(item);
        }

        private void getDropDosesList()
        {
            // Drop doses come from GetAllOrdered rather than GetAll. The blank entry uses Id 0
            // because drop-dose ids are integers, as the 0 fallbacks elsewhere in this class show.
            DropDosesList = DropDosesVM.GetList(_dropDoseRepository.SessionFactoryName, () => _dropDoseRepository.GetAllOrdered());
            DropDosesListWithEmpty = new DropDosesVM();
            DropDosesListWithEmpty.Add(new DropDoseVM() { Id = 0, Name = "" });
            foreach (DropDoseVM item in DropDosesList)
                DropDosesListWithEmpty.Add(item);
        }

        private void sprinklerHeadDelete(SprinklerHeadVM item)
        {
            // The delete runs in a unit of work for the head repository's session factory. The
            // Deleted event is published only after that scope is disposed, and the subscription
            // above then reloads the list; if DeleteById throws, no event goes out.
            using (var uow = SessionHelper.UnitOfWorkFactory.GetUnitOfWork(_sprinklersHeadsRepository.SessionFactoryName))
            {
                _sprinklersHeadsRepository.DeleteById(item.Id);
            }
            _eventAggregator.GetEvent<SprinklerHeadEvent>().Publish(new SprinklerHeadEventArgs(item.Id, ViewModelEventType.Deleted));
        }


    }
}
