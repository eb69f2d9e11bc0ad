/*
 * Moves or rotates the selected scene object by dragging: a left-button drag moves an
 * IMoveableObject and a right-button drag rotates an ITransformableObject. A button press only
 * records the mode and the start point and shows the MoveToolObject overlay. The first mouse move
 * then runs startTool once to choose the indicator, optionally snap the object's top-left corner
 * to the half grid, and compute the bounding-box center. Every move after that applies the change
 * since the previous event. Releasing either button resets the mode and start point and removes
 * the overlay from the scene.
 */
using System.ComponentModel.Composition;
using System.Windows.Input;
using Landetor.Common.Designer.Tool.Resources;
using Landetor.Common.Designer.Input;
using Landetor.Common.Designer.Scene;
using Landetor.Common.Designer.Scene.Interfaces;
using Microsoft.Practices.Prism.ViewModel;
using System.Windows;
using Landetor.Common.Math;
using System.Windows.Media;

namespace Landetor.Common.Designer.Tool
{
    [Export(typeof(ITool))]
    public class ToolMove : ToolBase
    {
        /// <summary>
        /// Null means no gesture is in progress; HandleMouseMove ignores events until a press sets
        /// it.
        /// </summary>
        private Point? _startPoint;
        /// <summary>
        /// Computed once per gesture and used as the pivot whenever the object reports no
        /// RotationCenter, which for PathObject is always.
        /// </summary>
        private Point _objectCenterPoint;
        private enum toolMode
        {
            None,
            Move,
            Rotate
        }
        private toolMode _toolMode;
        private MoveToolObject _moveToolObject;
        /// <summary>
        /// Makes startTool's setup run only on the first move of a gesture; prepareTool resets it
        /// on each press.
        /// </summary>
        private bool _toolStarted;
        /// <summary>
        /// Degrees of rotation per unit of vertical mouse movement.
        /// </summary>
        private const double rotateFactor = 5.0;

        #region ITool members

        /// <summary>
        /// Gets the name of the tool as a string.
        /// </summary>
        public override string Name => ToolsStrings.ToolMoveName;

        /// <summary>
        /// Gets the description of the tool as a string.
        /// </summary>
        public override string Description => ToolsStrings.ToolMoveDescription;

        /// <summary>
        /// Gets the URI of the icon for this tool.
        /// </summary>
        public override string IconUri => "/Landetor.Common;component/Resource/Image/Marker_16x16.png";

        public override Key ShortcutKey => Key.M;

        #endregion

        public ToolMove()
        {
            _moveToolObject = new MoveToolObject();
        }

        private void prepareTool(IScene scene, IDesignerMouseEventArgs args, toolMode toolMode)
        {
            _toolMode = toolMode;
            // Rotation uses the unsnapped position because HandleMouseMove measures rotation
            // deltas from UnsnappedPosition; starting from a snapped point would add the snap
            // offset to the first delta.
            _startPoint = toolMode == toolMode.Rotate ? args.UnsnappedPosition : args.Position;
            _toolStarted = false;
            _moveToolObject.Indicator = MoveToolObjectIndicator.None;
            // The overlay appears when the button goes down, with no indicator until the drag
            // actually starts.
            scene.DesignerToolObject = _moveToolObject;
        }

        private void startTool(IScene scene, IDesignerMouseEventArgs args, toolMode toolMode)
        {
            if (_toolStarted) return;
            var targetObject = args.SelectedSceneObject;
            var topLeft = targetObject.TopLeft;
            var bottomRight = targetObject.BottomRight;
            switch (toolMode)
            {
                case toolMode.Move:
                    _moveToolObject.Indicator = MoveToolObjectIndicator.CrossArrows;
                    // When grid snapping is on, the object is first shifted so that its top-left
                    // corner lands on a half-grid point before dragging begins.
                    if (targetObject is IMoveableObject && args.IsSnapToGrid)
                    {
                        var startPoint = args.GetPointSnappedToHalfGrid(topLeft);
                        var offset = startPoint - topLeft;
                        ((IMoveableObject)targetObject).AddOffset(offset, scene);
                        bottomRight += offset;
                    }
                    break;
                case toolMode.Rotate:
                    _moveToolObject.Indicator = MoveToolObjectIndicator.CircularArrows;
                    break;
                case toolMode.None:
                    _moveToolObject.Indicator = MoveToolObjectIndicator.None;
                    break;
                default:
                    break;
            }
            // Without snapping, corners (0,0) and (4,2) give a center of (2,1).
            _objectCenterPoint = new Point((topLeft.X + bottomRight.X) / 2, (topLeft.Y + bottomRight.Y) / 2);
            _moveToolObject.CenterPoint = _objectCenterPoint;
            _toolStarted = true;
        }

