/*
 * Draws the flower bed the tool is outlining. The output is a filled shape through all
 * FlowerBedPoints, white markers at the first and last points, and a distance label for the last
 * edge. It redraws when the point collection changes and when the scene scale changes, and
 * unsubscribes in Dispose. Points are meter coordinates converted by the transform provider. The
 * parameterless constructor passes nulls and draws nothing.
 */
using System.ComponentModel.Composition;
using System.Windows;
using System.Windows.Media;
using Landetor.Common.Designer.Tool;
using Landetor.Module.DesignerModule.Views.Controls.Visuals.SceneObjects;

namespace Landetor.Module.DesignerModule.Views.Controls.Visuals.ToolObjects
{
    /// <summary>
    /// FlowerBedToolObjectVisual exported for visualization as part of MEF infrastructure
    /// </summary>
    [ToolObjectVisualInfoExport(typeof(IFlowerBedToolObject))]
    [PartCreationPolicy(CreationPolicy.NonShared)]
    public class FlowerBedToolObjectVisual : ToolObjectVisualBase<IFlowerBedToolObject>
    {
        /// <summary>
        /// Attributes
        /// </summary>
        private static Pen markerPen = new Pen(Brushes.Black, 1);
        /// <summary>
        /// The radius is in the visual units that MeterToVisual produces, so it does not grow or
        /// shrink with the meter scale.
        /// </summary>
        private static double markerRadius = 5;

        /// <summary>
        /// Constructor
        /// </summary>
        public FlowerBedToolObjectVisual()
            : this(null, null)
        {
        }

        /// <summary>
        /// main constructor
        /// </summary>
        /// <param name="transformProvider"></param>
        /// <param name="src"></param>
        public FlowerBedToolObjectVisual(IDesignerTransformProvider transformProvider, IFlowerBedToolObject src)
            : base(transformProvider, src)
        {
            // Without a source, nothing is subscribed or drawn.
            if (src != null)
            {
                src.FlowerBedPoints.CollectionChanged += FlowerBedPoint_CollectionChanged;
                recreate();
            }
        }

        /// <summary>
        /// Dispose
        /// </summary>
        public override void Dispose()
        {
            // The base is disposed first; _src is still read afterwards to unsubscribe.
            base.Dispose();

            if (_src != null)
            {
                _src.FlowerBedPoints.CollectionChanged -= FlowerBedPoint_CollectionChanged;
            }
        }

        /// <summary>
        /// Event handler for the FlowerBedPoints collection changed notification
        /// </summary>
        /// <param name="sender"></param>
        /// <param name="e"></param>
        private void FlowerBedPoint_CollectionChanged(object sender, System.Collections.Specialized.NotifyCollectionChangedEventArgs e)
        {
            recreate();
        }

        /// <summary>
        /// event handler for the scence scale changed
        /// </summary>
        protected override void onScenceScaleChanged()
        {
            // The base handler runs first, then the points are converted again with the new scale.
            base.onScenceScaleChanged();

            recreate();
        }

        /// <summary>
        /// Recreates the visual image of the object.
        /// </summary>
        private void recreate()
        {
            using (DrawingContext dc = RenderOpen())
            {
                // The empty figure is always added, so DrawGeometry always runs; with fewer than 2
                // points it shows nothing.
                PathGeometry flowerBedGeometry = new PathGeometry();
                PathFigure flowerBedsFigure = new PathFigure();
                flowerBedGeometry.Figures.Add(flowerBedsFigure);

                if (_src.FlowerBedPoints.Count > 1)
                {
                    // The figure starts at the first point, and each later point adds a straight
                    // segment.
                    flowerBedsFigure.StartPoint = transformProvider.MeterToVisual(_src.FlowerBedPoints[0]);
                    for (int i = 1; i < _src.FlowerBedPoints.Count; i++)
                    {
                        // The false argument leaves segments unstroked, so the pen draws no edges.
                        // The open figure is still filled as though closed back to the start.
                        flowerBedsFigure.Segments.Add(new LineSegment(transformProvider.MeterToVisual(_src.FlowerBedPoints[i]), false));
                    }
                }

                dc.DrawGeometry(FlowerBedVisual.fillBrush, FlowerBedVisual.pen, flowerBedGeometry);

                // With a single point, both markers are drawn at the same spot.
                if (_src.FlowerBedPoints.Count > 0)
                {
                    drawMarker(dc, transformProvider.MeterToVisual(_src.FlowerBedPoints[0]));
                    drawMarker(dc, transformProvider.MeterToVisual(_src.FlowerBedPoints[_src.FlowerBedPoints.Count - 1]));

                    if (_src.FlowerBedPoints.Count > 1)
                    {
                        // Only the last edge is labelled, using raw meter points rather than
                        // converted ones.
                        Point lastPoint = _src.FlowerBedPoints[_src.FlowerBedPoints.Count - 1];
                        Point prevPoint = _src.FlowerBedPoints[_src.FlowerBedPoints.Count - 2];
                        drawTextDistanceMeters(dc, prevPoint, lastPoint);
                    }
                }
            }

            // Reapplied after each redraw so the drawing follows the current scene translation.
            Transform = transformProvider.SceneToVisualTranslation;
        }

        /// <summary>
        /// Draws the point marker
        /// </summary>
        /// <param name="dc"></param>
        /// <param name="pt"></param>
        private void drawMarker(DrawingContext dc, Point pt)
        {
            // A white circle with a black one-unit outline.
            dc.DrawEllipse(Brushes.White, markerPen, pt, markerRadius, markerRadius);
        }
    }
}
