/*
 * Builds flower beds from mouse input. The draft point list lives in a FlowerBedToolObject that
 * becomes the scene's designer tool object on activation. A left click fixes a vertex and mouse
 * movement drags the trailing one. A right click copies the draft into a new IFlowerBed added to
 * the scene, provided it holds more than two points. The draft is emptied both on activation and
 * after every right click.
 */
using System.ComponentModel.Composition;
using System.Windows.Input;
using Landetor.Common.Designer.Tool.Resources;
using Landetor.Common.Designer.Input;
using Landetor.Common.Designer.Scene;
using Microsoft.Practices.Prism.ViewModel;
using System.Collections.ObjectModel;
using System.Windows;
using CommonServiceLocator;

namespace Landetor.Common.Designer.Tool
{
    [Export(typeof(ITool))]
    public class ToolFlowerBed : ToolBase
    {
        private FlowerBedToolObject _toolObject;

        public ToolFlowerBed()
        {
            _toolObject = new FlowerBedToolObject();
        }

        /// <summary>
        /// Gets the name of the tool as a string.
        /// </summary>
        public override string Name
        {
            get { return ToolsStrings.ToolFlowerBedName; }
        }

        /// <summary>
        /// Gets the description of the tool as a string.
        /// </summary>
        public override string Description
        {
            get { return ToolsStrings.ToolFlowerBedDescription; }
        }

        /// <summary>
        /// Gets the URI of the icon for this tool.
        /// </summary>
        public override string IconUri
        {
            get { return "/Landetor.Common;component/Resource/Image/Marker_16x16.png"; }
        }

        public override Key ShortcutKey
        {
            get { return Key.F; }
        }

        #region tool methods

        public override void HandleMouseLeftButtonUp(IScene scene, IDesignerMouseEventArgs args)
        {
            base.HandleMouseLeftButtonUp(scene, args);
            // Seeds the draft with two copies of the first click so there is always a trailing
            // vertex after the fixed ones; a later click at B turns [A, cursor] into [A, B, B].
            if (_toolObject.FlowerBedPoints.Count == 0)
            {
                _toolObject.FlowerBedPoints.Add(args.Position);
            }
            _toolObject.FlowerBedPoints.Add(args.Position);
        }

        public override void HandleMouseMove(IScene scene, IDesignerMouseEventArgs args)
        {
            base.HandleMouseMove(scene, args);
            // With fewer than two points there is no trailing vertex yet, so movement is ignored.
            if (_toolObject.FlowerBedPoints.Count > 1)
            {
                _toolObject.FlowerBedPoints[_toolObject.FlowerBedPoints.Count - 1] = args.Position;
            }
        }

        public override void HandleMouseRightButtonUp(IScene scene, IDesignerMouseEventArgs args)
        {
            base.HandleMouseRightButtonUp(scene, args);
            // Two points only arise from a single click, so at least two clicks are needed before
            // a flower bed is created.
            if (_toolObject.FlowerBedPoints.Count > 2)
            {
                var newFlowerBed = ServiceLocator.Current.GetInstance<IFlowerBed>();
                foreach (var p in _toolObject.FlowerBedPoints)
                {
                    newFlowerBed.Points.Add(p);
                }
                scene.FlowerBeds.Add(newFlowerBed);
            }
            // Runs even when nothing was created, so the next left click starts a new outline.
            _toolObject.FlowerBedPoints.Clear();
        }

        #endregion

        public override void Activated(IScene scene)
        {
            base.Activated(scene);
            // Cleared here too, so a draft left unfinished when another tool was chosen does not
            // reappear.
            _toolObject.FlowerBedPoints.Clear();
            scene.DesignerToolObject = _toolObject;
        }
    }

    /// <summary>
    /// The FlowerBedPoints instance is fixed after construction; only its items change while
    /// drawing.
    /// </summary>
    public class FlowerBedToolObject : NotificationObject, IFlowerBedToolObject
    {
        public FlowerBedToolObject()
        {
            FlowerBedPoints = new ObservableCollection<Point>();
        }

        #region IFlowerBedToolObject Members

        public ObservableCollection<Point> FlowerBedPoints { get; private set; }

        #endregion
    }
}
