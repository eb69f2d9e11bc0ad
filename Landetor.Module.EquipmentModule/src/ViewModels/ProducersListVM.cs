/*
 * Keeps an editable list of all producers, saving each finished row edit through UpdateProducer
 * and removing rows through DeleteById, each inside a unit of work for the producer repository's
 * session factory. A non-null update result publishes an Edit ProducerEvent and a delete publishes
 * a Delete event. Its own subscription reloads the list for any ProducerEvent other than Edit, so
 * adds and deletes refresh it while saves don't replace the collection being edited. The Producers
 * setter moves the end-edit hook onto each newly loaded collection.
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
    public class ProducersListVM : NotificationObject
    {
        #region Members

        private IProducerRepository _producerRepository;

        private IEventAggregator _eventAggregator;

        private ProducersVM _producers;

        #endregion


        #region Properties

        public ProducersVM Producers
        {
            get { return _producers; }
            set
            {
                // Unhooks the previous collection so its edits stop reaching producerEndEdit after
                // the swap.
                if (_producers != null)
                    _producers.ItemEndEdit -= producerEndEdit;

                _producers = value;
                // Each new collection gets the hook that saves row edits.
                _producers.ItemEndEdit += producerEndEdit;

                RaisePropertyChanged(() => Producers);
            }
        }
        #endregion


        #region Commands

        public ICommand DeleteProducerCommand { get; private set; }

        #endregion


        [ImportingConstructor]
        public ProducersListVM(IProducerRepository producerRepo, IEventAggregator eventAggr)
        {
            this._producerRepository = producerRepo;
            this._eventAggregator = eventAggr;

            createCommands();
            subscribeToEvents();

            getProducersList();
        }

        private void createCommands()
        {
            this.DeleteProducerCommand = new DelegateCommand<ProducerVM>((prod) => producerDelete(prod));
        }

        private void subscribeToEvents()
        {
            this._eventAggregator.GetEvent<ProducerEvent>().Subscribe((args) =>
            {
                // Edit events, including this class's own after a save, don't reload, so the
                // collection under edit is kept.
                if (args.EventType != ViewModelEventType.Edit)
                {
                    getProducersList();
                }
            });
        }

        private void producerEndEdit(ProducerVM item)
        {
            Producer result = null;

            using (var landetorUnitOfWork = ISPrism.ViewModel.Common.SessionHelper.UnitOfWorkFactory.GetUnitOfWork(_producerRepository.SessionFactoryName))
            {
                result = _producerRepository.UpdateProducer(item.Id, item.Name, item.Website);
            }

            // Published with the id returned by the repository, and only when it returned a
            // producer.
            if (result != null)
                this._eventAggregator.GetEvent<ProducerEvent>().Publish(new ProducerEventArgs(result.Id, ViewModelEventType.Edit));
        }
                
        private void getProducersList()
        {
            Producers = LandetorEditableCollection<ProducerVM, Producer, ProducersVM>.GetList(_producerRepository.SessionFactoryName, () => _producerRepository.GetAll());
        }

        private void producerDelete(ProducerVM item)
        {
            using (var landetorUnitOfWork = ISPrism.ViewModel.Common.SessionHelper.UnitOfWorkFactory.GetUnitOfWork(_producerRepository.SessionFactoryName))
            {
                _producerRepository.DeleteById(item.Id);
            }

            // Published after the unit of work has closed; the subscription above reloads the list
            // on this Delete event.
            this._eventAggregator.GetEvent<ProducerEvent>().Publish(new ProducerEventArgs(item.Id, ViewModelEventType.Delete));
        }
    }
}
