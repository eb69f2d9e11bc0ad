/*
 * A drawing tool that collects points for a new dripping line. Each left click appends a point,
 * mouse moves drag the last point, and a right click finishes the line. The points live in an
 * AddDrippingLineToolObject, which is handed to the scene as its DesignerToolObject when the tool
 * is activated. When the line is finished with more than two points, an IDrippingLine is resolved
 * from the service locator, given the points as its single variant, made current and added to the
 * scene. The list is cleared in every case.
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
using CommonServiceLocator;

namespace Landetor.Common.Designer.Tool
{
    [System.ComponentModel.Composition.Export(typeof(ITool))]
    public class ToolAddDrippingLine : ToolBase
    {
        #region Fields
        AddDrippingLineToolObject _toolObject;
        #endregion //Fields

        #region IDesignerTool Members

        public override string Name
        {
            get
            {
                return ToolsStrings.ToolAddDrippingLineName;
            }
        }

        public override string Description
        {
            get
            {
                return ToolsStrings.ToolAddDrippingLineDescription;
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
                return Key.D;
            }
        }
        #endregion // IDesignerTool Members

        //------------------------------------------------------
        //
        //  Constructors
        //
        //------------------------------------------------------
        #region Constructors
        public ToolAddDrippingLine()
        {
            _toolObject = new AddDrippingLineToolObject();
        }
        #endregion //Constructors

        public override void Activated(IScene scene)
        {
            base.Activated(scene);
            // Clearing here drops any points left over from an unfinished line before the object
            // is shown again.
            _toolObject.LinePoints.Clear();
            scene.DesignerToolObject = _toolObject;
        }

        public override void HandleMouseLeftButtonUp(IScene scene, IDesignerMouseEventArgs args)
        {
            base.HandleMouseLeftButtonUp(scene, args);
            // The first click adds its point twice. The first copy is fixed and the second is the
            // live end that mouse moves drag. After clicks at A and then B, the list is [A, B, B].
            if (_toolObject.LinePoints.Count == 0)
            {
                _toolObject.LinePoints.Add(args.Position);
            }
                _toolObject.LinePoints.Add(args.Position);
        }

        public override void HandleMouseMove(IScene scene, IDesignerMouseEventArgs args)
        {
            base.HandleMouseMove(scene, args);
            // Nothing is dragged until the first click has created the live end point.
            if (_toolObject.LinePoints.Count > 1)
            {
                _toolObject.LinePoints[_toolObject.LinePoints.Count - 1] = args.Position;
            }
        }

        public override void HandleMouseRightButtonUp(IScene scene, IDesignerMouseEventArgs args)
        {
            base.HandleMouseRightButtonUp(scene, args);
            // Because of the live end point, more than two points means at least two left clicks.
            // The stored line includes that trailing point.
            if (_toolObject.LinePoints.Count > 2)
            {
                var ditch = CommonServiceLocator.ServiceLocator.Current.GetInstance<IDrippingLine>();
                // AddVariant copies the points, which is why clearing the tool's list below does
                // not empty the new line.
                ditch.AddVariant(_toolObject.LinePoints);
                ditch.SetVariantAsCurrent(0);

                scene.DrippingLines.Add(ditch);
            }
            // Runs whether or not a line was created, so a right click with fewer than three
            // points simply discards them.
            _toolObject.LinePoints.Clear();
        }
    }
    public class AddDrippingLineToolObject : NotificationObject, IAddDrippingLineToolObject
   {
        #region IAddDrippingLineToolObject Members

        public ObservableCollection<Point> LinePoints { get; private set; }
        #endregion //IAddDrippingLineToolObject Members
        public AddDrippingLineToolObject()
        {
            LinePoints = new ObservableCollection<Point>();
        }
    }
}
