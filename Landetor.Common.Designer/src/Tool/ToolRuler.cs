/*
 * A measuring tool that collects points with the same click scheme as the line drawing tool but
 * creates no scene object. Left clicks append points and mouse moves drag the live last point. A
 * right click, activation and deactivation all clear the points. The points live in a
 * RulerToolObject, which is set as the scene's DesignerToolObject when the tool is activated.
 */
using System.Collections.ObjectModel;
using System.ComponentModel;
using System.Windows;
using System.Windows.Input;
using Microsoft.Practices.Prism.ViewModel;
using ISPrism.ViewModel.Common.Collections;
using Landetor.Common.Designer.Input;
using Landetor.Common.Designer.Scene;
using Landetor.Common.Designer.Tool.Resources;

namespace Landetor.Common.Designer.Tool
{
    [System.ComponentModel.Composition.Export(typeof(ITool))]
    public class ToolRuler : ToolBase
    {
        #region Fields
        RulerToolObject _toolObject;
        #endregion //Fields

        #region IDesignerTool Members

        public override string Name
        {
            get
            {
                return ToolsStrings.ToolRulerName;
            }
        }

        public override string Description
        {
            get
            {
                return ToolsStrings.ToolRulerDescription;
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
                return Key.R;
            }
        }
        #endregion // IDesignerTool Members

        //------------------------------------------------------
        //
        //  Constructors
        //
        //------------------------------------------------------
        #region Constructors
        public ToolRuler()
        {
            _toolObject = new RulerToolObject();
        }
        #endregion //Constructors

        public override void HandleMouseLeftButtonUp(IScene scene, IDesignerMouseEventArgs args)
        {
            base.HandleMouseLeftButtonUp(scene, args);
            // The first point is added twice, so one copy stays fixed and the other follows the
            // mouse. Clicks at A and then B give [A, B, B].
            if (_toolObject.RulerPoints.Count == 0)
            {
                _toolObject.RulerPoints.Add(args.Position);
            }
            _toolObject.RulerPoints.Add(args.Position);
        }

        public override void HandleMouseMove(IScene scene, IDesignerMouseEventArgs args)
        {
            base.HandleMouseMove(scene, args);
            if (_toolObject.RulerPoints.Count > 1)
            {
                // Replacing the last element by index updates the live end point without changing
                // how many points there are.
                _toolObject.RulerPoints[_toolObject.RulerPoints.Count - 1] = args.Position;
            }
        }

        public override void HandleMouseRightButtonUp(IScene scene, IDesignerMouseEventArgs args)
        {
            base.HandleMouseRightButtonUp(scene, args);
            // A right click ends the current measurement and starts over from an empty list.
            _toolObject.RulerPoints.Clear();
        }

        public override void Activated(IScene scene)
        {
            base.Activated(scene);
            _toolObject.RulerPoints.Clear();
            scene.DesignerToolObject = _toolObject;
        }

        public override void Deactivated(IScene scene)
        {
            base.Deactivated(scene);
            // Because the points are cleared here, the ruler does not keep a measurement after
            // another tool is chosen.
            _toolObject.RulerPoints.Clear();
        }

    }
    public class RulerToolObject : NotificationObject, IRulerToolObject
   {
        #region IRulerToolObject Members
       /// <summary>
       /// The field keeps the concrete ObservableCollectionEx type within this assembly, while
       /// RulerPoints hands out the same collection typed as ObservableCollection.
       /// </summary>
       internal ObservableCollectionEx<Point> _rulerPoints;
        public ObservableCollection<Point> RulerPoints
        {
            get
            {
                return _rulerPoints;
            }
        }
        #endregion //IRulerToolObject Members
        public RulerToolObject()
        {
            _rulerPoints = new ObservableCollectionEx<Point>();
        }
    }
}
