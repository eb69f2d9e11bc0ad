/*
 * Draws a valve box scene object as a white rectangle holding two circles, each with a filled
 * hourglass marker. The whole drawing is rotated by the box's angle around its center. The visual
 * redraws on any PropertyChanged of the source and whenever the scene transform or pixel scale
 * matrix is set; Dispose removes the subscription. The static draw and drawMarker helpers take
 * coordinates that are already transformed and share the static brush and pen.
 */
using System.Windows;
using System.Windows.Media;
using Landetor.Common.Designer.Scene;

namespace Landetor.Module.DesignerModule.Views.Controls.Visuals.SceneObjects
{
    internal class ValveBoxVisual : BaseVisual
    {
        /// <summary>
        /// Opaque red, used for the outline pen and the marker fill; shared by every instance.
        /// </summary>
        internal static Brush fillBrush = new SolidColorBrush(Color.FromArgb(255, 192, 0, 0));
        internal static Pen pen = new Pen(fillBrush, 1);
        /// <summary>
        /// Box size before scaling: the width is twice the height.
        /// </summary>
        internal static double boxWidth = 1;
        internal static double boxHeight = 0.5;

        /// <summary>
        /// Applies a scene transform to the object's visual representation
        /// </summary>
        public override Transform SceneTransform
        {
            get
            {
                return base.SceneTransform;
            }
            set
            {
                base.SceneTransform = value;

                // Redraws only when a scene object exists, so a new transform shows at once.
                if (SceneObject != null)
                    recreate();
            }
        }

        /// <summary>
        /// Applies a pixel scale matrix to the object's visual representation
        /// </summary>
        public override Matrix PixelScaleMatrix
        {
            get
            {
                return base.PixelScaleMatrix;
            }
            set
            {
                base.PixelScaleMatrix = value;

                if (SceneObject != null)
                    recreate();
            }
        }

        private IValveBox _srcValveBox;

        public ValveBoxVisual(IValveBox src)
            : base(src)
        {
            _srcValveBox = src;

            if (src != null)
            {
                // Any property change, not only position or angle, triggers a full redraw.
                src.PropertyChanged += src_PropertyChanged;
                recreate();
            }
        }

        public override void Dispose()
        {
            // Unsubscribing here releases the visual from the source's event before the base
            // cleans up.
            if (_srcValveBox != null)
            {
                _srcValveBox.PropertyChanged -= src_PropertyChanged;
            }

            base.Dispose();
        }

        private void src_PropertyChanged(object sender, System.ComponentModel.PropertyChangedEventArgs e)
        {
            recreate();
        }

        private void recreate()
        {
            using (var dc = RenderOpen())
            {
                // The position is multiplied by the pixel scale matrix first, then mapped by the
                // scene transform.
                Point center = SceneTransform.Transform(_srcValveBox.Position * PixelScaleMatrix);
                Point sizes = new Point(boxWidth, boxHeight);
                // The size goes through the same scale and transform as a point. For example, with
                // an identity scene transform and a pixel scale of 40, sizes becomes (40, 20).
                sizes = SceneTransform.Transform(sizes * PixelScaleMatrix);

                draw(dc, center, sizes, _srcValveBox.Angle);
            }

            OnVisualShapeChanged();
        }

        internal static void draw(DrawingContext dc, Point center, Point sizes, double angle)
        {
            // Top-left corner of the box: for center (100, 50) and sizes (40, 20) this gives (80,
            // 40).
            Point pos = center + new Vector(-sizes.X / 2, -sizes.Y / 2);

            // Everything drawn until the matching Pop is rotated about the box center.
            RotateTransform rotateTransform = new RotateTransform(angle, center.X, center.Y);
            dc.PushTransform(rotateTransform);

            Rect rect = new Rect(pos, new Size(sizes.X, sizes.Y));
            dc.DrawRectangle(Brushes.White, pen, rect);

            // Each circle uses 80% of a quarter of the width. For a width of 40 the radius is 8,
            // and the centers sit 10 and 30 from the left edge, leaving a 2-unit gap on both sides
            // of each circle within its half.
            var circleRadius = (sizes.X / 4) * 0.8;
            var cCenter = new Point(pos.X + sizes.X / 4, pos.Y + sizes.Y / 2);
            dc.DrawEllipse(Brushes.White, pen, cCenter, circleRadius, circleRadius);
            drawMarker(dc, cCenter, circleRadius);

            cCenter = new Point(pos.X + 3 * sizes.X / 4, pos.Y + sizes.Y / 2);
            dc.DrawEllipse(Brushes.White, pen, cCenter, circleRadius, circleRadius);
            drawMarker(dc, cCenter, circleRadius);
            dc.Pop();
        }

        internal static void drawMarker(DrawingContext dc, Point cCenter, double circleRadius)
        {
            // The figure runs top-left, top-right, center, bottom-right, bottom-left, center, then
            // closes back to top-left. This forms two triangles meeting at the circle's center,
            // with corners on the circle's bounding square.
            var borderGeo = new StreamGeometry();
            StreamGeometryContext geometryContext = borderGeo.Open();
            geometryContext.BeginFigure(cCenter + new Vector(-circleRadius, -circleRadius), true, true);
            geometryContext.LineTo(cCenter + new Vector(circleRadius, -circleRadius), true, true);
            geometryContext.LineTo(cCenter, true, true);
            geometryContext.LineTo(cCenter + new Vector(circleRadius, circleRadius), true, true);
            geometryContext.LineTo(cCenter + new Vector(-circleRadius, circleRadius), true, true);
            geometryContext.LineTo(cCenter, true, true);
            geometryContext.Close();
            // The geometry is frozen before drawing and filled without an outline.
            borderGeo.Freeze();
            dc.DrawGeometry(fillBrush, null, borderGeo);
        }
    }
}
