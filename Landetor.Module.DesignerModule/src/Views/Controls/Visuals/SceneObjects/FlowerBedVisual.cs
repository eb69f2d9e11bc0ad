/*
 * Renders a flower bed as a path through its points, filled with semi-transparent green. recreate
 * replaces the visual's drawing with one built from the source object's current points.
 */
using System.Windows.Media;
using Landetor.Common.Designer.Scene;
using Landetor.Module.DesignerModule.ViewModels.SceneObjectSettings;
using System.Windows;
namespace Landetor.Module.DesignerModule.Views.Controls.Visuals.SceneObjects
{
    class FlowerBedVisual : PathObjectVisual<IFlowerBed>
    {
        internal static Brush fillBrush = new SolidColorBrush(Color.FromArgb(192,0,255,0));
        internal static Pen pen = new Pen(Brushes.DarkGreen, 0.1);

        public FlowerBedVisual(IFlowerBed src)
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
                // With fewer than two points the figure stays empty and nothing shows. Each point
                // is scaled by the pixel matrix first and then mapped through the scene transform.
                if (_src.Points.Count > 1)
                {
                    f.StartPoint = SceneTransform.Transform(_src.Points[0] * PixelScaleMatrix);
                    for (int i = 1; i < _src.Points.Count; ++i)
                    {
                        // The segments are marked as not stroked, so the dark green pen draws none
                        // of them and only the fill appears; the open figure is still filled as if
                        // it were closed.
                        f.Segments.Add(new LineSegment(SceneTransform.Transform(_src.Points[i] * PixelScaleMatrix), false));
                    }
                }
                dc.DrawGeometry(fillBrush,pen, g);

            }
        }


    }
}
