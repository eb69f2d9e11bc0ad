/*
 * Draws the marker of a move tool object, either a cross or a circle at its center point, into a
 * drawing visual. The marker is rebuilt whenever the tool object raises PropertyChanged or the
 * provider reports a scene scale or pixel-to-meter change. Each rebuild also reapplies the
 * provider's scene translation as the Transform.
 */
using System.ComponentModel.Composition;
using System.Windows;
using System.Windows.Media;
using Landetor.Common.Designer.Tool;
using System.ComponentModel;

namespace Landetor.Module.DesignerModule.Views.Controls.Visuals.ToolObjects
{
    [ToolObjectVisualInfoExport(typeof(IMoveToolObject))]
    [PartCreationPolicy(CreationPolicy.NonShared)]
    public class MoveToolObjectVisual : ToolObjectVisualBase<IMoveToolObject>
    {
        static private Pen markerPen;
        static private double markerPenBaseThickness;

        /// <summary>
        /// Without a provider or a source, the base subscribes to nothing and no marker is drawn.
        /// </summary>
        public MoveToolObjectVisual() : this(null, null) 
        {

        }
        public MoveToolObjectVisual(IDesignerTransformProvider transformProvider, IMoveToolObject src) : base(transformProvider, src)
        {
            createSelectionPen();
            if (src != null)
            {
                src.PropertyChanged += new PropertyChangedEventHandler(src_PropertyChanged);
                recreate();
            }
        }

        public override void Dispose()
        {
            base.Dispose();
            // The base has already detached from the provider, so only the tool object handler
            // remains to remove.
            if (_src != null)
            {
                _src.PropertyChanged -= src_PropertyChanged;                
            }
        }

        void src_PropertyChanged(object sender, PropertyChangedEventArgs e)
        {
            recreate();
        }

        protected override void onScenceScaleChanged()
        {
            base.onScenceScaleChanged();
            recreate();
 
        }
        protected override void onPixelToMeterChanged()
        {
            base.onPixelToMeterChanged();
            recreate();
        }

        private void createSelectionPen()
        {
            if (markerPen == null)
            {
                markerPenBaseThickness = 1.2;
                //pen
                markerPen = new Pen(Brushes.Black, markerPenBaseThickness);
                markerPen.DashCap = PenLineCap.Round;
                markerPen.DashStyle = new DashStyle(new double[] { 1, 2 }, 0);
            }
        }


        /// <summary>
        /// Half-length of the marker in visual units. It is applied after the meter-to-visual
        /// conversion, so scene scale does not change the marker's size.
        /// </summary>
        static double markerLen = 6;
        void recreate()
        {
            using (var dc = RenderOpen())
            {
                // The center is converted from meters to visual units. A center at (100, 50) gives
                // a cross from (94, 50) to (106, 50) and from (100, 44) to (100, 56), or a circle
                // of radius 6. Any other indicator leaves the drawing empty.
                var center = transformProvider.MeterToVisual(_src.CenterPoint);
                switch (_src.Indicator)
                { 
                    case MoveToolObjectIndicator.Cross:
                        dc.DrawLine(markerPen, center - new Vector(markerLen, 0), center + new Vector(markerLen, 0));
                        dc.DrawLine(markerPen, center - new Vector(0, markerLen), center + new Vector(0, markerLen));
                        break;
                    case MoveToolObjectIndicator.Round: 
                         dc.DrawEllipse(null, markerPen, center, markerLen, markerLen);
                        break;
                }
            }
            Transform = transformProvider.SceneToVisualTranslation;
        }


    }
}