        public override void HandleMouseLeftButtonDown(IScene scene, IDesignerMouseEventArgs args)
        {
            base.HandleMouseLeftButtonDown(scene, args);
            // Without a movable object under the press the start point is cleared, so the
            // following moves do nothing.
            if (args.SelectedSceneObject == null || !(args.SelectedSceneObject is IMoveableObject))
            {
                _startPoint = null;
                return;
            }
            prepareTool(scene, args, toolMode.Move);
        }

        public override void HandleMouseRightButtonDown(IScene scene, IDesignerMouseEventArgs args)
        {
            base.HandleMouseRightButtonDown(scene, args);
            if (args.SelectedSceneObject == null || !(args.SelectedSceneObject is ITransformableObject))
            {
                _startPoint = null;
                return;
            }
            prepareTool(scene, args, toolMode.Rotate);
        }

        public override void HandleMouseMove(IScene scene, IDesignerMouseEventArgs args)
        {
            base.HandleMouseMove(scene, args);
            // Nothing happens unless a press prepared a gesture and an object is still selected.
            if (!_startPoint.HasValue || args.SelectedSceneObject == null) return;

            startTool(scene, args, _toolMode);
            switch (_toolMode)
            {
                default:
                    break;
                case toolMode.Move:
                    var moveable = args.SelectedSceneObject as IMoveableObject;
                    // Moving only happens while the left button is held; otherwise the event is
                    // ignored and the gesture state is kept.
                    if (!args.LeftButtonPressed || moveable == null) return;

                    // The offset is incremental, measured from the previous event rather than the
                    // press: after a press at (10,10), moves to (12,10) and (15,11) apply (2,0)
                    // and then (3,1), and the overlay center shifts by the same amounts.
                    var vector = args.Position - _startPoint.Value;
                    moveable.AddOffset(vector, scene);
                    _moveToolObject.CenterPoint += vector;

                    _startPoint = args.Position;

                    break;
                case toolMode.Rotate:
                    var transformable = args.SelectedSceneObject as ITransformableObject;
                    if (!args.RightButtonPressed || transformable == null) return;

                    // Only the vertical component is used: with rotateFactor 5, moving from y=20
                    // to y=23 rotates the object by 15 degrees about the pivot.
                    var vector2 = args.UnsnappedPosition - _startPoint.Value;
                    var rotationCenter = transformable.RotationCenter;
                    var transform = new RotateTransform(
                            vector2.Y * rotateFactor,
                            !rotationCenter.HasValue ? _objectCenterPoint.X : rotationCenter.Value.X,
                            !rotationCenter.HasValue ? _objectCenterPoint.Y : rotationCenter.Value.Y);

                    // The pivot stays fixed for the whole gesture, because _objectCenterPoint is
                    // not recomputed while rotating.
                    transformable.Rotate(transform);

                    _startPoint = args.UnsnappedPosition;

                    break;
            }            
        }

        private void endTool(IScene scene)
        {
            // Runs on either button's release even if no drag started, so releasing always removes
            // the overlay and ends the gesture.
            _toolMode = toolMode.None;
            _startPoint = null;
            scene.DesignerToolObject = null;
        }

        public override void HandleMouseLeftButtonUp(IScene scene, IDesignerMouseEventArgs args)
        {
            base.HandleMouseLeftButtonUp(scene, args);
            endTool(scene);
        }

        public override void HandleMouseRightButtonUp(IScene scene, IDesignerMouseEventArgs args)
        {
            base.HandleMouseRightButtonUp(scene, args);
            endTool(scene);
        }

        public override void Activated(IScene scene)
        {
            base.Activated(scene);
            // Only the mode is reset here; the overlay object is set later, when a press prepares
            // a gesture.
            _toolMode = toolMode.None;            
        }
    }

    /// <summary>
    /// Overlay state bound by the view: CenterPoint follows the object during moves, and Indicator
    /// selects which arrow symbol is shown.
    /// </summary>
    public class MoveToolObject : NotificationObject, IMoveToolObject
    {
        private Point _centerPoint;
        private MoveToolObjectIndicator _indicator;

        #region IMoveToolObject Members

        public Point CenterPoint
        {
            get { return _centerPoint; }
            set
            {
                _centerPoint = value;
                this.RaisePropertyChanged(() => CenterPoint);
            }
        }

        public MoveToolObjectIndicator Indicator
        {
            get { return _indicator; }
            set
            {
                _indicator = value;
                this.RaisePropertyChanged(() => Indicator);
            }
        }

        #endregion
    }
}
