using System.Collections.Specialized;
using System.ComponentModel.Composition;
using System.Windows;
using System.Windows.Media;
using Landetor.Common.Designer.Tool;

namespace Landetor.Module.DesignerModule.Views.Controls.Visuals.ToolObjects
{
    /// <summary>
    /// RulerToolObjectVisual exported for visualization as part of MEF infrastructure
    /// </summary>
    [ToolObjectVisualInfoExport(typeof(IRulerToolObject))]
    [PartCreationPolicy(CreationPolicy.NonShared)]
    public class RulerToolObjectVisual : ToolObjectVisualBase<IRulerToolObject>
    {
        /// <summary>
        /// Attributes
        /// </summary>
        private static double rulerToolThickness; 
        /// <summary>
        /// Shared by all ruler visuals and built once on first use.
        /// </summary>
        private static Pen rulerPen;

        /// <summary>
        /// Constructor
        /// </summary>
        public RulerToolObjectVisual()
            : this(null, null)
        { }

        /// <summary>
        /// Constructor
        /// </summary>
        /// <param name="transformProvider"></param>
        /// <param name="src"></param>
        public RulerToolObjectVisual(IDesignerTransformProvider transformProvider, IRulerToolObject src)
            : base(transformProvider, src)
        {
            // Runs before recreate so the pen exists when the first segment is drawn.
            createRulerPen();

            // The parameterless constructor used by MEF passes null; such an instance only serves
            // as a type template and draws nothing.
            if (src != null)
            {
                src.RulerPoints.CollectionChanged += pointsChanged;
                recreate();
            }
        }

        /// <summary>
        /// Dispose
        /// </summary>
        public override void Dispose()
        {
            base.Dispose();

            // Unhooks the handler so the tool object does not keep this visual alive.
            if (_src != null)
            {
                _src.RulerPoints.CollectionChanged -= pointsChanged;
            }
        }

        /// <summary>
        /// Event handler for the RulerPoints collection changed notification
        /// </summary>
        /// <param name="sender"></param>
        /// <param name="e"></param>
        private void pointsChanged(object sender, NotifyCollectionChangedEventArgs e)
        {
            recreate();
        }

        /// <summary>
        /// Event handler for the scene scale changed
        /// </summary>
        protected override void onScenceScaleChanged()
        {
            base.onScenceScaleChanged();

            recreate();
        }

        /// <summary>
        /// Event handler for the visual pixel to meter proportion
        /// </summary>
        protected override void onPixelToMeterChanged()
        {
            base.onPixelToMeterChanged();

            recreate();
        }

        /// <summary>
        /// Recreates the visual image of the object.
        /// </summary>
        private void recreate()
        {
            using (var dc = RenderOpen())
            {
                // One segment and one distance label per consecutive pair, so 0 or 1 points draw
                // nothing; 3 points draw 2 segments.
                for (var i = 0; i < _src.RulerPoints.Count - 1; i++)
                {
                    dc.DrawLine(rulerPen, transformProvider.MeterToVisual(_src.RulerPoints[i]), transformProvider.MeterToVisual(_src.RulerPoints[i + 1]));
                    drawTextDistanceMeters(dc, _src.RulerPoints[i], _src.RulerPoints[i + 1]);
                }
            }

            // Set after drawing; the shape is laid out in visual coordinates and shifted by the
            // scene translation.
            Transform = transformProvider.SceneToVisualTranslation;
        }

        /// <summary>
        /// Creates the ruler pen
        /// </summary>
        private void createRulerPen()
        {
            if (rulerPen == null)
            {
                rulerToolThickness = 2;
                rulerPen = new Pen(Brushes.Black, rulerToolThickness);
                rulerPen.DashCap = PenLineCap.Round;
                // Dashes are 3 and gaps 2 pen thicknesses long, so 6 and 4 units at thickness 2;
                // the offset is 3.
                rulerPen.DashStyle = new DashStyle(new double[] { 3.0, 2.0 }, rulerToolThickness * 3.0 / 2);
            }
        }
    }
}
