/*
 * Backs the panel that edits which connectors belong to the selected sprinkler's connection set.
 * It keeps two collections: all connectors from the repository, and those whose ids are in the
 * sprinkler's ConnectorsList. Both are reloaded on navigation to the view and whenever a
 * CultureChangedEvent is published. The add and delete commands change the sprinkler model and the
 * displayed collection together so the two stay in step.
 */
using System;
using System.ComponentModel.Composition;
using Microsoft.Practices.Prism.ViewModel;
using CommonServiceLocator;
using Microsoft.Practices.Prism.Commands;
using Microsoft.Practices.Prism.Regions;
using Microsoft.Practices.Prism.Events;

using Landetor.Business.Core.Repository;
using Landetor.Business.Core;

using Landetor.Model.DTO.Core;
using Landetor.Common.Designer.Scene;
using Landetor.Common.Designer;
using Landetor.Common.ViewModel;
using System.Windows.Input;
using Landetor.Common;
using Landetor.Common.Events;

namespace Landetor.Module.DesignerModule.ViewModels.SceneObjectSettings
{
    [Export]
    public class SprinklerConnectionSetDetailsVM : NotificationObject, INavigationAware
    {
        private IScene              _scene;
        private IConnectorRepository _connectorRepository;
        private IEventAggregator    _eventAggregator;

        [ImportingConstructor]
        public SprinklerConnectionSetDetailsVM(IScene              scene, 
                                               IConnectorRepository conectorRepo,
                                               IEventAggregator     eventAggr)
        {
            _scene = scene;
            _connectorRepository = conectorRepo;
            _eventAggregator = eventAggr; 

            // Starts empty so that commands and bindings have a collection before the first
            // navigation fills it.
            SprinklerConnectionSet = new ConnectorsVM();
            createCommands();
            subscribeToEvents();
        }

        private ConnectorsVM _sprinklerConnectionSet;

        public ConnectorsVM SprinklerConnectionSet
        {
            get { return _sprinklerConnectionSet; }
            set
            {
                _sprinklerConnectionSet = value;
                RaisePropertyChanged(() => SprinklerConnectionSet);
            }
        }

        private ConnectorsVM _availableConnectors;

        public ConnectorsVM AvailableConnectors
        {
            get { return _availableConnectors; }
            set
            {
                _availableConnectors = value;
                RaisePropertyChanged(() => AvailableConnectors);
            }
        }

        public ICommand DeleteConnectorCommand { get; private set; }
        public ICommand AddConnectorCommand { get; private set; }
        
        private void createCommands()
        {
            // Removes the connector by id from the model first, then removes the view model from
            // the displayed set. Does nothing when the selected object is not a sprinkler or has
            // no connection set.
            DeleteConnectorCommand = new DelegateCommand<ConnectorVM>(
                (obj) =>
                {
                    ISprinkler sprinkler = _scene.SelectedSceneObject as ISprinkler;
                    if (sprinkler != null && sprinkler.ConnectionSet != null)
                    {
                        sprinkler.ConnectionSet.DeleteConnector(obj.Id);
                        SprinklerConnectionSet.Remove(obj);
                    }
                });

            AddConnectorCommand = new DelegateCommand<ConnectorVM>(
                (obj) =>
                {
                    ISprinkler sprinkler = _scene.SelectedSceneObject as ISprinkler;
                    if (sprinkler != null)
                    {
                        // A sprinkler may have no connection set yet; one is resolved from the
                        // service locator on the first add.
                        if (sprinkler.ConnectionSet == null)
                        {
                            sprinkler.ConnectionSet = ServiceLocator.Current.GetInstance<ISprinklerConnectionSet>();
                        }
                        sprinkler.ConnectionSet.ConnectorsList.Add(obj.Id);
                        SprinklerConnectionSet.Add(obj);
                    }
                }
                );
        }

        private void subscribeToEvents()
        {
            // The culture argument is unused; both lists are simply rebuilt from the repository.
            _eventAggregator.GetEvent<CultureChangedEvent>()
                .Subscribe(culture => 
                    {
                        getAvailableConnectors();
                        getSprinklerConnectors();
                    });

        }

        private void getAvailableConnectors()
        {
            // Replaces the whole collection, so the setter raises change notification and bindings
            // pick up the new list.
            AvailableConnectors = ConnectorsVM.GetList(
                _connectorRepository.SessionFactoryName,
                () => _connectorRepository.GetAll()
                );
        }

        private void getSprinklerConnectors()
        {
            ISprinkler sprinklerTool = _scene.SelectedSceneObject as ISprinkler;
            // Cleared before the type check, so selecting something that is not a sprinkler leaves
            // the list empty.
            SprinklerConnectionSet.Clear();
            if (sprinklerTool != null && sprinklerTool.ConnectionSet != null)
            {
                foreach (var connId in sprinklerTool.ConnectionSet.ConnectorsList)
                {
                    // Ids with no matching connector give null and are skipped. They stay in the
                    // model's ConnectorsList but are not shown.
                    var conn = ConnectorVM.GetById(_connectorRepository.SessionFactoryName, () => _connectorRepository.GetById(connId));
                    if (conn != null)
                        SprinklerConnectionSet.Add(conn);
                }
            }
        }

        #region INavigationAware Members
        /// <summary>
        /// Returning true lets Prism reuse this instance for every navigation to the view.
        /// </summary>
        public bool IsNavigationTarget(NavigationContext navigationContext)
        {
            return true;
        }

        public void OnNavigatedFrom(NavigationContext navigationContext)
        {
            
        }

        public void OnNavigatedTo(NavigationContext navigationContext)
        {
            // Both lists are rebuilt on each navigation, so the panel reflects whichever scene
            // object is selected at that moment.
            getAvailableConnectors();
            getSprinklerConnectors();
        }
        #endregion
    }
}
