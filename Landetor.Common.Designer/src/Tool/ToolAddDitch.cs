/*
 * Lets the user draw a ditch as a polyline. Activating the tool clears the draft and gives it to
 * the scene as its designer tool object, so the scene can show it. Each left click fixes a vertex,
 * and mouse movement drags the last, unfixed vertex. A right click turns the draft into a new
 * ditch in the scene when it has enough points, or otherwise discards it.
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
    public class ToolAddDitch : ToolBase
    {
        /// <summary>
        /// The draft is created once and reused across activations, so the scene always receives
        /// the same object.
        /// </summary>
        private AddDitchToolObject _toolObject;

        public ToolAddDitch()
        {
            _toolObject = new AddDitchToolObject();
        }

        /// <summary>
        /// Gets the name of the tool as a string.
        /// </summary>
        public override string Name
        {
            get { return ToolsStrings.ToolAddDitchName; }
        }

        /// <summary>
        /// Gets the description of the tool as a string.
        /// </summary>
        public override string Description
        {
            get { return ToolsStrings.ToolAddDitchDescription; }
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
            get { return Key.I; }
        }

        #region tool methods

        public override void Activated(IScene scene)
        {
            base.Activated(scene);
            _toolObject.DitchPoints.Clear();
            scene.DesignerToolObject = _toolObject;
        }

        public override void HandleMouseLeftButtonUp(IScene scene, IDesignerMouseEventArgs args)
        {
            base.HandleMouseLeftButtonUp(scene, args);
            // The first click adds its point twice: one copy is the fixed start and the other is
            // the trailing vertex that HandleMouseMove drags; click A gives [A, A], then moving to
            // B and clicking there gives [A, B, B].
            if (_toolObject.DitchPoints.Count == 0)
            {
                _toolObject.DitchPoints.Add(args.Position);
            }
            _toolObject.DitchPoints.Add(args.Position);
        }

        public override void HandleMouseMove(IScene scene, IDesignerMouseEventArgs args)
        {
            base.HandleMouseMove(scene, args);
            if (_toolObject.DitchPoints.Count > 1)
            {
                _toolObject.DitchPoints[_toolObject.DitchPoints.Count - 1] = args.Position;
            }
        }

        public override void HandleMouseRightButtonUp(IScene scene, IDesignerMouseEventArgs args)
        {
            base.HandleMouseRightButtonUp(scene, args);
            // More than two points means at least two clicks, since one click leaves only [A,
            // cursor]; the committed ditch includes the trailing vertex at the last cursor
            // position.
            if (_toolObject.DitchPoints.Count > 2)
            {
                var newDitch = ServiceLocator.Current.GetInstance<IDitch>();
                foreach (var p in _toolObject.DitchPoints)
                {
                    newDitch.Points.Add(p);
                }
                scene.Ditches.Add(newDitch);
            }
            // Cleared in every case, so a right click with too few points simply cancels the
            // draft.
            _toolObject.DitchPoints.Clear();
        }

        #endregion
    }

    /// <summary>
    /// Bindable holder of the draft; DitchPoints is only assigned in the constructor, so a view can
    /// bind to the collection once and follow its item changes.
    /// </summary>
    public class AddDitchToolObject : NotificationObject, IAddDitchToolObject
    {
        public AddDitchToolObject()
        {
            DitchPoints = new ObservableCollection<Point>();
        }

        #region IAddDitchToolObject Members

        public ObservableCollection<Point> DitchPoints { get; private set; }

        #endregion
    }
}
