/*
 * Draws the in-progress line of the add-dripping-line tool: a polyline through the tool object's
 * LinePoints using the dripping line pen, plus a distance label for the last segment. It redraws
 * whenever LinePoints changes and unsubscribes in Dispose. Points are in meters and are converted
 * to visual coordinates through the transform provider. The parameterless constructor, which MEF
 * uses to create the exported part, passes nulls and draws nothing.
 */
using System.Windows;
using Landetor.Common.Designer.Tool;
using Landetor.Module.DesignerModule.Views.Controls.Visuals.SceneObjects;
using System.ComponentModel.Composition;

namespace Landetor.Module.DesignerModule.Views.Controls.Visuals.ToolObjects
{
    /// <summary>
    /// AddDrippingLineToolObjectVisual exported for visualization as part of MEF infrastructure
    /// </summary>
    [PartCreationPolicy(CreationPolicy.NonShared)]
    [ToolObjectVisualInfoExport(typeof(IAddDrippingLineToolObject))]
    public class AddDrippingLineToolObjectVisual : ToolObjectVisualBase<IAddDrippingLineToolObject>
    {
        /// <summary>
        /// Constructor
        /// </summary>
        public AddDrippingLineToolObjectVisual()
            : this(null, null)
        { }

        /// <summary>
        /// Constructor
        /// </summary>
        /// <param name="transformProvider"></param>
        /// <param name="src"></param>
        public AddDrippingLineToolObjectVisual(IDesignerTransformProvider transformProvider, IAddDrippingLineToolObject src)
            : base(transformProvider, src)
        {
            // Without a source, nothing is subscribed or drawn.
            if (src != null)
            {
                src.LinePoints.CollectionChanged += ParcelPoints_CollectionChanged;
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
                _src.LinePoints.CollectionChanged -= ParcelPoints_CollectionChanged;
            }
        }

        /// <summary>
        /// Event handler for the ParcelPoints_CollectionChanged
        /// </summary>
        /// <param name="sender"></param>
        /// <param name="e"></param>
        private void ParcelPoints_CollectionChanged(object sender, System.Collections.Specialized.NotifyCollectionChangedEventArgs e)
        {
            recreate();
        }

        /// <summary>
        /// Recreates the visual image of the object.
        /// </summary>
        private void recreate()
        {
            using (var dc = RenderOpen())
            {
                // One segment is drawn per adjacent pair, so 3 points give segments 0–1 and 1–2.
                // With 0 or 1 points the loop does not run.
                for (var i = 0; i < _src.LinePoints.Count - 1; i++)
                {
                    var nextPoint = i + 1;
                    dc.DrawLine(DrippingLineVisual.drippingLinePen, transformProvider.MeterToVisual(_src.LinePoints[i]), transformProvider.MeterToVisual(_src.LinePoints[nextPoint]));
                    
                }

                // Only the last segment gets a label, and drawTextDistanceMeters receives the raw
                // meter points, not converted ones.
                if (_src.LinePoints.Count > 1)
                {
                    Point lastPoint = _src.LinePoints[_src.LinePoints.Count - 1];
                    Point prevPoint = _src.LinePoints[_src.LinePoints.Count - 2];
                    drawTextDistanceMeters(dc, prevPoint, lastPoint);
                }
            }

            // Reapplied after each redraw so the visual-coordinate drawing is shifted by the
            // current scene translation.
            Transform = transformProvider.SceneToVisualTranslation;
        }
    }
}
