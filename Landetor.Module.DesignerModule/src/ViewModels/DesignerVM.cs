/*
 * View model for the designer surface, composed by MEF with the scene, layer manager, event
 * aggregator and view options. The constructor takes every registered tool from the service
 * locator and stores its dependencies. It then builds the commands, the interaction requests and
 * the culture subscription, and each command object receives this instance. Changing SelectedTool
 * deactivates the old tool, clears the scene's tool object, and then either activates the new tool
 * or raises a notification request when that tool is unavailable. Designer resource strings follow
 * the current culture at start and each CultureChangedEvent payload afterwards.
 */
using System.ComponentModel.Composition;
using Microsoft.Practices.Prism.ViewModel;
using Landetor.Common.Designer.Scene;
using ISPrism.ViewModel.Common.Interactivity;
using Microsoft.Practices.Prism.Interactivity.InteractionRequest;
using System.Collections.Generic;
using System.Windows.Input;
using System;
using Landetor.Common.Designer.Tool;
using System.Windows;
using Landetor.Common.Designer;
using CommonServiceLocator;
using Landetor.Module.DesignerModule.ViewModels.Common;
using Landetor.Common.Designer.Layer;
using Microsoft.Practices.Prism.Events;
using Landetor.Common.Events;
using System.Globalization;
using Landetor.Module.DesignerModule.ViewModels.Commands;

namespace Landetor.Module.DesignerModule.ViewModels
{
    [Export]
    public class DesignerVM : NotificationObject
    {
        public IEnumerable<ITool> AvailableTools
        {
            get { return _availableTools; }
            set
            {
                _availableTools = value;
                RaisePropertyChanged(() => AvailableTools);
            }
        }

        /// <summary>
        /// The setter only acts on a different value. The old tool is deactivated on the scene
        /// before the scene's DesignerToolObject is cleared, so no tool object from the previous
        /// tool survives a switch. Setting null just deactivates the old tool and clears the tool
        /// object.
        /// </summary>
        public ITool SelectedTool
        {
            get { return _selectedTool; }
            set
            {
                if (_selectedTool != value)
                {
                    if (_selectedTool != null)
                        _selectedTool.Deactivated(_scene);

                    _scene.DesignerToolObject = null;

                    _selectedTool = value;
                    if (_selectedTool != null)
                    {
                        // An unavailable tool stays selected but is not activated; the view is
                        // told through FunctionUnavailableRequest instead.
                        if (_selectedTool.IsAvailable)
                            _selectedTool.Activated(_scene);
                        else
                            FunctionUnavailableRequest.Raise(new Notification
                            {
                                Title = Properties.Designer.FunkcjaNiedostepnaTytul,
                                Content = Properties.Designer.NarzedzieNiedostepneTekst
                            });
                    }

                    RaisePropertyChanged(() => SelectedTool);
                }
            }
        }

        public IScene Scene { get { return _scene; } }

        /// <summary>
        /// Reads straight from the layer manager; this view model raises no change notification for
        /// it.
        /// </summary>
        public IEnumerable<ILayer> Layers { get { return _layerManager.Layers; } }

        public DesignerViewOptions DesignerViewOptions { get { return _designerViewOptions; } }

        public ICommand LayerVisibilityChanged { get; private set; }
        public ICommand MouseLeftButtonUp { get; private set; }
        public ICommand MouseLeftButtonDown { get; private set; }
        public ICommand MouseRightButtonUp { get; private set; }
        public ICommand MouseRightButtonDown { get; private set; }
        public ICommand MouseMove { get; private set; }
        public ICommand KeyUp { get; private set; }
        public ICommand OpenBackgroundFile { get; private set; }
        public ICommand RemoveBackgroundFile { get; private set; }
        public ICommand RotateLeftBackgroundImage { get; private set; }
        public ICommand RotateRightBackgroundImage { get; private set; }

        public InteractionRequest<OpenFileContext> OpenFileRequest { get; private set; }
        public InteractionRequest<Notification> FunctionUnavailableRequest { get; private set; }

        private IEnumerable<ITool> _availableTools;
        private ITool _selectedTool;
        private IScene _scene;
        private ILayerManager _layerManager;
        private IEventAggregator _eventAggregator;
        private DesignerViewOptions _designerViewOptions;

        [ImportingConstructor]
        public DesignerVM(IScene scene, ILayerManager layerManager, IEventAggregator eventAggr, DesignerViewOptions designerViewOptions)
        {
            // Tools come from the service locator rather than the MEF constructor arguments. This
            // runs before _scene is stored, which works because the AvailableTools setter touches
            // no other field.
            AvailableTools = ServiceLocator.Current.GetAllInstances<ITool>();

            // Resource strings start in the current culture; the subscription made below keeps
            // them in step afterwards.
            Properties.Designer.Culture = CultureInfo.CurrentCulture; 

            _scene = scene;
            _layerManager = layerManager;
            _designerViewOptions = designerViewOptions;
            _eventAggregator = eventAggr;

            // Commands are created after the fields are assigned, because each command receives
            // this view model and reads its members, such as Scene.
            createCommands();
            createRequests();
            subscribeToEvents();
        }

        private void createCommands()
        {
            LayerVisibilityChanged = new DesignerLayerVisibilityChanged(this);
            MouseLeftButtonUp = new DesignerMouseLeftButtonUp(this);
            MouseLeftButtonDown = new DesignerMouseLeftButtonDown(this);
            MouseRightButtonUp = new DesignerMouseRightButtonUp(this);
            MouseRightButtonDown = new DesignerMouseRightButtonDown(this);
            MouseMove = new DesignerMouseMove(this);
            KeyUp = new DesignerKeyUp(this);
            OpenBackgroundFile = new OpenBackgroundFile(this);
            RemoveBackgroundFile = new RemoveBackgroundFile(this);
            RotateLeftBackgroundImage = new RotateLeftBackgroundImageBase(this);
            RotateRightBackgroundImage = new RotateRightBackgroundImageBase(this);
        }

        private void createRequests()
        {
            OpenFileRequest = new InteractionRequest<OpenFileContext>();
            FunctionUnavailableRequest = new InteractionRequest<Notification>();
    }

        private void subscribeToEvents()
        {
            // Each CultureChangedEvent payload replaces the culture of the designer resource
            // strings, so later lookups of their texts follow the new language.
            _eventAggregator.GetEvent<CultureChangedEvent>().Subscribe(args =>
            {
                Properties.Designer.Culture = args;
            });
        }
    }
}
