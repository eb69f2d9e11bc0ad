/*
 * Backs a form for adding a producer, where name and website are bound properties that raise
 * change notifications. AddProducerCommand passes the current values to the repository inside a
 * unit of work opened for that repository's session factory. A null result makes the command
 * return false and publishes nothing. Otherwise it publishes a ProducerEvent carrying the new
 * producer's id as an insert and returns true, which is how listeners such as the sprinkler and
 * tube view models learn to reload their producer lists.
 */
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
    public class AddProducerVM : NotificationObject
    {
        #region Private data members

        /// <summary>
        /// Supplies both the session factory name for the unit of work and the add operation
        /// itself.
        /// </summary>
        private IProducerRepository _producerRepository;
        private IEventAggregator _eventAggr;
        private string _producerName;
        private string _producerWebsite;

        #endregion

        #region Public properties
        public String ProducerName
        {
            get { return _producerName; }
            set
            {
                _producerName = value;
                RaisePropertyChanged(() => ProducerName);
            }
        }

        public String ProducerWebsite
        {
            get { return _producerWebsite; }
            set
            {
                _producerWebsite = value;
                RaisePropertyChanged(() => ProducerWebsite);
            }
        }

        #endregion

        #region Commands

        public IResultCommand<bool> AddProducerCommand { get; private set; }

        #endregion

        #region Constructor

        [ImportingConstructor]
        public AddProducerVM(IProducerRepository producerRepo, IEventAggregator eventAggr)
        {
            _producerRepository = producerRepo;
            _eventAggr = eventAggr;

            // The command parameter is ignored, and the bool result tells the caller whether a
            // producer was created.
            AddProducerCommand = new ResultDelegateCommand<object, bool>(onAddProducer);
        }

        #endregion

        #region Private methods
        
        private bool onAddProducer(object d)
        {
            var producer = default(Producer);
            using (var unitOfWork = SessionHelper.UnitOfWorkFactory.GetUnitOfWork(_producerRepository.SessionFactoryName))
            {
                producer = _producerRepository.AddProducer(_producerName, _producerWebsite);
            }
            // A null producer means nothing was added, so no event goes out and the command
            // reports false.
            if (producer == null)
                return false;
            // The event is raised only after the using block has disposed the unit of work, so
            // listeners that reload see the new producer.
            _eventAggr.GetEvent<ProducerEvent>().Publish(new ProducerEventArgs(producer.Id, ViewModelEventType.InsertObject));
            return true;
        }

        #endregion
    }
}
