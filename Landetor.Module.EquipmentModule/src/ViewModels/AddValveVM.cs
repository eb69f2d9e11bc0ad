/*
 * Collects a valve's name, price and chosen producer through bound properties and, when the add
 * command runs, stores a new valve through the valve repository inside a unit of work opened for
 * that repository's session factory. A non-null result is announced by publishing a ValveEvent of
 * type Add with the new valve's id, and the command's bool result reports whether the repository
 * returned a valve. The producer choices are loaded at construction and reloaded on every
 * ProducerEvent, so producers added, edited or deleted elsewhere show up here.
 */
using System;
using System.ComponentModel.Composition;
using AutoMapper;
using Microsoft.Practices.Prism.Commands;
using Microsoft.Practices.Prism.Events;
using Microsoft.Practices.Prism.ViewModel;
using ISPrism.ViewModel.Common.Commands;
using Landetor.Business.Core.Repository;
using Landetor.Common.Events;
using Landetor.Common.ViewModel;
using Landetor.Model.DTO.Core;

namespace Landetor.Module.EquipmentModule.ViewModels
{
    [Export]
    public class AddValveVM : NotificationObject
    {
        #region Members

        private IProducerRepository _producerRepository;
        private IValveRepository _valveRepository;

        private IEventAggregator _eventAggr;

        private string _valveName;
        private double _valvePrice;
        private ProducerVM _selectedProducer;

        private ProducersVM _producers;

        #endregion


        #region Properties

        public string ValveName
        {
            get { return _valveName; }
            set
            {
                _valveName = value;
                RaisePropertyChanged(() => ValveName);
            }
        }

        public double ValvePrice
        {
            get { return _valvePrice; }
            set
            {
                _valvePrice = value;
                RaisePropertyChanged(() => ValvePrice);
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

        #endregion


        #region Commands

        public IResultCommand<bool> AddValveCommand { get; private set; }

        #endregion
        

        [ImportingConstructor]
        public AddValveVM(IValveRepository valveRepo, IProducerRepository producerRepo, IEventAggregator eventAggr)
        {
            this._valveRepository = valveRepo;
            this._producerRepository = producerRepo;

            this._eventAggr = eventAggr;

            // The command hands onAddValve's bool back to the caller; the command parameter itself
            // is ignored by onAddValve.
            this.AddValveCommand = new ResultDelegateCommand<Object, bool>(onAddValve);

            subscribeToEvents();

            // Initial load of the producer choices; later reloads come only from the ProducerEvent
            // subscription.
            getProducers();
        }

        private bool onAddValve(Object d)
        {
            Valve result = null;

            // The repository call runs inside a unit of work that is disposed when the block ends,
            // so the event below is published only after it closes.
            using (var landetorUnitOfWork = ISPrism.ViewModel.Common.SessionHelper.UnitOfWorkFactory.GetUnitOfWork(_valveRepository.SessionFactoryName))
            {
                // With no producer selected, Guid.Empty is sent as the producer id; name and price
                // go as they stand, so an untouched form sends a null name and a price of 0.
                result = _valveRepository.AddValve(this._valveName, this._valvePrice, (this._selectedProducer != null) ? this._selectedProducer.Id : Guid.Empty);
            }

            // A null result means nothing was added: no event is published and the command returns
            // false.
            if (result != null)
                this._eventAggr.GetEvent<ValveEvent>().Publish(new ValveEventArgs(result.Id, ViewModelEventType.Add));
            else
                return false;

            return true;
        }

        private void getProducers()
        {
            // Replaces ProducersList as a whole through its setter, which raises the change
            // notification for the bound list.
            ProducersList = LandetorEditableCollection<ProducerVM, Producer, ProducersVM>.GetList(_producerRepository.SessionFactoryName, () => _producerRepository.GetAll());
        }

        private void subscribeToEvents()
        {
            // Reloads for every ProducerEvent type, including Edit, so renamed producers appear in
            // the choices too.
            this._eventAggr.GetEvent<ProducerEvent>().Subscribe((args) =>
            {
                getProducers();
            });
        }
    }
}
