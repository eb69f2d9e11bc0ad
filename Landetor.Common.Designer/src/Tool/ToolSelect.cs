/*
 * Rectangle selection. A left press sets both corners to the press point and shows a
 * SelectionToolObject on the scene, mouse moves update its second corner, and the release builds a
 * rectangle from the press point to the release point. If that rectangle has positive width and
 * height, the first selectable object inside it becomes the scene's selected object. The tool
 * object is then removed from the scene.
 */
using System.Collections.Generic;
using System.ComponentModel;
using System.Windows;
using System.Windows.Input;

using Microsoft.Practices.Prism.ViewModel;

using Landetor.Common.Designer.Input;
using Landetor.Common.Designer.Scene;
using Landetor.Common.Designer.Scene.Interfaces;
using Landetor.Common.Designer.Tool.Resources;

namespace Landetor.Common.Designer.Tool
{
    [System.ComponentModel.Composition.Export(typeof(ITool))]
    public class ToolSelect : ToolBase
    {
        #region Fields
        SelectionToolObject _toolObject;
        #endregion //Fields

        #region IDesignerTool Members

        public override string Name
        {
            get
            {
                return ToolsStrings.ToolSelectName;
            }
        }

        public override string Description
        {
            get
            {
                return ToolsStrings.ToolSelectDescription;
            }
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
            get
            {
                return Key.S;
            }
        }
        #endregion // IDesignerTool Members

        //------------------------------------------------------
        //
        //  Constructors
        //
        //------------------------------------------------------
        #region Constructors
        public ToolSelect()
        {
            _toolObject = new SelectionToolObject();
        }
        #endregion //Constructors

        public override void HandleMouseLeftButtonDown(IScene scene, IDesignerMouseEventArgs args)
        {
            base.HandleMouseLeftButtonDown(scene, args);
            // Both corners start at the press point, so the shown rectangle starts with zero size.
            _toolObject.TopLeft = args.Position;
            _toolObject.BottomRight = args.Position;
            scene.DesignerToolObject = _toolObject;
        }

        public override void HandleMouseLeftButtonUp(IScene scene, IDesignerMouseEventArgs args)
        {
            base.HandleMouseLeftButtonUp(scene, args);
            // The Rect(Point, Point) constructor orders any two corners. For example, dragging
            // from (10,10) to (4,6) gives x 4, y 6, width 6 and height 4.
            Rect selectionRect = new Rect(_toolObject.TopLeft, args.Position);
            // A click without a drag gives zero width or height, so the scene's current selection
            // is left unchanged, not cleared.
            if (selectionRect.Width > 0 && selectionRect.Height > 0)
            {
                IList<ISelectableObject> selectableObjects = scene.GetSelectableObjects();
                foreach (var selectableObject in selectableObjects)
                {
                    if (selectableObject.IsInside(selectionRect))
                    {
                        // The first match in the order of GetSelectableObjects wins. The cast
                        // throws InvalidCastException for an object that does not implement
                        // ISceneObject.
                        scene.SelectedSceneObject = (ISceneObject)selectableObject;
                        break;
                    }
                }
            }
            // The rectangle is hidden whether or not anything was selected.
            scene.DesignerToolObject = null;
        }

        public override void HandleMouseMove(IScene scene, IDesignerMouseEventArgs args)
        {
            base.HandleMouseMove(scene, args);
            // Moves update BottomRight even when no button is held, but the rectangle is only
            // shown while this object is the scene's DesignerToolObject.
            _toolObject.BottomRight = args.Position;
        }
    }
    public class SelectionToolObject : NotificationObject, ISelectionToolObject
   {

        #region ISelectionToolObject Members
        Point _topLeft;
        Point _bottomRight;
        /// <summary>
        /// These hold the press point and the current point as given, not ordered. BottomRight can
        /// lie above or left of TopLeft.
        /// </summary>
        public Point TopLeft
        {
            get
            {
                return _topLeft;
            }
            set
            {
                _topLeft = value;
                RaisePropertyChanged(() => TopLeft);
            }
        }

        public Point BottomRight
        {
            get
            {
                return _bottomRight;
            }
            set
            {
                _bottomRight = value;
                RaisePropertyChanged(() => BottomRight);
            }
        }
        #endregion //ISelectionToolObject Members
        public SelectionToolObject()
        {
        }
    }
}
