/*
 * Draws the parcel as a closed outline through its points, scaled to pixels and placed by the
 * scene transform, with no fill. PathObjectVisual calls recreate whenever the points or either
 * transform change.
 */
using System.Windows.Media;
using Landetor.Common.Designer.Scene;

namespace Landetor.Module.DesignerModule.Views.Controls.Visuals.SceneObjects
{
    /// <summary>
    /// Closed outline of the parcel, not filled, so the background stays visible.
    /// </summary>
    class ParcelVisual : PathObjectVisual<IParcel>
    {
        /// <summary>
        /// A single black pen, 2.0 wide, shared by all parcel visuals.
        /// </summary>
        internal static Pen outlinePen = new Pen(Brushes.Black, 2.0);

        public ParcelVisual(IParcel src)
            : base(src)
        {
        }

        protected override void recreate()
        {
            using (DrawingContext dc = this.RenderOpen())
            {
                PathGeometry g = new PathGeometry();
                PathFigure f = new PathFigure();
                g.Figures.Add(f);
                f.IsClosed = true;
                // With fewer than two points the figure stays empty and nothing is stroked. With
                // three points the closed figure draws a triangle, and IsClosed adds the closing
                // edge.
                if (_src.Points.Count > 1)
                {
                    // Each point is scaled to pixels first and then moved by the scene transform.
                    f.StartPoint = SceneTransform.Transform(_src.Points[0] * PixelScaleMatrix);
                    for (int i = 1; i < _src.Points.Count; ++i)
                    {
                        f.Segments.Add(new LineSegment(SceneTransform.Transform(_src.Points[i] * PixelScaleMatrix), true));
                    }
                }
                dc.DrawGeometry(null, outlinePen, g);
            }
        }
    }
}
