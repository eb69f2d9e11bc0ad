/*
 * Renders an obstacle as a closed polygon outlined in black and filled with a tiled cross-hatch.
 * The static constructor builds that pattern brush once and every instance shares it. recreate
 * rebuilds the polygon from the source points.
 */
using System.Windows.Media;
using Landetor.Common.Designer.Scene;
using System.Windows;
namespace Landetor.Module.DesignerModule.Views.Controls.Visuals.SceneObjects
{
    class ObstacleVisual:PathObjectVisual<IObstacle>
    {
        internal static Pen fillPen = new Pen(Brushes.Black, 0.5);
        internal static Pen outlinePen = new Pen(Brushes.Black, 1.0);
        internal static Brush fillBrush;
        /// <summary>
        /// Each tile is a 10 by 10 square holding both diagonals drawn with the thin pen, so
        /// repeating it forms a grid of X marks.
        /// </summary>
        static ObstacleVisual()
        {
            var dr = new GeometryDrawing();
            dr.Pen = fillPen;
            dr.Brush = null;

            var gr = new GeometryGroup();
            gr.Children.Add(new LineGeometry(new Point(0, 0), new Point(10, 10)));
            gr.Children.Add(new LineGeometry(new Point(10, 0), new Point(0, 10)));

            dr.Geometry = gr;
            
            var brush = new DrawingBrush(dr);
            brush.TileMode = TileMode.Tile;
            brush.Viewport = new Rect(0, 0, 10, 10);
            // Absolute units fix each tile at 10 units in drawing coordinates, rather than at a
            // fraction of the shape's bounds, so the pattern does not stretch with the obstacle.
            brush.ViewportUnits = BrushMappingMode.Absolute;
            // Freezing makes the shared static brush read-only so it can be used across threads.
            brush.Freeze();
            fillBrush = brush;
        }

        public ObstacleVisual(IObstacle src)
            : base(src)
        {
        }

        public override void Dispose()
        {

            base.Dispose();
        }


        protected override void recreate()
        {
            using (DrawingContext dc = this.RenderOpen())
            {
                PathGeometry g = new PathGeometry();
                PathFigure f = new PathFigure();
                g.Figures.Add(f);
                // A closed figure adds the edge from the last point back to the first, so the
                // outline is complete.
                f.IsClosed = true;
                // Fewer than two points leave the figure empty, so nothing is drawn.
                if (_src.Points.Count > 1)
                {
                    f.StartPoint = SceneTransform.Transform(_src.Points[0] * PixelScaleMatrix);
                    for (int i = 1; i < _src.Points.Count; ++i)
                    {
                        f.Segments.Add(new LineSegment(SceneTransform.Transform(_src.Points[i] * PixelScaleMatrix), true));
                    }
                }
                dc.DrawGeometry(fillBrush, outlinePen, g);

            }
        }


    }
}
