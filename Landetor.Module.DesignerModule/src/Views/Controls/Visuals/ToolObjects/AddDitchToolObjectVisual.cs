/*
 * Draws the ditch that the add-ditch tool is building. The visual redraws whenever the tool
 * object's DitchPoints collection changes, joining consecutive points with the ditch pen after
 * converting them from meters to visual coordinates. It also labels the last segment with its
 * length. The event subscription made in the constructor is removed in Dispose.
 */
using System.Windows.Media;
using System.Windows;
using Microsoft.Practices.Prism.Regions;
using Landetor.Module.DesignerModule.Views.Controls.Visuals.SceneObjects;
using Landetor.Common.Designer.Tool;
using System.Collections.Specialized;
using System.ComponentModel.Composition;


namespace Landetor.Module.DesignerModule.Views.Controls.Visuals.ToolObjects
{
    /// <summary>
    /// Exported under the tool object type it renders, with a new instance created for each import.
    /// </summary>
    [ToolObjectVisualInfoExport(typeof(IAddDitchToolObject))]
    [PartCreationPolicy(CreationPolicy.NonShared)]
    public class AddDitchToolObjectVisual : ToolObjectVisualBase<IAddDitchToolObject>
    {

        #region Constructor

        /// <summary>
        /// With a null source, nothing is subscribed and nothing is drawn.
        /// </summary>
        public AddDitchToolObjectVisual()
            : this(null,null)
        {
           
        }

        public AddDitchToolObjectVisual(IDesignerTransformProvider transformProvider, IAddDitchToolObject src)
            : base(transformProvider, src)
        {
            if (src != null)
            {
                src.DitchPoints.CollectionChanged += _PointsCollectionChanged;

                recreate();
            }        
        }

        #endregion

        #region Public

        public override void Dispose()
        {
            base.Dispose();

            // Unsubscribing stops the points collection from keeping this visual alive and
            // redrawing it after disposal.
            if (_src != null)
            {
                _src.DitchPoints.CollectionChanged -= _PointsCollectionChanged;
            }
        }

        #endregion

        #region Private

        private void _PointsCollectionChanged(object sender, NotifyCollectionChangedEventArgs e)
        {
            recreate();
        }

        /// <summary>
        /// Replaces the entire drawing each time. With points A, B and C it draws A–B and B–C, then
        /// labels B–C with its distance in meters. A single point draws nothing, because both the
        /// loop and the label need at least two points.
        /// </summary>
        private void recreate()
        {
            using (var dc = this.RenderOpen())
            {
                for (int i = 0; i < _src.DitchPoints.Count - 1; i++)
                {
                    int j = i + 1;
                    dc.DrawLine(DitchVisual.ditchPen, transformProvider.MeterToVisual(_src.DitchPoints[i]), transformProvider.MeterToVisual(_src.DitchPoints[j]));
                }

                if (_src.DitchPoints.Count > 1)
                {
                    var p2 = _src.DitchPoints[_src.DitchPoints.Count - 1];
                    var p1 = _src.DitchPoints[_src.DitchPoints.Count - 2];

                    drawTextDistanceMeters(dc, p1, p2);
                }
                
            }

            // The scene-to-visual translation is reassigned on every redraw, so a changed
            // translation only takes effect at the next redraw.
            this.Transform = transformProvider.SceneToVisualTranslation;
        }

       
        #endregion
    }
}
