/*
 * Lets the user reassign connectors to the connector nodes of the section selected in the scene.
 * Each navigation to the view reloads the available connectors from the repository, then builds
 * one editable row per connector node of the current section. Ending an edit on a row writes the
 * chosen connector back to the matching node and tells the section it changed. Both lists must
 * therefore be built, in that order, before an edit can land.
 */
using System;
using System.Linq;
using System.ComponentModel.Composition;
using Microsoft.Practices.Prism.ViewModel;
using Landetor.Business.Core.Repository;
using Landetor.Common.Designer.Scene;
using Microsoft.Practices.Prism.Regions;
using Landetor.Common.ViewModel;
using Landetor.Model.DTO.Core;

namespace Landetor.Module.DesignerModule.ViewModels.SceneObjectSettings
{
    [Export]
    public class SectionConnectorsSettingsVM : NotificationObject, INavigationAware
    {
        #region EditableSectionConnector class

        /// <summary>
        /// One editable row: the node number locates the node inside the selected section, and the
        /// connector id picks an entry of AvailableConnectors.
        /// </summary>
        public class EditableSectionConnector : ISPrism.ViewModel.Common.Wrappers.EditableObjectVM
		{
            public Int32 Number
            {
                get;
                set;
            }

            public Guid ConnectorId
            {
                get;
                set;
            }
        }

        public class EditableSectionConnectorList : ISPrism.ViewModel.Common.Wrappers.EditableObjectCollectionVM<EditableSectionConnector>
		{
        }
        #endregion
        #region Fields

        private IConnectorRepository _connectorRepository;
        private IScene _scene;

        private EditableSectionConnectorList _editableConnectors;
        private ConnectorsVM _availableConnectors;
        #endregion


        #region Public properties

        public EditableSectionConnectorList EditableConnectors
        {
            get { return _editableConnectors; }
            // Moves the ItemEndEdit subscription from the old list to the new one, so edits in a
            // replaced list no longer reach the scene; a null list leaves nothing subscribed.
            set
            {
                if (_editableConnectors != null) _editableConnectors.ItemEndEdit -= sectionConnectorEndEdit;
                _editableConnectors = value;
                if (_editableConnectors != null) _editableConnectors.ItemEndEdit += sectionConnectorEndEdit;

                this.RaisePropertyChanged(() => EditableConnectors);
            }
        }

        public ConnectorsVM AvailableConnectors
        {
            get { return _availableConnectors; }
            set
            {
                _availableConnectors = value;
                this.RaisePropertyChanged(() => AvailableConnectors);
            }
        }
        #endregion


        #region Constructor
        [ImportingConstructor]
        public SectionConnectorsSettingsVM(IScene scene, IConnectorRepository connectorRepo)
        {
            _connectorRepository = connectorRepo;
            _scene = scene;
        }

        #endregion
        #region Private methods
        void getAvailableConnectorsList()
        {
            AvailableConnectors = LandetorEditableCollection<ConnectorVM, Connector, ConnectorsVM>.GetList(_connectorRepository.SessionFactoryName,
                () => _connectorRepository.GetAll());
        }

        /// <summary>
        /// Runs when a row's edit ends. Each lookup (selected section, node by number, connector by
        /// id) returns silently on a miss and leaves the node unchanged; only when all three
        /// succeed are the connector id and type copied onto the node and SectionChanged called.
        /// </summary>
        void sectionConnectorEndEdit(EditableSectionConnector item)
        {
            var selSection = _scene.SelectedSceneObject as ISection;
            if (selSection == null) return;
            var selNode = selSection.FindNodeByNumber(item.Number);
            if (selNode == null) return;

            var con = _availableConnectors.FirstOrDefault(el => el.Id == item.ConnectorId);
            if (con == null) return;

            selNode.ConnectorId = con.Id;
            selNode.ConnectorType = con.ConnectorType.ConnectorType;
            selSection.SectionChanged();
        }
        #endregion


        /// <summary>
        /// Returning true makes Prism reuse this one instance for every navigation to the view
        /// instead of creating a new one.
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
            getAvailableConnectorsList();

            var selSection = _scene.SelectedSceneObject as ISection;
            if (selSection != null)
            {
                var sNodes = selSection.GetAllNodes();
                EditableSectionConnectorList connEditList = new EditableSectionConnectorList();
                foreach (var item in sNodes)
                {
                    // Only connector nodes get rows: for nodes 1 (connector), 2 (other) and 3
                    // (connector), the list holds rows numbered 1 and 3.
                    if (item.SectionNodeType == Landetor.Common.Designer.Scene.SectionNodeType.Connector)
                    {
                        connEditList.Add(new EditableSectionConnector()
                        {
                            Number = item.NodeNumber,
                            ConnectorId = item.ConnectorId
                        });
                    }
                }

                EditableConnectors = connEditList;
            }
            else
            {
                // With no section selected the list is cleared, which also drops the edit
                // subscription on the old list.
                EditableConnectors = null;
            }
        }
    }
}
