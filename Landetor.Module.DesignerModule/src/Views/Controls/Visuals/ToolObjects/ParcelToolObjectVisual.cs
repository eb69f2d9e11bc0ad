/*
 * Draws the parcel outline being built by the parcel tool as a dashed closed polygon through its
 * points. White markers sit on the first and last points, and the length of the last segment is
 * drawn as text. The visual redraws when the point collection changes and after the scene scale
 * changes, since meter-to-visual conversion then gives new positions.
 */
using System.Collections.Specialized;
using System.ComponentModel.Composition;
using System.Windows.Media;
using Landetor.Common.Designer.Tool;
using Landetor.Common.Designer.Scene;
using Landetor.Common;

namespace Landetor.Module.DesignerModule.Views.Controls.Visuals.ToolObjects
{
    [PartCreationPolicy(CreationPolicy.NonShared)]
    [ToolObjectVisualInfoExport(typeof(IParcelToolObject))]
    public class ParcelToolObjectVisual : ToolObjectVisualBase<IParcelToolObject>
    {
        private static double parcelToolThickness;

        private static double markerRadius = 5;

        /// <summary>
        /// Created once by createSelectionPen and then shared by every instance.
        /// </summary>
        private static Pen parcelPen;
        private static Pen markerPen = new Pen(Brushes.Black, 1.0);

        public ParcelToolObjectVisual() : this(null, null) { }

        public ParcelToolObjectVisual(IDesignerTransformProvider transformProvider, IParcelToolObject src)
            : base(transformProvider, src)
        {
            createSelectionPen();

            if (src != null)
            {
                src.ParcelPoints.CollectionChanged += new System.Collections.Specialized.NotifyCollectionChangedEventHandler(ParcelPoints_CollectionChanged);
                recreate();
            }
        }

        public override void Dispose()
        {
            base.Dispose();
            if (_src != null)
            {
                _src.ParcelPoints.CollectionChanged -= new System.Collections.Specialized.NotifyCollectionChangedEventHandler(ParcelPoints_CollectionChanged);
            }
        }

        private void ParcelPoints_CollectionChanged(object sender, System.Collections.Specialized.NotifyCollectionChangedEventArgs e)
        {
            recreate();
        }

        /// <summary>
        /// Called after the Scene scale has been changed
        /// </summary>
        protected override void onScenceScaleChanged()
        {
            base.onScenceScaleChanged();
            recreate();
        }

        private void recreate()
        {
            using (DrawingContext dc = RenderOpen())
            {
                for (int i = 0; i < _src.ParcelPoints.Count; i++)
                {
                    // prev holds the following index, wrapping to 0 at the end, which closes the
                    // outline. With 3 points the segments are 0-1, 1-2 and 2-0; a single point
                    // gives one zero-length line.
                    int prev = i + 1;
                    if (prev >= _src.ParcelPoints.Count) prev = 0;
                    dc.DrawLine(parcelPen, transformProvider.MeterToVisual(_src.ParcelPoints[i]), transformProvider.MeterToVisual(_src.ParcelPoints[prev]));
                }

                if (_src.ParcelPoints.Count > 0)
                {
                    // With one point, both markers land on the same spot.
                    drawMarker(dc, transformProvider.MeterToVisual(_src.ParcelPoints[0]));
                    drawMarker(dc, transformProvider.MeterToVisual(_src.ParcelPoints[_src.ParcelPoints.Count - 1]));

                    if (_src.ParcelPoints.Count > 1)
                    {
                        // The last two points are passed in meters, untransformed, so the label
                        // gives the length of the most recently added segment.
                        System.Windows.Point laspPoint = _src.ParcelPoints[_src.ParcelPoints.Count - 1];
                        System.Windows.Point prevPoint = _src.ParcelPoints[_src.ParcelPoints.Count - 2];

                        drawTextDistanceMeters(dc, prevPoint, laspPoint);
                    }
                }
            }
            this.Transform = transformProvider.SceneToVisualTranslation;
        }

        private void drawMarker(DrawingContext dc, System.Windows.Point pt)
        {
            dc.DrawEllipse(Brushes.White, markerPen, pt, markerRadius, markerRadius);
        }

        /// <summary>
        /// Create Selection Pen object
        /// </summary>
        private void createSelectionPen()
        {
            // Only the first instance builds the pen. WPF dash lengths are multiples of pen
            // thickness, so thickness 2 with pattern 3 and 2 gives dashes of 6 and gaps of 4
            // units; the offset evaluates to 2 * 3 / 2 = 3.
            if (parcelPen == null)
            {
                parcelToolThickness = 2d;
                parcelPen = new Pen(Brushes.Black, parcelToolThickness);
                parcelPen.DashCap = PenLineCap.Round;
                parcelPen.DashStyle = new DashStyle(new double[] { 3, 2 }, (parcelToolThickness * 3) / 2d);
            }
        }

    }
}
