/*
 * Places or moves valve boxes on the scene with the mouse. The options object carries the valve
 * chosen by the user. Each change to it is copied into the tool object, which the scene receives
 * as its preview object when the tool is activated. Mouse moves update the preview's position. A
 * left click uses the current valve id either to move the valve box already in the clicked parcel
 * or to add a new one.
 */
using System;
using System.ComponentModel.Composition;
using System.Windows;
using System.Windows.Input;
using Landetor.Common.Designer.Input;
using Landetor.Common.Designer.Scene;
using Landetor.Common.Designer.Tool.Resources;
using CommonServiceLocator;
using Microsoft.Practices.Prism.ViewModel;
using System.ComponentModel;

namespace Landetor.Common.Designer.Tool
{
    [Export(typeof(ITool))]
    public class ToolAddValveBox : ToolBase
    {
        private AddValveBoxToolObject _toolObject;
        private AddValveBoxToolOptions _toolOptions;

        #region ITool Members

        public override string Name
        {
            get { return ToolsStrings.ToolAddValveBoxName; }
        }

        public override string Description
        {
            get { return ToolsStrings.ToolAddValveBoxDescription; }
        }

        public override string IconUri
        {
            get
            {
                return "/Landetor.Common;component/Resource/Image/Marker_16x16.png";
            }
        }

        public override Key ShortcutKey
        {
            get { return Key.V; }
        }

        public override IToolOptions ToolOptions
        {
            get { return _toolOptions; }
        }
        #endregion


        public ToolAddValveBox()
            : base()
        {
            _toolObject = new AddValveBoxToolObject();
            _toolOptions = new AddValveBoxToolOptions();
            // Any property change, whatever its name, copies ValveId into the preview object, so
            // the two stay in sync.
            _toolOptions.PropertyChanged += new PropertyChangedEventHandler(_toolOptions_PropertyChanged);
        }

        void _toolOptions_PropertyChanged(object sender, PropertyChangedEventArgs e)
        {
            _toolObject.ValveId = _toolOptions.ValveId;
        }

        public override void HandleMouseLeftButtonUp(IScene scene, IDesignerMouseEventArgs args)
        {
            base.HandleMouseLeftButtonUp(scene, args);

            // Clicks do nothing until a valve has been chosen in the options.
            if (_toolObject.ValveId == Guid.Empty)
            {
                return;
            }

            var loc = args.Position;

            IValveBox valveBox = null;

            // Only the first parcel containing the click is searched, and within it only the first
            // valve box whose position lies inside that parcel.
            foreach (var parcel in scene.Parcels)
            {
                if (Utils.IsPointInside(parcel.Points, loc))
                {
                    foreach (var existingValveBox in scene.ValveBoxes)
                    {
                        if (Utils.IsPointInside(parcel.Points, existingValveBox.Position))
                        {
                            valveBox = existingValveBox;
                            break;
                        }
                    }

                    break;
                }
            }

            // A click outside every parcel, or in a parcel with no valve box, adds a new box
            // holding only the chosen valve id.
            if (valveBox == null)
            {
                valveBox = ServiceLocator.Current.GetInstance<IValveBox>();
                valveBox.Position = loc;
                valveBox.ValvesIds.Add(_toolObject.ValveId);
                scene.ValveBoxes.Add(valveBox);
            }
            else
            {
                // An existing box is only moved; its valve ids are left unchanged, so the chosen
                // valve is not added to it.
                valveBox.Position = loc;
            }
        }

        public override void HandleMouseMove(IScene scene, IDesignerMouseEventArgs args)
        {
            base.HandleMouseMove(scene, args);

            _toolObject.Position = args.Position;
        }

        public override void Activated(IScene scene)
        {
            base.Activated(scene);

            // Handing the scene this object lets it show the box preview that HandleMouseMove
            // keeps positioned under the cursor.
            scene.DesignerToolObject = _toolObject;
        }
    }

    public class AddValveBoxToolObject : NotificationObject, IAddValveBoxToolObject
    {
        private Point _position;
        public Point Position
        {
            get { return this._position; }
            set 
            { 
                this._position = value;
                base.RaisePropertyChanged(() => Position);
            }
        }

        private Guid _valveId;
        public Guid ValveId
        {
            get { return this._valveId; }
            set
            {
                _valveId = value;
                base.RaisePropertyChanged(() => ValveId);
            }
        }
    }

    public class AddValveBoxToolOptions : NotificationObject, IAddValveBoxToolOptions
    {
        private Guid _valveId;

        public Guid ValveId
        {
            get
            {
                return _valveId;
            }
            set
            {
                _valveId = value;
                RaisePropertyChanged(() => ValveId);
            }
        }
    }
}
