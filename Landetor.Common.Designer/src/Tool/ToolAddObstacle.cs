/*
 * Lets the user outline an obstacle point by point. Activation empties the draft and hands it to
 * the scene as its designer tool object. Left clicks add vertices while mouse movement keeps the
 * last vertex under the cursor. A right click either adds a new obstacle built from the draft to
 * the scene or drops the draft.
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
    public class ToolAddObstacle : ToolBase
    {
        private AddObstacleToolObject _toolObject;

        public ToolAddObstacle()
        {
            _toolObject = new AddObstacleToolObject();
        }

        /// <summary>
        /// Gets the name of the tool as a string.
        /// </summary>
        public override string Name
        {
            get { return ToolsStrings.ToolObstacleName; }
        }

        /// <summary>
        /// Gets the description of the tool as a string.
        /// </summary>
        public override string Description
        {
            get { return ToolsStrings.ToolObstacleDescription; }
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
            get { return Key.O; }
        }

        public override void HandleMouseLeftButtonUp(IScene scene, IDesignerMouseEventArgs args)
        {
            base.HandleMouseLeftButtonUp(scene, args);
            // An empty draft gets the click point twice, once as the fixed first vertex and once
            // as the vertex that follows the mouse; clicks at A then B leave [A, B, B].
            if (_toolObject.Points.Count == 0)
            {
                _toolObject.Points.Add(args.Position);
            }
            _toolObject.Points.Add(args.Position);

        }

        public override void HandleMouseMove(IScene scene, IDesignerMouseEventArgs args)
        {
            base.HandleMouseMove(scene, args);
            // Nothing is dragged before the first click, because only then does a movable last
            // vertex exist.
            if (_toolObject.Points.Count > 1)
            {
                _toolObject.Points[_toolObject.Points.Count - 1] = args.Position;
            }
        }

        public override void HandleMouseRightButtonUp(IScene scene, IDesignerMouseEventArgs args)
        {
            base.HandleMouseRightButtonUp(scene, args);
            // A lone click yields just two points and is discarded; otherwise every draft point,
            // including the one at the cursor, goes into the new obstacle.
            if (_toolObject.Points.Count > 2)
            {
                // The obstacle implementation comes from the service locator, and its Points are
                // filled before it is added to the scene's Obstacles.
                var newObstacle = ServiceLocator.Current.GetInstance<IObstacle>();
                foreach (var p in _toolObject.Points)
                {
                    newObstacle.Points.Add(p);
                }
                scene.Obstacles.Add(newObstacle);
            }
            // Emptied whether or not an obstacle was created, which also serves as cancelling an
            // unfinished outline.
            _toolObject.Points.Clear();
        }

        public override void Activated(IScene scene)
        {
            base.Activated(scene);
            _toolObject.Points.Clear();
            scene.DesignerToolObject = _toolObject;
        }
    }

    /// <summary>
    /// The Points collection is only set in the constructor, so the scene can keep observing the
    /// same instance while the tool changes its items.
    /// </summary>
    public class AddObstacleToolObject : NotificationObject, IAddObstacleToolObject
    {
        public AddObstacleToolObject()
        {
            Points = new ObservableCollection<Point>();
        }

        #region IAddObstacleToolObject Members

        public ObservableCollection<Point> Points { get; private set; }

        #endregion
    }
}
