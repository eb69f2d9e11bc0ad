/*
 * Visual for the selection tool object: a dashed rectangle between the source's TopLeft and
 * BottomRight corners. The corners are converted from meters to pixels and scaled to visual space
 * before drawing. The scene-to-visual translation is then set as the visual's transform. Each
 * property change on the source redraws the rectangle, and Dispose detaches that listener before
 * the base cleanup.
 */
using System.Windows;
using System.Windows.Media;
using Landetor.Common.Designer;
using Landetor.Common.Designer.Tool;
using Landetor.Common.Designer.Scene;
using System.Windows.Controls;
using System.ComponentModel.Composition;
using System.ComponentModel;

namespace Landetor.Module.DesignerModule.Views.Controls.Visuals.ToolObjects
{
    [PartCreationPolicy(CreationPolicy.NonShared)]
    [ToolObjectVisualInfoExport(typeof(ISelectionToolObject))]
    public class SelectionToolObjectVisual : ToolObjectVisualBase<ISelectionToolObject>
    {
        /// <summary>
        /// Static pen shared by all instances, created once by the first constructor call.
        /// </summary>
        private static double selectionPenBaseThickness;
        private static Pen selectionPen;

        public SelectionToolObjectVisual() : this(null, null) { }

        public SelectionToolObjectVisual(IDesignerTransformProvider transformProvider, ISelectionToolObject src) :
            base(transformProvider, src)
        {
            createSelectionPen();
            if (src != null)
            {
                src.PropertyChanged += src_PropertyChanged;
                recreate();
            }
        }

        public override void Dispose()
        {
            if (_src != null)
                _src.PropertyChanged -= src_PropertyChanged;
            base.Dispose();
        }

        void src_PropertyChanged(object sender, PropertyChangedEventArgs e)
        {
            recreate();
        }

        private void recreate()
        {
            // A Rect built from two points normalises the corners, so a drag in any direction
            // gives a rectangle with positive size.
            Rect rectScene = new Rect(transformProvider.MeterToPixel(_src.TopLeft), transformProvider.MeterToPixel(_src.BottomRight));
            Rect visText = transformProvider.SceneToVisualScale.TransformBounds(rectScene);
            using (DrawingContext dc = RenderOpen())
            {
                dc.DrawRectangle(null, selectionPen, visText);
            }

            this.Transform = transformProvider.SceneToVisualTranslation;
        }

        private void createSelectionPen()
        {
            if (selectionPen == null)
            {
                selectionPenBaseThickness = 1.2;
                selectionPen = new Pen(Brushes.Black, selectionPenBaseThickness);
                selectionPen.DashCap = PenLineCap.Round;
                // Dashes are 1 on and 2 off, in multiples of pen thickness; the offset is 1.2 × 3
                // / 2 = 1.8.
                selectionPen.DashStyle = new DashStyle(
                    new double[] { 1.0, 2.0 }, selectionPenBaseThickness * 3.0 / 2.0);
            }
        }
    }
}
